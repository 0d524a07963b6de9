using System;

namespace EVVIVO.Events.Contracts.Domain.Enum
{
    public enum EventCollection
    {
        ShortTerm = 0,
        LongTerm = 1,
        WorkItem = 2,
        Events = 3,
        KWorkItem = 4
    }
}
