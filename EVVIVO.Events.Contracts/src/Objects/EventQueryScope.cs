/*
 * Tells a query whether its field is an event column or a string property.
 */
namespace EVVIVO.Events.Contracts.Objects
{
    public enum EventQueryScope
    {
        EventColumn,
        StringProperty,
    }
}
