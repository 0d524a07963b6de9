/*
 * Defines a flat, behavior-free view of a queued work item: a subset of WorkQueue's fields plus
 * activity and process names, marked [Serializable] instead of using a data contract.
 */
using System;
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.WorkItems;

namespace Capture.Core.DataLayer
{
    [Serializable]
    public class WorkQueueMonitor : IWorkQueueMonitor
    {
        public string BatchName { get; set; }
        public Guid ItemId { get; set; }
        public ItemStatus Status { get; set; }
        public string UserToken { get; set; }
        public DateTime? WorkerLockTimeStamp { get; set; }
        public int? WorkerId { get; set; }
        public string ActivityName { get; set; }
        public string ActivityProcessName { get; set; }
        public Guid? HoldId { get; set; }
    }
}
