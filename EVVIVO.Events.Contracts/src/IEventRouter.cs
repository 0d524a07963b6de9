/*
 * Front door for writing and reading events across collections. The WriteEvent overloads take
 * scopes, with optional string properties and TTL, or a ready EventRecord. The read, query, delete
 * and TTL calls mirror IEventProvider but add an EventCollection argument that names the
 * collection to act on.
 */
using EVVIVO.Events.Contracts.Domain;
using EVVIVO.Events.Contracts.Domain.Enum;
using EVVIVO.Events.Contracts.Domain.Query;
using EVVIVO.Events.Contracts.Objects;
using EVVIVO.Events.Contracts.Standard.Objects;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EVVIVO.Events.Contracts
{
    public interface IEventRouter
    {
        /// <summary>
        /// params lets callers list scopes inline, e.g. WriteEvent(EventScopes.Services.Batch,
        /// EventScopes.Actions.Start).
        /// </summary>
        void WriteEvent(params string[] scopes);
        void WriteEvent(Dictionary<string, string> properties, params string[] scopes);
        /// <summary>
        /// The ttl is nullable, so callers may pass null here.
        /// </summary>
        void WriteEvent(Dictionary<string, string> properties, TimeSpan? ttl, params string[] scopes);

        void WriteEvent(EventRecord workEvent);

        /// <summary>
        /// Same defaults as IEventProvider.ReadEvents: no skip, up to Int32.MaxValue rows, and null
        /// filter and sort.
        /// </summary>
        QueryResult ReadEvents(EventCollection eventCollection,
            QueryColumnFilters filter = null,
            Sort sort = null, int skip = 0, int take = Int32.MaxValue);

        Task<EventsQueryResult> ReadEvents(EventCollection eventCollection, EventsQuery eventsQuery);

        /// <summary>
        /// The false argument makes use a compiler warning rather than an error; the same holds for
        /// DeleteEventsWithProperty.
        /// </summary>
        [Obsolete("Use DeleteEvents query", false)]
        void DeleteEventsWithScope(EventCollection collection, string scope);

        [Obsolete("Use DeleteEvents query", false)]
        void DeleteEventsWithProperty(EventCollection collection, string propertyKey, string propertyValue);

        /// <summary>
        /// Query-based replacement for the two obsolete deletes; it returns an int.
        /// </summary>
        Task<int> DeleteEvents(EventCollection collection, EventsQuery eventsQuery);
        Task<IEnumerable<EventRecord>> QueryEvents(EventCollection collection, EventsQuery eventsQuery);
        Task<int> SetEventsTTL(EventCollection collection, EventsQuery eventsQuery, TimeSpan timeSpan);
    }
}
