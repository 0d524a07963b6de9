using System;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;
using ItemStatus = Capture.Core.Data.Contracts.WorkItems.ItemStatus;

namespace Capture.Core.Data.WorkItems
{
    public class WorkItemsWrapper
    {
        /// <summary>
        /// Set the values of the specified WorkItem
        /// </summary>
        /// <param name="cluster"></param>
        /// <param name="batch">The batch to set. Must maintain the same ID as the batch it is replacing.</param>
        /// <param name="status">Sets the batch status to something other than the standard (Normal, Pending)</param>
        /// <param name="step">Sets the batch step to the specified step</param>
        /// <param name="dueDate"></param>
        /// <returns></returns>
        public static Api.WorkItems.Batch SetBatch(ICluster cluster, Api.WorkItems.Batch batch, ItemStatus? status = null, IActivity step = null, DateTime? dueDate = null)
        {
            // An explicit status always wins; otherwise a step gives Normal and no step gives
            // Pending, e.g. status and step both null yields Pending.
            var statusToUse = status ?? (step != null ? ItemStatus.Normal : ItemStatus.Pending);
            // A missing step is passed on as Guid.Empty rather than null.
            var stepId = step?.ID ?? Guid.Empty;

            // there is no need to check to see if there is an error in this method.  All validation of the batch object and the status are done in BatchLogic.Set
            return BatchLogic.Set((Cluster)cluster, batch, statusToUse, stepId, dueDate).Payload;
        }

    }
}
