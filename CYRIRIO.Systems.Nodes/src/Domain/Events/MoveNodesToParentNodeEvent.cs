/*
 * Moves several sibling nodes from one named parent to another in a single event. TryApplyChanges
 * first confirms that both parents exist and that every listed id is a current child of the old
 * parent, returning false before any change if a check fails. The second loop then detaches each
 * node and appends it to the new parent in NodeIds order. The id lookup is not touched.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public class MoveNodesToParentNodeEvent :
        NodeEventBase<MoveNodesToParentNodeEvent.MoveNodesToParentNodeEventParameters>
    {
        public override MoveNodesToParentNodeEventParameters Parameters { get; set; }

        public override bool TryApplyChanges(Node rootNode, Dictionary<Guid, Node> allNodesCollection)
        {
            if (!allNodesCollection.ContainsKey(Parameters.OldParentId) || !allNodesCollection.ContainsKey(Parameters.NewParentId))
                return false;

            var oldParentNode = allNodesCollection[Parameters.OldParentId];
            // Because every id is checked before anything moves, one bad id leaves all nodes where
            // they were. An empty NodeIds passes both loops and returns true with nothing moved.
            foreach (var nodeId in Parameters.NodeIds)
            {
                if (oldParentNode == null || !allNodesCollection.TryGetValue(nodeId, out Node node) || !oldParentNode.Children.Contains(node))
                    return false;
            }

            for (int i = 0; i < Parameters.NodeIds.Length; i++)
            {
                if (!allNodesCollection.ContainsKey(Parameters.NodeIds[i]))
                    return false;

                var parentNode = allNodesCollection[Parameters.OldParentId];
                if (parentNode == null)
                    return false;

                Node oldNode = allNodesCollection[Parameters.NodeIds[i]];
                parentNode.Children.Remove(oldNode);
                allNodesCollection[Parameters.NewParentId].Children.Add(oldNode);
            }

            return true;
        }

        [DataContract]
        public class MoveNodesToParentNodeEventParameters
        {
            [DataMember]
            public virtual Guid NewParentId { get; set; }

            [DataMember]
            public virtual Guid OldParentId { get; set; }

            [DataMember]
            public virtual Guid[] NodeIds { get; set; } = new Guid[] { };
        }
    }
}
