/*
 * Named byte array value, a closed Property<byte[]> used for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Properties
{
    [KnownType(typeof(ByteArrayProperty))]
    [Serializable()]


    public class ByteArrayProperty : Property<Byte[]> { }
}
