/*
 * Removes the named properties from a single node, found through the id lookup. TryApplyChanges
 * returns false only for an unknown node id. Once the node exists, success depends on nothing
 * else.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

using CYRIRIO.Systems.Nodes.Domain.Properties;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public class RemovePropertiesNodeEvent
        : NodeEventBase<RemovePropertiesNodeEvent.RemovePropertiesNodeEventParameters>
    {
        public override RemovePropertiesNodeEventParameters Parameters { get; set; }

        public override bool TryApplyChanges(Node rootNode, Dictionary<Guid, Node> allNodesCollection)
        {
            if (!allNodesCollection.ContainsKey(Parameters.NodeId))
                return false;

            Node rootNodeToDelete = allNodesCollection[Parameters.NodeId];
            var propertiesRemoved = rootNodeToDelete.Properties.RemoveProperies(Parameters.PropertiesToRemove);

            return true;
        }

        [DataContract]
        public class RemovePropertiesNodeEventParameters
        {
            [DataMember]
            public virtual Guid NodeId { get; set; }

            [DataMember]
            public virtual List<string> PropertiesToRemove { get; set; } = new List<string>();
        }
    }
}
