/*
 * Adds one node under an existing parent and keeps the tree and the flat id lookup in step.
 * TryApplyChanges changes nothing and returns false when the new id is already in the lookup or
 * the parent id is missing. Otherwise it attaches the node to the parent's Children and registers
 * it in the lookup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Newtonsoft.Json;

using CYRIRIO.Systems.Nodes.Utilities;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public class AddNewNodeEvent
        : NodeEventBase<AddNewNodeEvent.AddNewNodeEventParameters>
    {
        public override AddNewNodeEventParameters Parameters { get; set; }

        public override bool TryApplyChanges(Node rootNode, Dictionary<Guid, Node> allNodes)
        {
            bool NodeAlreadyExists = allNodes.ContainsKey(Parameters.Id);
            if (NodeAlreadyExists)
                return false;

            bool ParentNodeDoesNotExist = allNodes.ContainsKey(Parameters.ParentId) == false;
            if (ParentNodeDoesNotExist)
                return false;

            Node target = allNodes[Parameters.ParentId];
            // Only the id and type are set here, and everything else is left to Node's own
            // defaults.
            Node newNode = new Node
            {
                NodeId = Parameters.Id,
                NodeType = Parameters.NodeType
            };
            target.Children.Add(newNode);
            allNodes.Add(newNode.NodeId, newNode);
            return true;
        }

        [DataContract]
        public class AddNewNodeEventParameters
        {
            [DataMember]
            public virtual string NodeType { get; set; }

            [DataMember]
            public virtual Guid ParentId { get; set; }

            /// <summary>
            /// When the parameters are built in code, Id starts with a fresh value from
            /// GuidStrategy, so callers need not supply one.
            /// </summary>
            [DataMember]
            public virtual Guid Id { get; set; } = GuidStrategy.NewGuid();
        }
    }
}
