using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EVVIVO.Events.Contracts;
using EVVIVO.Events.Contracts.Domain;
using EVVIVO.Events.Contracts.Domain.Enum;
using EVVIVO.Events.Contracts.Domain.Query;
using EVVIVO.Events.Contracts.Objects;
using EVVIVO.Events.Contracts.Standard.Objects;

namespace Capture.Core.Data.Tests
{
    /// <summary>Records the batch events that the core deletes.</summary>
    internal sealed class EventRouter : IEventRouter
    {
        public readonly List<string> DeletedBatches = new List<string>();

        public void DeleteEventsWithProperty(EventCollection collection, string propertyKey, string propertyValue) => DeletedBatches.Add(propertyValue);

        public void WriteEvent(params string[] scopes) { }
        public void WriteEvent(Dictionary<string, string> properties, params string[] scopes) { }
        public void WriteEvent(Dictionary<string, string> properties, TimeSpan? ttl, params string[] scopes) { }
        public void WriteEvent(EventRecord workEvent) { }
        public QueryResult ReadEvents(EventCollection eventCollection, QueryColumnFilters filter = null, Sort sort = null, int skip = 0, int take = int.MaxValue) => throw new NotSupportedException();
        public Task<EventsQueryResult> ReadEvents(EventCollection eventCollection, EventsQuery eventsQuery) => throw new NotSupportedException();
        public void DeleteEventsWithScope(EventCollection collection, string scope) => throw new NotSupportedException();
        public Task<int> DeleteEvents(EventCollection collection, EventsQuery eventsQuery) => throw new NotSupportedException();
        public Task<IEnumerable<EventRecord>> QueryEvents(EventCollection collection, EventsQuery eventsQuery) => throw new NotSupportedException();
        public Task<int> SetEventsTTL(EventCollection collection, EventsQuery eventsQuery, TimeSpan timeSpan) => throw new NotSupportedException();
    }
}
