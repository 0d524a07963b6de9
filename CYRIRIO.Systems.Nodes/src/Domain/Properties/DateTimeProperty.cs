/*
 * Named DateTime value, a closed Property<DateTime> used for serialization.
 */
using System;
using System.Runtime.Serialization;
namespace CYRIRIO.Systems.Nodes.Domain.Properties
{
    [KnownType(typeof(DateTimeProperty))]
    [Serializable()]
    public class DateTimeProperty : Property<DateTime> { }
}
