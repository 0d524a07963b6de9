/*
 * Tree node for data-contract serialization, with a GUID identity, a type string, child nodes and
 * typed properties. Children and Properties start empty rather than null, so a new node can be
 * walked at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using CYRIRIO.Systems.Nodes.Domain.Properties;

namespace CYRIRIO.Systems.Nodes.Domain
{
    [DataContract]
    [DebuggerDisplay("Type: {" + nameof(NodeType) + "}, Children: {" + nameof(Children) + ".Count}, ID: {" + nameof(NodeId) + "}")]
    public class Node
    {
        [DataMember]
        public Guid NodeId { get; set; }
        [DataMember]
        public string NodeType { get; set; }
        [DataMember]
        public List<Node> Children { get; set; } = new List<Node>();
        [DataMember]
        public PropertyList Properties { get; set; } = new PropertyList();
    }
}
