/*
 * Flat storage record for one event: its index, time, grouping data and hash, with the event's
 * type and its parameters each held as a string.
 */
using System.Diagnostics;
using System;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    [DebuggerDisplay("{EventIndex} - {Hash} - {Occurred.Ticks} - {GroupEventType}")]
    public class StoredNodeEvent
        : IStoredNodeEvent
    {
        public long EventIndex { get; set; }

        public DateTime Occurred { get; set; }

        public string EventType { get; set; }

        public string EventParameters { get; set; }

        public Guid GroupingEventId { get; set; }

        public string GroupEventType { get; set; }

        public string Hash { get; set; }
    }
}
