/*
 * Moves one node, with its subtree, from its current parent to a new parent. TryApplyChanges
 * checks that both ids are in the lookup and finds the current parent by walking from the root. It
 * refuses any move that would put the node under itself or under one of its descendants, and only
 * then detaches and reattaches the node. The lookup is left as it is, since no id changes.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public class MoveNodeToParentNodeEvent :
        NodeEventBase<MoveNodeToParentNodeEvent.MoveNodeToParentNodeEventParameters>
    {
        public override MoveNodeToParentNodeEventParameters Parameters { get; set; }

        public override bool TryApplyChanges(Node rootNode, Dictionary<Guid, Node> allNodesCollection)
        {
            if (!allNodesCollection.ContainsKey(Parameters.NodeId) || !allNodesCollection.ContainsKey(Parameters.NewParentId))
                return false;

            Node parentNode = NodeUtilities.FindNodeParent(rootNode, Parameters.NodeId);
            if (parentNode == null)
                return false;

            Node oldNode = allNodesCollection[Parameters.NodeId];
            // Example: moving A under its grandchild C finds C inside A's subtree and returns
            // false, which keeps the tree free of cycles.
            if (IsSelfOrDescendant(oldNode, allNodesCollection[Parameters.NewParentId]))
                return false;
            parentNode.Children.Remove(oldNode);
            allNodesCollection[Parameters.NewParentId].Children.Add(oldNode);

            return true;
        }

        private static bool IsSelfOrDescendant(Node node, Node target)
        {
            if (node == target)
                return true;
            foreach (Node child in node.Children)
                if (IsSelfOrDescendant(child, target))
                    return true;
            return false;
        }

        [DataContract]
        public class MoveNodeToParentNodeEventParameters
        {
            [DataMember]
            public virtual Guid NewParentId { get; set; }

            [DataMember]
            public virtual Guid NodeId { get; set; }
        }
    }
}
