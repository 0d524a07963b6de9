/*
 * Applies a PropertyBag to one node through SetPropertiesFromPropertyBag. It is the bag-based
 * counterpart of the list-based upsert event, and its parameter class has the same name.
 * TryApplyChanges returns false only for a node id missing from the lookup.
 */
using CYRIRIO.Systems.Nodes.Domain.Properties;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public class UpsertPropertiesNodeEventV2
        : NodeEventBase<UpsertPropertiesNodeEventV2.UpsertPropertiesNodeEventParameters>
    {
        public override UpsertPropertiesNodeEventParameters Parameters { get; set; }

        public override bool TryApplyChanges(Node rootNode, Dictionary<Guid, Node> allNodesCollection)
        {
            if (!allNodesCollection.ContainsKey(Parameters.NodeId))
                return false;

            allNodesCollection[Parameters.NodeId]
                .Properties
                .SetPropertiesFromPropertyBag(Parameters.Properties);

            return true;
        }

        [DataContract]
        public class UpsertPropertiesNodeEventParameters
        {
            [DataMember]
            public virtual Guid NodeId { get; set; }

            /// <summary>
            /// Defaults to an empty bag rather than null.
            /// </summary>
            [DataMember]
            public virtual PropertyBag Properties { get; set; } = new PropertyBag();
        }
    }
}
