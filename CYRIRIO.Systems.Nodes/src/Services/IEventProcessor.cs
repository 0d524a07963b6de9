/*
 * Declares conversions between live and stored events, INodeEvent to IStoredNodeEvent and back. It
 * also declares GenerateEventStates, which takes a starting node and a sequence of events and
 * yields EventNodeTuple results.
 */
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Events;
using System.Collections.Generic;

namespace CYRIRIO.Systems.Nodes.Services
{
    public interface IEventProcessor
    {
        IEnumerable<EventNodeTuple> GenerateEventStates(Node node, IEnumerable<INodeEvent> events);
        IStoredNodeEvent ConvertToStorableEvent(INodeEvent evt);
        INodeEvent ConvertToNodeEvent(IStoredNodeEvent evt);
    }
}
