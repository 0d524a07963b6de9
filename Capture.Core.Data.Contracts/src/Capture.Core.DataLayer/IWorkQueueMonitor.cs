/*
 * Describes a queue entry for monitoring, where the activity and activity process appear as name
 * strings instead of ids, next to status, user token and worker lock data.
 */
using System;
using Capture.Core.Data.Contracts.WorkItems;

namespace Capture.Core.DataLayer
{
    public interface IWorkQueueMonitor
    {
        String BatchName { get; set; }
        Guid ItemId { get; set; }
        String ActivityName { get; set; }
        String ActivityProcessName { get; set; }
        ItemStatus Status { get; set; }
        String UserToken { get; set; }
        DateTime? WorkerLockTimeStamp { get; set; }
        int? WorkerId { get; set; }
    }
}
