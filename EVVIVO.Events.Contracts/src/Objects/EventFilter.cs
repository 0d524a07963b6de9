/*
 * One EventsQuery condition: where to look, which field, the value and the operator.
 */
namespace EVVIVO.Events.Contracts.Objects
{
    public class EventFilter
    {
        public EventQueryScope FilterScope { get; set; }
        public string FilterField { get; set; }
        public object FilterValue { get; set; }
        public QueryOperator Op { get; set; }
    }
}
