/*
 * Named Int64 value, a closed Property<long> used for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Properties
{
    [KnownType(typeof(LongProperty))]
    [Serializable()]

    public class LongProperty : Property<Int64> { }
}
