/*
 * Generic name-and-value pair that each typed property class closes over. Both members are virtual
 * data members.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Properties
{
    [Serializable()]
    [DebuggerDisplay("Name = {Name}, Value = {Value}")]
    [DataContract]
    public class Property<T>
    {
        [DataMember]
        public virtual string Name { get; set; }

        [DataMember]
        public virtual T Value { get; set; }
    }
}
