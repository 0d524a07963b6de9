/*
 * Stores event records for one collection in a list guarded by a lock, and answers two query
 * shapes. QueryColumnFilters queries are projected to rows of string properties and filtered,
 * sorted and paged there. EventsQuery queries are matched against the records themselves. Every
 * query takes its matches under the lock and does paging and sorting on that snapshot outside it.
 * DeleteEvents removes records under the lock too. Nothing expires on its own: SetEventsTTL only
 * sets the TTL field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EVVIVO.Events.Contracts;
using EVVIVO.Events.Contracts.Domain;
using EVVIVO.Events.Contracts.Domain.Enum;
using EVVIVO.Events.Contracts.Domain.Query;
using EVVIVO.Events.Contracts.Objects;
using EVVIVO.Events.Contracts.Standard.Objects;

namespace EVVIVO.Events
{
    /// <summary>
    /// Keeps the events of one collection in memory. Queries match string properties and event columns
    /// with Equal, NotEqual, Contains and StartsWith.
    /// </summary>
    public class MemoryEventProvider : IEventProvider
    {
        private readonly List<EventRecord> _events = new List<EventRecord>();

        public MemoryEventProvider(EventCollection eventCollection)
        {
            EventCollection = eventCollection;
        }

        /// <summary>One provider for each event collection.</summary>
        public static IEnumerable<IEventProvider> ForEveryCollection()
        {
            // Gives one provider per EventCollection member; ToList builds them once instead of on
            // each enumeration.
            return Enum.GetValues(typeof(EventCollection)).Cast<EventCollection>().Select(collection => new MemoryEventProvider(collection)).ToList();
        }

        /// <summary>
        /// The name is built from the collection's enum member.
        /// </summary>
        public string Identifier => "Memory." + EventCollection;
        public EventProviderSettings Settings { get; } = new EventProviderSettings();
        public EventCollection EventCollection { get; }

        public void WriteEvent(EventRecord eventRecord)
        {
            lock (_events) _events.Add(eventRecord);
        }

        public QueryResult ReadEvents(QueryColumnFilters filter = null, Sort sort = null, int skip = 0, int take = Int32.MaxValue)
        {
            List<QueryResultRow> rows;
            lock (_events)
            {
                // The projection is taken under the lock, and filtering and sorting run on that
                // list afterwards.
                rows = _events.Select(e => new QueryResultRow
                {
                    Properties = e.StringProperties ?? new Dictionary<string, string>(),
                    Scope = e.Scopes,
                    TimeStamp = DateTimeOffset.FromUnixTimeMilliseconds(e.OccurredTime).UtcDateTime
                }).ToList();
            }

            // A null filter, or one with no filters, keeps every row.
            rows = rows.Where(r => filter == null || filter.Filters.Count == 0 || Matches(filter, r)).ToList();
            if (sort != null)
            {
                // Rows without the sort property get a null key, which sorts first in ascending
                // order.
                Func<QueryResultRow, string> key = r => r.Properties.TryGetValue(sort.PropertyName, out var v) ? v : null;
                rows = (sort.Order == SortOrder.Descending ? rows.OrderByDescending(key) : rows.OrderBy(key)).ToList();
            }

            // TotalResultCount counts before paging: with 25 matches, skip 20 and take 10 give 5
            // rows and a total of 25.
            return new QueryResult { Results = rows.Skip(skip).Take(take).ToList(), TotalResultCount = rows.Count };
        }

        public Task<EventsQueryResult> ReadEvents(EventsQuery eventsQuery)
        {
            var found = Find(eventsQuery);
            return Task.FromResult(new EventsQueryResult { Results = Page(found, eventsQuery).ToList(), TotalResultCount = found.Count });
        }

        public Task<int> DeleteEvents(EventsQuery eventsQuery)
        {
            lock (_events)
            {
                // A query with no filters matches every record, so it deletes them all.
                return Task.FromResult(_events.RemoveAll(e => Matches(eventsQuery, e)));
            }
        }

        public Task<IEnumerable<EventRecord>> QueryEvents(EventsQuery eventsQuery)
        {
            return Task.FromResult(Page(Find(eventsQuery), eventsQuery));
        }

        public Task<int> SetEventsTTL(EventsQuery eventsQuery, TimeSpan timeSpan)
        {
            var found = Find(eventsQuery);
            // The cast truncates: 1.5 days gives 129600, and 90.9 seconds gives 90.
            found.ForEach(e => e.TTL = (long)timeSpan.TotalSeconds);
            return Task.FromResult(found.Count);
        }

        public void Dispose()
        {
        }

        private List<EventRecord> Find(EventsQuery query)
        {
            lock (_events) return _events.Where(e => Matches(query, e)).ToList();
        }

        private static IEnumerable<EventRecord> Page(List<EventRecord> events, EventsQuery query)
        {
            // A Take of 0 or less means no limit: Skip 10 with Take 0 returns everything after the
            // first 10.
            return query.Take > 0 ? events.Skip(query.Skip).Take(query.Take) : events.Skip(query.Skip);
        }

        private static bool Matches(QueryColumnFilters filters, QueryResultRow row)
        {
            // A column the row lacks is tested as null.
            var results = filters.Filters.Select(f => f.MatchesFilter(row.Properties.TryGetValue(f.ColumnName, out var v) ? v : null));
            // Or needs one filter to hold; any other operator needs all of them.
            return filters.CombineOperator == BinaryOperator.Or ? results.Any(r => r) : results.All(r => r);
        }

        private static bool Matches(EventsQuery query, EventRecord record)
        {
            // Every filter must hold, and an empty filter list matches every record.
            return query.Filters.All(filter =>
            {
                // Other scopes read a public field of EventRecord by name; an unknown name gives
                // null.
                object value = filter.FilterScope == EventQueryScope.StringProperty
                    ? (record.StringProperties != null && record.StringProperties.TryGetValue(filter.FilterField, out var property) ? property : null)
                    : typeof(EventRecord).GetField(filter.FilterField)?.GetValue(record);
                switch (filter.Op)
                {
                    case QueryOperator.Equal:
                        // Compares the ToString forms ordinally, so a null value equals only a
                        // null filter value.
                        return Equals(value?.ToString(), filter.FilterValue?.ToString());
                    case QueryOperator.NotEqual:
                        return !Equals(value?.ToString(), filter.FilterValue?.ToString());
                    case QueryOperator.Contains:
                        // A string field is not a list of strings, so it takes the substring
                        // branch. A null value never matches Contains or StartsWith.
                        return value is IEnumerable<string> items ? items.Contains(filter.FilterValue?.ToString()) : value?.ToString().Contains(filter.FilterValue?.ToString() ?? "") == true;
                    case QueryOperator.StartsWith:
                        // string.StartsWith(string) compares with the current culture, unlike
                        // Contains.
                        return value?.ToString().StartsWith(filter.FilterValue?.ToString() ?? "") == true;
                    default:
                        throw new NotSupportedException($"The in-memory event provider does not query with {filter.Op}.");
                }
            });
        }
    }
}
