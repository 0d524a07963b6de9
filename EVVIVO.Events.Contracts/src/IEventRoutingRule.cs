/*
 * Rule that decides whether an EventRecord can go to the rule's EventCollection.
 */
using EVVIVO.Events.Contracts.Domain.Enum;
using EVVIVO.Events.Contracts.Standard.Objects;

namespace EVVIVO.Events.Contracts
{
    public interface IEventRoutingRule
    {
        EventCollection EventCollection { get; }
        bool CanRoute(EventRecord eventRecord);
    }
}
