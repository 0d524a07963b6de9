/*
 * Maps an EventCollection to its storage collection name, with a fixed name for each of four
 * values and "Events" for the rest.
 */
using EVVIVO.Events.Contracts.Domain.Enum;

namespace EVVIVO.Events.Contracts.Utility
{
    public static class EventUtilities
    {
        public static string GetEventCollectionName(EventCollection eventCollection)
        {
            switch(eventCollection)
            {
                case EventCollection.WorkItem:
                    return "Events_WorkItem";
                case EventCollection.KWorkItem:
                    return "worker_workevents";
                case EventCollection.LongTerm:
                    return "Events_LongTerm";
                case EventCollection.ShortTerm:
                    return "Events_ShortTerm";
                // Catches Events, Processing, METRIC_EVENTS, MANAGEMENT_EVENTS, BATCH_EVENTS and
                // any undefined integer cast to the enum.
                default:
                    return "Events";
            }
        }
    }
}
