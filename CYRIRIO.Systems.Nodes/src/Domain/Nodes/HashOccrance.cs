/*
 * Base data contract that carries a single hash string for the types derived from it.
 */
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Nodes
{
    [DataContract]
    public class HashOccrance
    {
        [DataMember]
        public string Hash { get; set; }
    }
}
