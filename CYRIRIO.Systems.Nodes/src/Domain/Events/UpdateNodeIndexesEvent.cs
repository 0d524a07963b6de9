/*
 * Moves a block of siblings to a target position in an integer-ordered sequence and renumbers
 * every sibling of that type from 1. The sibling type comes from the first updated node, and
 * siblings are sorted by their current value. Non-updated siblings before the target are numbered
 * first, the updated nodes follow in the order given, and the remaining non-updated siblings come
 * last. A value is only written where it differs from the old one.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using CYRIRIO.Systems.Nodes.Utilities;
using CYRIRIO.Systems.Nodes.Domain.Properties;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public class UpdateNodeIndexesEvent
        : NodeEventBase<UpdateNodeIndexesEvent.UpdateNodeIndexesEventParameters>
    {
        public override UpdateNodeIndexesEventParameters Parameters { get; set; }

        public override bool TryApplyChanges(Node rootNode, Dictionary<Guid, Node> allNodesCollection)
        {
            if (!allNodesCollection.ContainsKey(Parameters.ParentNodeId))
                return false;

            // An empty UpdatedNodeIds returns false, since the sibling type is read from its first
            // entry.
            if (Parameters.UpdatedNodeIds.Length == 0)
                return false;

            if (!allNodesCollection.ContainsKey(Parameters.UpdatedNodeIds[0]))
                return false;

            string propertyKey = Parameters.IntegerPropertyKey;

            Node parentNode = allNodesCollection[Parameters.ParentNodeId];

            string childNodeType = allNodesCollection[Parameters.UpdatedNodeIds[0]].NodeType;
            var otherNodes = parentNode
                    .GetChildrenOfNodeType(childNodeType)
                    .OrderBy(x => x.Properties.GetIntegerPropertyValue(propertyKey))
                    .ToList();

            int counter = 0;
            int index = 0;
            // Counts only non-updated siblings, so TargetIndex - 1 of them keep the lowest
            // numbers. A TargetIndex of 1 or less skips this loop. TargetIndex may be at most one
            // more than the number of non-updated siblings.
            while (counter < Parameters.TargetIndex - 1)
            {
                bool isNotUpdatedNode = !Parameters.UpdatedNodeIds.Contains(otherNodes[index].NodeId);
                if (isNotUpdatedNode)
                {
                    counter++;

                    if (otherNodes[index].Properties.GetIntegerPropertyValue(propertyKey) != counter)
                        otherNodes[index].Properties.SetIntegerProperty(propertyKey, counter);
                }

                index++;
            }

            // Each updated node must exist and have the same type as the first one, or the method
            // returns false.
            for (int j = 0; j < Parameters.UpdatedNodeIds.Length; j++)
            {
                if (!allNodesCollection.ContainsKey(Parameters.UpdatedNodeIds[j]))
                    return false;

                var updatedNode = allNodesCollection[Parameters.UpdatedNodeIds[j]];
                if (updatedNode.NodeType != childNodeType)
                    return false;

                counter++;

                var val = updatedNode.Properties.GetIntegerPropertyValue(propertyKey);
                if (val != counter)
                {
                    updatedNode.Properties.SetIntegerProperty(propertyKey, counter);
                }
            }

            // Resumes at the index where the first loop stopped. Example: for A1 B2 C3 D4 E5,
            // moving D to TargetIndex 2 gives A1, then D2, then B3 C4 E5, with D skipped here.
            while (index < otherNodes.Count)
            {
                bool isNotUpdatedNode = !Parameters.UpdatedNodeIds.Contains(otherNodes[index].NodeId);
                if (isNotUpdatedNode)
                {
                    counter++;

                    if (otherNodes[index].Properties.GetIntegerPropertyValue(propertyKey) != counter)
                        otherNodes[index].Properties.SetIntegerProperty(propertyKey, counter);
                }

                index++;
            }

            return true;
        }

        [DataContract]
        public class UpdateNodeIndexesEventParameters
        {
            [DataMember]
            public virtual Guid ParentNodeId { get; set; }

            [DataMember]
            public virtual Guid[] UpdatedNodeIds { get; set; }

            [DataMember]
            public virtual int TargetIndex { get; set; }

            [DataMember]
            public virtual string IntegerPropertyKey { get; set; }
        }
    }

}
