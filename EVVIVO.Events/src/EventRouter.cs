/*
 * Routes event records to providers kept per collection, and forwards reads, queries, deletes and
 * TTL changes to the provider of the named collection. The string-based WriteEvent overloads build
 * an EventRecord and all end in WriteEvent(EventRecord), which picks collections from the rules or
 * falls back on the first scope. Rules and providers are fixed at construction.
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
    /// Routes each event to the collection of every rule that takes it; an event that no rule takes goes
    /// to the collection its first scope names ("processing"), else to <see cref="EventCollection.Events"/>.
    /// A provider is kept per collection; the filter service, when given, decides which scopes a provider may write.
    /// </summary>
    public class EventRouter : IEventRouter
    {
        private readonly List<IEventRoutingRule> _rules;
        private readonly Dictionary<EventCollection, IEventProvider> _providers;
        private readonly IEventFilterService _filterService;

        public EventRouter(IEnumerable<IEventRoutingRule> rules, IEnumerable<IEventProvider> providers, IEventFilterService filterService = null)
        {
            _rules = rules.ToList();
            // ToDictionary throws if two providers share a collection.
            _providers = providers.ToDictionary(p => p.EventCollection);
            _filterService = filterService;
        }

        public void WriteEvent(params string[] scopes)
        {
            WriteEvent(new Dictionary<string, string>(), null, scopes);
        }

        public void WriteEvent(Dictionary<string, string> properties, params string[] scopes)
        {
            WriteEvent(properties, null, scopes);
        }

        public void WriteEvent(Dictionary<string, string> properties, TimeSpan? ttl, params string[] scopes)
        {
            // Properties are copied, so the caller's dictionary can change without affecting the
            // record; null becomes empty. A TTL of 90 minutes gives 5400 seconds, and fractions of
            // a second are truncated.
            WriteEvent(new EventRecord
            {
                Scopes = scopes.ToList(),
                StringProperties = new Dictionary<string, string>(properties ?? new Dictionary<string, string>()),
                TTL = (long?)ttl?.TotalSeconds
            });
        }

        public void WriteEvent(EventRecord workEvent)
        {
            // Distinct writes an event once per collection, even when several rules route it
            // there.
            var collections = _rules.Where(r => r.CanRoute(workEvent)).Select(r => r.EventCollection).Distinct().ToList();
            if (collections.Count == 0)
            {
                // The GetNames check accepts only member names, case-insensitively, so a numeric
                // scope such as "3", which TryParse alone would take, falls back to Events; empty
                // scopes also give Events.
                collections.Add(workEvent.Scopes.Count > 0 && Enum.GetNames(typeof(EventCollection)).Contains(workEvent.Scopes[0], StringComparer.OrdinalIgnoreCase) && Enum.TryParse(workEvent.Scopes[0], true, out EventCollection named)
                    ? named
                    : EventCollection.Events);
            }

            foreach (var collection in collections)
            {
                // A collection with no provider is skipped silently when writing.
                if (!_providers.TryGetValue(collection, out var provider)) continue;
                // The filter can veto a write per provider, based on the event's scopes.
                if (_filterService != null && !_filterService.CanWrite(provider.Identifier, workEvent.Scopes)) continue;
                provider.WriteEvent(workEvent);
            }
        }

        public QueryResult ReadEvents(EventCollection eventCollection, QueryColumnFilters filter = null, Sort sort = null, int skip = 0, int take = Int32.MaxValue)
        {
            return Provider(eventCollection).ReadEvents(filter, sort, skip, take);
        }

        public Task<EventsQueryResult> ReadEvents(EventCollection eventCollection, EventsQuery eventsQuery)
        {
            return Provider(eventCollection).ReadEvents(eventsQuery);
        }

        public void DeleteEventsWithScope(EventCollection collection, string scope)
        {
            var query = new EventsQuery();
            query.AddQuery(EventQueryScope.EventColumn, nameof(EventRecord.Scopes), scope, QueryOperator.Contains);
            // Wait blocks, and a failure surfaces wrapped in an AggregateException.
            DeleteEvents(collection, query).Wait();
        }

        public void DeleteEventsWithProperty(EventCollection collection, string propertyKey, string propertyValue)
        {
            var query = new EventsQuery();
            query.AddQuery(EventQueryScope.StringProperty, propertyKey, propertyValue);
            DeleteEvents(collection, query).Wait();
        }

        public Task<int> DeleteEvents(EventCollection collection, EventsQuery eventsQuery)
        {
            return Provider(collection).DeleteEvents(eventsQuery);
        }

        public Task<IEnumerable<EventRecord>> QueryEvents(EventCollection collection, EventsQuery eventsQuery)
        {
            return Provider(collection).QueryEvents(eventsQuery);
        }

        public Task<int> SetEventsTTL(EventCollection collection, EventsQuery eventsQuery, TimeSpan timeSpan)
        {
            return Provider(collection).SetEventsTTL(eventsQuery, timeSpan);
        }

        private IEventProvider Provider(EventCollection collection)
        {
            if (_providers.TryGetValue(collection, out var provider)) return provider;
            // Reads, queries, deletes and TTL changes throw here for a collection with no
            // provider, unlike writes.
            throw new ArgumentException($"No event provider keeps the collection {collection}.");
        }
    }
}
