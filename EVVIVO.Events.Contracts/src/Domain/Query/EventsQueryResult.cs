/*
 * Paged result of an EventsQuery read, returned by the Task-based ReadEvents on IEventProvider and
 * IEventRouter, holding whole EventRecord objects.
 */
using EVVIVO.Events.Contracts.Standard.Objects;
using System.Collections.Generic;

namespace EVVIVO.Events.Contracts.Domain.Query
{
    public class EventsQueryResult
    {
        public List<EventRecord> Results { get; set; }
        public int Page { get; set; }
        public int MaxPages { get; set; }
        public int TotalResultCount { get; set; }
    }
}
