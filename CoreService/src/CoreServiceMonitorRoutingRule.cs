/*
 * Accepts an event record for the management collection using the same first-scope and "workitem"
 * tests as the metric rule, but rejects any scope list containing "update".
 */
using EVVIVO.Events.Contracts;
using EVVIVO.Events.Contracts.Domain.Enum;
using EVVIVO.Events.Contracts.Standard.Objects;
using System.Collections.Generic;

namespace CoreService
{
    public class CoreServiceMonitorRoutingRule : IEventRoutingRule
    {
        public EventCollection EventCollection { get; }

        public CoreServiceMonitorRoutingRule()
        {
            this.EventCollection = EventCollection.MANAGEMENT_EVENTS;
        }

        public bool CanRoute(EventRecord eventRecord)
        {
            List<string> scopes = eventRecord.Scopes;
            if (scopes.Count == 0)
            {
                return false;
            }

            // So ["management","workitem","logging"] passes here, while
            // ["management","workitem","update"] does not.
            return scopes[0].Equals("management") &&
                   scopes.Contains("workitem") &&
                   !scopes.Contains("update");
        }
    }
}
