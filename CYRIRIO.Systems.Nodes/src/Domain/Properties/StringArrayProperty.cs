using System;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Properties
{
    /// <summary>
    /// Basic string array property.
    /// </summary>
    [Serializable, KnownType(typeof(StringArrayProperty))]
    public class StringArrayProperty
        : Property<string[]>
    {
    }
}
