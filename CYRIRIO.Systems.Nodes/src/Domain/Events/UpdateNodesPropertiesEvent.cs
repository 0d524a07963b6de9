/*
 * Writes the same PropertyBag onto each node in NodeIds through SetPropertiesFromPropertyBag.
 * Nodes are handled in list order. The first unknown id returns false, and nodes handled before it
 * keep their new values.
 */
using CYRIRIO.Systems.Nodes.Domain.Properties;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public class UpdateNodesPropertiesEvent
        : NodeEventBase<UpdateNodesPropertiesEvent.UpdateNodesPropertiesEventParameters>
    {
        public override UpdateNodesPropertiesEventParameters Parameters { get; set; }

        public override bool TryApplyChanges(Node rootNode, Dictionary<Guid, Node> allNodesCollection)
        {
            // NodeIds has no default value, so it must be set before the event is applied.
            foreach (var nodeId in Parameters.NodeIds)
            {
                if (!allNodesCollection.ContainsKey(nodeId))
                    return false;

                allNodesCollection[nodeId]
                    .Properties
                    .SetPropertiesFromPropertyBag(Parameters.Properties);
            }

            return true;
        }

        [DataContract]
        public class UpdateNodesPropertiesEventParameters
        {
            [DataMember]
            public virtual List<Guid> NodeIds { get; set; }

            [DataMember]
            public virtual PropertyBag Properties { get; set; } = new PropertyBag();
        }
    }
}
