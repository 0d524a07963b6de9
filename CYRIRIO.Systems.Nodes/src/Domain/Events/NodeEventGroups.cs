/*
 * Plain record summing up one group of events: its grouping id and type, when it occurred, how
 * many events it holds and its last event index.
 */
using System;
using System.Diagnostics;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    [DebuggerDisplay("{Occurred.Ticks} - {GroupEventType}")]
    public class NodeEventGroups :
        INodeEventGroups
    {
        public long LastEventIndex { get; set; }

        public DateTime Occurred { get; set; }

        public Guid GroupingEventId { get; set; }

        public string GroupEventType { get; set; }

        public int EventCount { get; set; }

    }
}
