using System;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Properties
{
    /// <summary>
    /// Basic string property.
    /// </summary>
    [Serializable, KnownType(typeof(StringProperty))]
    public class StringProperty
        : Property<string>
    {
    }
}
