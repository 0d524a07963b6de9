/*
 * Validator that accepts a QueryColumnFilter only when at least one of its five filter lists has
 * an entry.
 */
using System;
using System.Linq;

namespace EVVIVO.Events.Contracts.Domain.Query
{
    public class QueryColumnFilterValidation
    {
        // Only checks if the query column filter has any filters at all
        public bool IsValid(object value)
        {
            // The check is on the exact type, so a subclass of QueryColumnFilter also throws here,
            // and a null value throws a NullReferenceException from GetType.
            if (value.GetType() != typeof(QueryColumnFilter))
            {
                throw new Exception("QueryColumnFiltersValidation not meant for value with type of: " + value.GetType());
            }

            var queryColumnFilter = (QueryColumnFilter)value;

            return queryColumnFilter.BoolFilters.Count()+
                    queryColumnFilter.DateTimeFilters.Count() +
                    queryColumnFilter.DecimalFilters.Count() +
                    queryColumnFilter.IntFilters.Count() +
                    queryColumnFilter.StringFilters.Count() > 0;
        }
    }
}
