/*
 * Accepts an event record for its collection (metric events by default) when the first scope is
 * "management", "workitem" appears anywhere and "logging" does not.
 */
using EVVIVO.Events.Contracts;
using EVVIVO.Events.Contracts.Domain.Enum;
using EVVIVO.Events.Contracts.Standard.Objects;
using System.Collections.Generic;

namespace CoreService
{
    public class CoreServiceMetricRoutingRule : IEventRoutingRule
    {
        public EventCollection EventCollection { get; }

        public CoreServiceMetricRoutingRule(EventCollection targetCollection = EventCollection.METRIC_EVENTS)
        {
            this.EventCollection = targetCollection;
        }

        public bool CanRoute(EventRecord eventRecord)
        {
            List<string> scopes = eventRecord.Scopes;
            if (scopes.Count == 0)
            {
                return false;
            }

            // For example, ["management","workitem","update"] passes, while
            // ["workitem","management"] fails because only the first position is checked for
            // "management".
            return scopes[0].Equals("management") &&
                   scopes.Contains("workitem") &&
                   !scopes.Contains("logging");
        }
    }
}
