/*
 * Provider-neutral description of an event query: a list of EventFilter conditions, skip and take
 * paging, and a single sort field with direction. Callers add conditions through AddQuery, either
 * naming the field as a string or picking an EventRecord member with a lambda whose member name
 * becomes the field, and then set sorting with SetSort. The parameterless constructor leaves Skip
 * and Take at 0 and Ascending false.
 */
using EVVIVO.Events.Contracts.Standard.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace EVVIVO.Events.Contracts.Objects
{
    public class EventsQuery
    {
        public EventsQuery()
        {
        }

        public EventsQuery(int skip, int take)
        {
            Skip = skip;
            Take = take;
        }

        /// <summary>
        /// Initialised up front so AddQuery can append without a null check.
        /// </summary>
        public List<EventFilter> Filters { get; set; } = new List<EventFilter>();
        public int Skip { get; set; }
        public int Take { get; set; }
        public EventQueryScope SortScope { get; set; }
        public string SortField { get; set; }
        public bool Ascending { get; set; }

        /// <summary>
        /// The field name is stored as given, with no check against the scope or EventRecord.
        /// </summary>
        public void AddQuery(EventQueryScope filterScope, string filterField, object filterValue, QueryOperator op = QueryOperator.Equal)
        {
            Filters.Add(new EventFilter { FilterScope = filterScope, FilterField = filterField, FilterValue = filterValue, Op = op });
        }

        public void AddQuery<TField>(EventQueryScope filterScope, Expression<Func<EventRecord, TField>> filter, object filterValue, QueryOperator op = QueryOperator.Equal)
        {
            // The lambda body must be a plain member access such as e => e.WorkType; a body like a
            // conversion or method call throws InvalidCastException at this cast.
            var memberExpression = (MemberExpression)filter.Body;
            string filterField = memberExpression.Member.Name;

            if (op == QueryOperator.InArray || op == QueryOperator.InArrayOrMissing)
            {
                if (typeof(IEnumerable).IsAssignableFrom(memberExpression.Member.ReflectedType))
                    throw new Exception("Provided value must be an array or enumerable when using InArray or InArrayOrMissing operators");
            }
            
            Filters.Add(new EventFilter { FilterScope = filterScope, FilterField = filterField, FilterValue = filterValue, Op = op });
        }

        /// <summary>
        /// Only one sort is held, so a second call replaces the first; the direction defaults to
        /// ascending.
        /// </summary>
        public void SetSort(EventQueryScope sortScope, string sortField, bool ascending = true)
        {
            SortScope = sortScope;
            SortField = sortField;
            Ascending = ascending;
        }
    }

    /// <summary>
    /// Operators for EventFilter conditions; both AddQuery overloads default to Equal.
    /// </summary>
    public enum QueryOperator
    {
        Equal,
		NotEqual,
        GreaterThanOrEqual,
        Contains,
        StartsWith,
        InArray,
        InArrayOrMissing,
        DbArrayContains,
		LessThanOrEqual
    }
}
