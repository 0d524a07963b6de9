/*
 * Applies a PropertyList to one node through OverrideProperties. TryApplyChanges returns false
 * only when the node id is not in the lookup.
 */
using CYRIRIO.Systems.Nodes.Domain.Properties;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public class UpsertPropertiesNodeEvent
        : NodeEventBase<UpsertPropertiesNodeEvent.UpsertPropertiesNodeEventParameters>
    {
        /// <summary>
        /// nameof yields the class name as a compile-time constant, so renaming the class also
        /// changes this value.
        /// </summary>
        public const string EventName = nameof(UpsertPropertiesNodeEvent);

        public override UpsertPropertiesNodeEventParameters Parameters { get; set; }

        public override bool TryApplyChanges(Node rootNode, Dictionary<Guid, Node> allNodesCollection)
        {
            if (!allNodesCollection.ContainsKey(Parameters.NodeId))
                return false;

            allNodesCollection[Parameters.NodeId].Properties.OverrideProperties(Parameters.Properties);
            return true;
        }

        [DataContract]
        public class UpsertPropertiesNodeEventParameters
        {
            [DataMember]
            public virtual Guid NodeId { get; set; }

            /// <summary>
            /// Defaults to an empty list rather than null.
            /// </summary>
            [DataMember]
            public virtual PropertyList Properties { get; set; } = new PropertyList();
        }
    }
}
