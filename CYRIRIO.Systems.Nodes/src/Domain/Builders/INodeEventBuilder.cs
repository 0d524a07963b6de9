/*
 * Declares a fluent contract for describing changes to a node tree. Each change method returns an
 * INodeEventBuilder, so calls can be chained, and BuildEvents ends the chain by returning the
 * resulting INodeEvent list. Nodes and parents are addressed by Guid, and properties by
 * PropertyList or by name.
 */
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using System;
using System.Collections.Generic;

namespace CYRIRIO.Systems.Nodes.Domain.Builders
{
    public interface INodeEventBuilder
    {
        INodeEventBuilder AddNewNode(string NodeType, Guid ParentId, Guid Id);
        INodeEventBuilder RemoveProperties(Guid NodeId, List<string> PropertiesToRemove);
        INodeEventBuilder DeleteNode(Guid NodeId);
        INodeEventBuilder MoveNodeToParent(Guid nodeId, Guid newParentId);
        INodeEventBuilder MoveNodesToParent(Guid[] nodeIds, Guid oldParentId, Guid newParentId);
        INodeEventBuilder SetupUpdateNodeProperties(Guid NodeId, PropertyList Properties);
        IList<INodeEvent> BuildEvents();
    }
}
