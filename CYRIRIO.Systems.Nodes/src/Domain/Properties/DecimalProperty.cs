/*
 * Named decimal value, a closed Property<decimal> used for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Properties
{
    [KnownType(typeof(DecimalProperty))]
    [Serializable()]
    public class DecimalProperty : Property<decimal> { }
}
