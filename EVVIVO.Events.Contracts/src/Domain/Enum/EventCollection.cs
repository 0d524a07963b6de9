/*
 * Numbered event collections; EventUtilities gives WorkItem, KWorkItem, LongTerm and ShortTerm
 * their own storage names and sends all others to "Events".
 */
using System;

namespace EVVIVO.Events.Contracts.Domain.Enum
{
    public enum EventCollection
    {
        ShortTerm = 0,
        LongTerm = 1,
        WorkItem = 2,
        Events = 3,
        KWorkItem = 4,
        Processing = 5,
        METRIC_EVENTS = 6,
        MANAGEMENT_EVENTS = 7,
        BATCH_EVENTS = 8
    }
}
