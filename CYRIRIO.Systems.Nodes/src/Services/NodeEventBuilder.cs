/*
 * Collects node events for one named operation in call order, stamping each with the operation's
 * id and name so they can be grouped later. Each builder method creates one event whose parameters
 * come from its arguments, appends it to a private list and returns the builder for chaining.
 * BuildEvents hands out that list itself, not a copy.
 */
using System;
using System.Collections.Generic;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Properties;

namespace CYRIRIO.Systems.Nodes.Services
{
    public class NodeEventBuilder : INodeEventBuilder
    {
        /// <summary>
        /// Copied into every event's GroupingEventId by setCommon.
        /// </summary>
        private readonly Guid operationId;
        private readonly string operationName;
        private readonly List<INodeEvent> _nodeEvents = new List<INodeEvent>();

        public NodeEventBuilder(Guid operationId, string operationName)
        {
            this.operationId = operationId;
            this.operationName = operationName;
        }

        /// <summary>
        /// Every add method calls this before appending, so all events from one builder share the
        /// same group id and name.
        /// </summary>
        private void setCommon(INodeEvent evt)
        {
            evt.GroupingEventId = operationId;
            evt.GroupEventType = operationName;
        }

        public INodeEventBuilder AddNewNode(string NodeType, Guid ParentId, Guid Id)
        {
            var evt = new AddNewNodeEvent()
            {
                Parameters = new AddNewNodeEvent.AddNewNodeEventParameters()
                {
                    Id = Id,
                    NodeType = NodeType,
                    ParentId = ParentId,
                }
            };
            setCommon(evt);
            // The list keeps the order of adds, which matters when the events are later applied
            // one after another.
            _nodeEvents.Add(evt);
            return this;
        }

        public INodeEventBuilder MoveNodeToParent(Guid nodeId, Guid newParentId)
        {
            var evt = new MoveNodeToParentNodeEvent()
            {
                Parameters = new MoveNodeToParentNodeEvent.MoveNodeToParentNodeEventParameters()
                {
                    NewParentId = newParentId,
                    NodeId = nodeId,
                }
            };
            setCommon(evt);
            _nodeEvents.Add(evt);
            return this;
        }

        public INodeEventBuilder MoveNodesToParent(Guid[] nodeIds, Guid oldParentId, Guid newParentId)
        {
            // The caller supplies the old parent and the node array; the array is stored as given,
            // so changing it afterwards alters the event.
            var evt = new MoveNodesToParentNodeEvent()
            {
                Parameters = new MoveNodesToParentNodeEvent.MoveNodesToParentNodeEventParameters()
                {
                    NewParentId = newParentId,
                    NodeIds = nodeIds,
                    OldParentId = oldParentId
                }
            };
            setCommon(evt);
            _nodeEvents.Add(evt);
            return this;
        }

        public IList<INodeEvent> BuildEvents()
        {
            // Returns the live list, so events added after this call appear in it too, and a
            // caller's edits change the builder's contents.
            return _nodeEvents;
        }

        public INodeEventBuilder DeleteNode(Guid NodeId)
        {
            var evt = new DeleteNodeEvent()
            {
                Parameters = new DeleteNodeEvent.DeleteNodeEventParameters()
                {
                    NodeId = NodeId
                }
            };
            setCommon(evt);
            _nodeEvents.Add(evt);
            return this;
        }

        public INodeEventBuilder RemoveProperties(Guid NodeId, List<string> PropertiesToRemove)
        {
            var evt = new RemovePropertiesNodeEvent()
            {
                Parameters = new RemovePropertiesNodeEvent.RemovePropertiesNodeEventParameters()
                {
                    NodeId = NodeId,
                    PropertiesToRemove = PropertiesToRemove
                }
            };
            setCommon(evt);
            _nodeEvents.Add(evt);
            return this;
        }

        /// <summary>
        /// Queues an UpsertPropertiesNodeEvent, not UpsertPropertiesNodeEventV2, carrying the given
        /// PropertyList for the node.
        /// </summary>
        public INodeEventBuilder SetupUpdateNodeProperties(Guid NodeId, PropertyList Properties)
        {
            var evt = new UpsertPropertiesNodeEvent()
            {
                Parameters = new UpsertPropertiesNodeEvent.UpsertPropertiesNodeEventParameters()
                {
                    NodeId = NodeId,
                    Properties = Properties
                }
            };
            setCommon(evt);
            _nodeEvents.Add(evt);
            return this;
        }
    }
}
