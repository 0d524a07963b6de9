/*
 * Deletes a node with its whole subtree, from both the tree and the flat id lookup. _DeleteNode
 * searches down from the root and detaches the first child whose id matches. _RemoveFromLookup
 * then drops every id in the detached subtree. TryApplyChanges returns false when no node below
 * the root has the id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public class DeleteNodeEvent
        : NodeEventBase<DeleteNodeEvent.DeleteNodeEventParameters>
    {
        public override DeleteNodeEventParameters Parameters { get; set; }

        static void _RemoveFromLookup(Node n, Dictionary<Guid, Node> allNodesCollection)
        {
            allNodesCollection.Remove(n.NodeId);
            foreach (Node c in n.Children)
                _RemoveFromLookup(c, allNodesCollection);
        }

        /// <summary>
        /// Only children are compared against id, so the root node itself can never be deleted by
        /// this event.
        /// </summary>
        static bool _DeleteNode(Node n, Guid id, Dictionary<Guid, Node> allNodesCollection)
        {
            Node child = n.Children.FirstOrDefault(c => c.NodeId == id);
            if (child != null)
            {
                n.Children.Remove(child);
                _RemoveFromLookup(child, allNodesCollection);
                return true;
            }
            else
                return n.Children.Any(c => _DeleteNode(c, id, allNodesCollection));
        }

        public override bool TryApplyChanges(Node rootNode, Dictionary<Guid, Node> allNodesCollection)
        {
            return _DeleteNode(rootNode, Parameters.NodeId, allNodesCollection);
        }

        [DataContract]
        public class DeleteNodeEventParameters
        {
            [DataMember]
            public virtual Guid NodeId { get; set; }

        }
    }
}
