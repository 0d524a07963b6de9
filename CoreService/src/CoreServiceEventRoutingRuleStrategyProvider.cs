/*
 * Builds the fixed rule list: one monitor rule and two metric rules that share a predicate, one
 * targeting metric events and one targeting batch events.
 */
using System.Collections.Generic;
using EVVIVO.Events.Contracts;
using EVVIVO.Events.Contracts.Domain.Enum;

namespace CoreService
{
    public class CoreServiceEventRoutingRuleStrategyProvider
    {
        public static IEnumerable<IEventRoutingRule> GetRoutingRules()
        {
            return new List<IEventRoutingRule>
            {
                new CoreServiceMetricRoutingRule(),
                new CoreServiceMonitorRoutingRule(),
                new CoreServiceMetricRoutingRule(EventCollection.BATCH_EVENTS)
            };
        }
    }
}
