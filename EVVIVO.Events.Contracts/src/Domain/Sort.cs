/*
 * Sort request for the synchronous ReadEvents: property name plus direction.
 */
using EVVIVO.Events.Contracts.Domain.Enum;

namespace EVVIVO.Events.Contracts.Domain
{
    public class Sort
    {
        public SortOrder Order { get; set; }
        public string PropertyName { get; set; }
    }
}
