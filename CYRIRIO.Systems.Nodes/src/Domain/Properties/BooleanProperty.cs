/*
 * Named bool value, a closed Property<bool> used for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Properties
{
    [KnownType(typeof(BooleanProperty))]
    [Serializable()]
    public class BooleanProperty : Property<bool> { }
}
