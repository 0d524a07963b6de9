/*
 * Replays node events against a copy of a node tree and converts events between their live form
 * and a stored form keyed by type name. ConvertToStorableEvent records the event's class name, and
 * ConvertToNodeEvent maps that name back through a fixed table of ten event types.
 * GenerateEventStates lazily yields one result per event and stops at the first event that fails
 * to apply.
 */
using System;
using System.Collections.Generic;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Utilities;

namespace CYRIRIO.Systems.Nodes.Services
{
    public class EventProcessor : IEventProcessor
    {
        public EventProcessor()
        {
            // Keys are bare class names, matching the EventType that ConvertToStorableEvent
            // writes, so an event class missing here cannot be loaded back.
            _actions = new Dictionary<string, Type>
            {
                {typeof(AddNewNodeEvent).Name, typeof(AddNewNodeEvent)},
                {typeof(AddNewNodeWithPropertiesEvent).Name, typeof(AddNewNodeWithPropertiesEvent)},
                {typeof(RemovePropertiesNodeEvent).Name, typeof(RemovePropertiesNodeEvent)},
                {typeof(DeleteNodeEvent).Name, typeof(DeleteNodeEvent)},
                {typeof(ReindexNodeChildrenEvent).Name, typeof(ReindexNodeChildrenEvent)},
                {typeof(UpsertPropertiesNodeEvent).Name, typeof(UpsertPropertiesNodeEvent)},
                {typeof(UpsertPropertiesNodeEventV2).Name, typeof(UpsertPropertiesNodeEventV2)},
                {typeof(MoveNodeToParentNodeEvent).Name, typeof(MoveNodeToParentNodeEvent)},
                {typeof(MoveNodesToParentNodeEvent).Name, typeof(MoveNodesToParentNodeEvent)},
                {typeof(UpdateNodeIndexesEvent).Name, typeof(UpdateNodeIndexesEvent)}
            };
        }

        private readonly Dictionary<string, Type> _actions;

        public IEnumerable<EventNodeTuple> GenerateEventStates(Node node, IEnumerable<INodeEvent> events)
        {
            // Events are applied to the DeepCopy result and its index rather than to the node
            // passed in.
            var newNode = NodeUtilities.DeepCopy(node);
            var idx = NodeUtilities.ToIndex(newNode);
            foreach (var evt in events)
            {
                if (!evt.TryApplyChanges(newNode, idx))
                {
                    // A failed event produces a null element and ends the sequence, so callers
                    // must check for null; events after it are never attempted.
                    yield return null;
                    yield break;
                }

                // Every tuple holds the same newNode reference rather than a snapshot, so if later
                // events modify it in place, earlier tuples show those changes.
                yield return new EventNodeTuple()
                {
                    Event = evt,
                    ResultingNode = newNode,
                };
            }
        }

        public IStoredNodeEvent ConvertToStorableEvent(INodeEvent evt)
        {
            var result = new StoredNodeEvent()
            {
                EventType = evt.GetType().Name,
                GroupEventType = evt.GroupEventType,
                GroupingEventId = evt.GroupingEventId,
                Hash = evt.Hash,
                Occurred = evt.Occurred,
                EventIndex = evt.EventIndex,
            };
            result.EventParameters = (evt.ParametersToString());
            return result;
        }

        public INodeEvent ConvertToNodeEvent(IStoredNodeEvent evt)
        {
            // An unknown type name throws MissingFieldException instead of returning null.
            if (!_actions.ContainsKey(evt.EventType))
            {
                throw new System.MissingFieldException("Missing Event type " + evt.EventType);
            }

            var type = _actions[evt.EventType];

            // Each registered type needs a parameterless constructor for Activator; parameters
            // come from the stored string, then the common fields are copied across.
            var r = (INodeEvent) System.Activator.CreateInstance(type);

            r.LoadParametersFromString(evt.EventParameters);
            r.GroupEventType = evt.GroupEventType;
            r.GroupingEventId = evt.GroupingEventId;
            r.Occurred = evt.Occurred;
            r.EventIndex = evt.EventIndex;
            r.Hash = evt.Hash;

            return r;
        }
    }
}
