/*
 * Describes one queue entry as a flat set of settable values: the item's id, batch name and type,
 * its activity and status, role and due date, worker and user lock data, and hold state.
 */
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;
using System;

namespace Capture.Core.DataLayer
{
    public interface IWorkQueue
    {
        string BatchName { get; set; }
        Guid ItemId { get; set; }
        WorkItemType ItemType { get; set; }
        Guid? ActivityId { get; set; }
        bool ActivityActive { get; set; }
        ItemStatus Status { get; set; }
        Guid? RoleId { get; set; }
        DateTime DueDate { get; set; }
        Int32? LockWorkerId { get; set; }
        Guid? LockWorkerChildId { get; set; }
        Boolean Suspended { get; set; }
        string UserToken { get; set; }
        DateTime? WorkerLockTimeStamp { get; set; }
        DateTime? UserLockTimeStamp { get; set; }
        DateTime? ScheduledDeletion { get; set; }
        /// <summary>
        /// HoldId, HoldStatus and ScheduledHoldVerification have the same names and types as the
        /// hold members of IWorkItem, and a null HoldStatus is distinct from HoldStatus.None (0).
        /// </summary>
        Nullable<System.Guid> HoldId { get; set; }
        Nullable<HoldStatus> HoldStatus { get; set; }
        Nullable<System.DateTime> ScheduledHoldVerification { get; set; }
    }
}
