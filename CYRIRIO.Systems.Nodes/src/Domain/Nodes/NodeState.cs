/*
 * Serializable snapshot of a node tree, stored with a time, the last event index recorded with it
 * and the inherited hash.
 */
using System;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Nodes
{
    [DataContract]
    public class NodeState
        : HashOccrance
    {
        [DataMember]
        public Node Node { get; set; }

        [DataMember]
        public DateTime Occurred { get; set; }

        [DataMember]
        public long LastEventIndex { get; set; }
    }
}
