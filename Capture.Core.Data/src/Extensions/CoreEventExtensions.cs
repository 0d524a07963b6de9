/*
 * Extension methods on an event router that record a batch's archive update as a processing event
 * and delete all processing events tagged with a batch id.
 */
using System;
using System.Collections.Generic;
using EVVIVO.Events.Contracts;
using EVVIVO.Events.Contracts.Domain.Enum;
using Capture.Core.Utility;

namespace Capture.Core.Data.Extensions
{
    public static class CoreEventExtensions
    {
        public static void WriteBatchArchivedEvent(this IEventRouter eventRouter, Guid workItemId, string workItemStatus, Guid activityProcessId, string activityProcessName,
                int activityProcessVersion, string activityDefinitionName)
        {
            // The "batchId" key written here is the same property name DeleteBatchEvents matches
            // on. Renaming it on one side would leave archive events that deletion cannot find.
            Dictionary<string, string> properties = new Dictionary<string, string>()
            {
                { "activityProcessID", activityProcessId.ToString() },
                { "activityProcessName", activityProcessName },
                { "activityProcessVersion", activityProcessVersion.ToString() },
                { "activityDefinitionName", activityDefinitionName },
                { "batchId", workItemId.ToString() },
                { "batchStatus", workItemStatus }
            };

            // The four string literals are passed through to the router unchanged, after the
            // property map.
            eventRouter.WriteEvent(properties, "processing", "workitem", "update", "Archive");
        }

        public static void DeleteBatchEvents(this IEventRouter eventRouter, Guid batchId)
        {
            // An empty Guid is rejected before the router is called, so no deletion by an empty id
            // is ever attempted; the caller gets ArgumentNullException instead.
            if (batchId != Guid.Empty)
            {
                eventRouter.DeleteEventsWithProperty(EventCollection.Processing, "batchId", batchId.ToString());
            }
            else
            {
                throw new ArgumentNullException("Provided batchId to use to delete workitem events was null or default (all zeros).");
            }
        }
    }
}
