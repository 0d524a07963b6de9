/*
 * Flat, persistable form of an event: the same metadata as INodeEvent, with the event's type and
 * parameters held as strings instead of behavior.
 */
using System;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public interface IStoredNodeEvent
    {
        long EventIndex { get; set; }
        string Hash { get; set; }
        DateTime Occurred { get; set; }
        string EventType { get; set; }
        string EventParameters { get; set; }
        Guid GroupingEventId { get; set; }
        string GroupEventType { get; set; }
    }
}
