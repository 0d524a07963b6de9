/*
 * Named Int32 value, a closed Property<int> used for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Properties
{
    [KnownType(typeof(IntegerProperty))]
    [Serializable()]
    public class IntegerProperty : Property<Int32> { }
}
