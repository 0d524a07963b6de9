/*
 * Renumbers an integer ordering property on a node's children of one type so the values run on
 * consecutively from a chosen 1-based position. Children are sorted by their current value, and
 * each one from StartIndex onward gets its position as its new value. TryApplyChanges returns
 * false only when the node id is unknown.
 */
using CYRIRIO.Systems.Nodes.Utilities;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public class ReindexNodeChildrenEvent
        : NodeEventBase<ReindexNodeChildrenEvent.ReindexNodeChildrenEventParameters>
    {
        public override ReindexNodeChildrenEventParameters Parameters { get; set; }

        public override bool TryApplyChanges(Node rootNode, Dictionary<Guid, Node> allNodesCollection)
        {
            if (!allNodesCollection.ContainsKey(Parameters.NodeId))
                return false;

            Node nodeToReindex = allNodesCollection[Parameters.NodeId];
            var childrenToReindex = nodeToReindex
                    .GetChildrenOfNodeType(Parameters.ChildType)
                    .OrderBy(x => x.Properties.GetIntegerPropertyValue(Parameters.IntegerPropertyKey))
                    .ToList();

            // Example: values 1, 2, 5 and 9 with StartIndex 3 become 1, 2, 3 and 4. Positions
            // before StartIndex keep the values they had.
            for (int i = Parameters.StartIndex - 1; i < childrenToReindex.Count; i++)
            {
                // First throws if a child in range lacks the property, so every child from
                // StartIndex on must already carry it.
                var property = childrenToReindex[i].Properties.IntegerProperties.First(x => x.Name == Parameters.IntegerPropertyKey);
                if (property.Value != i + 1)
                {
                    childrenToReindex[i].Properties.SetIntegerProperty(Parameters.IntegerPropertyKey, i + 1);
                }
            }

            return true;
        }

        [DataContract]
        public class ReindexNodeChildrenEventParameters
        {
            [DataMember]
            public virtual Guid NodeId { get; set; }

            [DataMember]
            public virtual string ChildType { get; set; }

            [DataMember]
            public virtual int StartIndex { get; set; }

            [DataMember]
            public virtual string IntegerPropertyKey { get; set; }
        }
    }

}
