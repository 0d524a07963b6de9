/*
 * Defines the common contract of queued work items together with the ItemStatus enum. An item
 * carries its database handle, type, activity and process, status, role, due date, and worker and
 * user lock state, plus hold and manual queue data. Its methods enter an activity process, save,
 * commit, update the manual queue entry, lock and unlock, record an error and release the item,
 * with Lock and Unlock returning Boolean.
 */
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using System;

namespace Capture.Core.Data.Contracts.WorkItems
{
    public interface IWorkItem
    {
        #region Properties

        ICoreDB CoreDb { get; set; }

        WorkItemType WorkItemType { get; set; }

        IActivity Activity { get; set; }

        Boolean ActivityActive { get; set; }

        ItemStatus Status { get; set; }

        IRole Role { get; set; }

        Guid RoleID { get; set; }

        DateTime DueDate { get; set; }

        string LockedUserToken { get; set; }

        Nullable<Guid> LockedWorkerChildId { get; set; }

        int? WorkerId { get; set; }

        int Index { get; set; }

        bool Suspended { get; set; }

        Guid GUID { get; set; }

        Boolean ReadOnly { get; set; }

        /// <summary>
        /// Get-only, unlike most members here, so this interface gives callers no way to assign it.
        /// </summary>
        bool IsMaster { get; }

        Nullable<DateTime> WorkerLockTimeStamp { get; set; }

        Nullable<DateTime> UserLockTimeStamp { get; set; }

        Nullable<DateTime> ScheduledDeletion { get; set; }

        IActivityDefinition ActivityDefinition { get; set; }

        Guid BatchID { get; set; }

        IManualQueueFieldCollection ManualQueueFields { get; set; }

        Int32 Version { get; set; }

        Nullable<System.Guid> HoldId { get; set; }
        Nullable<HoldStatus> HoldStatus { get; set; }
        Nullable<System.DateTime> ScheduledHoldVerification { get; set; }

        IActivityProcess ActivityProcess { get; set; }

        bool UseLegacy { get; set; }

        #endregion

        #region Methods

        void EnterActivityProcess(ICluster cluster, IActivityProcess activityProcess);

        void Save();

        /// <summary>
        /// deleteManualQueue defaults to true; defaults are compiled into call sites, so changing
        /// it needs callers rebuilt.
        /// </summary>
        void Commit(Boolean deleteManualQueue = true);

        void UpdateManualQueueItem();

        /// <summary>
        /// Both parameters are optional, so Lock() with no arguments passes false and an empty user
        /// token.
        /// </summary>
        Boolean Lock(Boolean lockWorker = false, String userToken = "");

        /// <summary>
        /// The two flags are independent, so Unlock() with no arguments passes false for both.
        /// </summary>
        Boolean Unlock(Boolean unlockWorker = false, Boolean unlockUser = false);

        void Error(Exception exc);

        void Release();

        #endregion
    }

    /// <summary>
    /// The byte values are not in declaration order: Unassigned (4), Created to Normal (6–9) and
    /// Released and Pending (13, 14) fill gaps between the others, so numeric comparisons do not
    /// follow the listing.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute]
    public enum ItemStatus : byte
    {
        [global::System.Runtime.Serialization.EnumMember]
        New = 0,
        [global::System.Runtime.Serialization.EnumMember]
        Active = 1,
        [global::System.Runtime.Serialization.EnumMember]
        Paused = 2,
        [global::System.Runtime.Serialization.EnumMember]
        Stopped = 3,
        [global::System.Runtime.Serialization.EnumMember]
        Complete = 5,
        [global::System.Runtime.Serialization.EnumMember]
        Manual = 10,
        [global::System.Runtime.Serialization.EnumMember]
        Hold = 11,
        [global::System.Runtime.Serialization.EnumMember]
        Breakout = 12,
        [global::System.Runtime.Serialization.EnumMember]
        Archive = 99,
        [global::System.Runtime.Serialization.EnumMember]
        Error = 100,
        /// <summary>
        /// 255 is the largest byte value, so no status can sit above Deleted.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember]
        Deleted = 255,
        [global::System.Runtime.Serialization.EnumMember]
        Unassigned = 4,
        [global::System.Runtime.Serialization.EnumMember]
        Created = 6,
        [global::System.Runtime.Serialization.EnumMember]
        Initiated = 7,
        [global::System.Runtime.Serialization.EnumMember]
        NotStarted = 8,
        [global::System.Runtime.Serialization.EnumMember]
        Normal = 9,
        [global::System.Runtime.Serialization.EnumMember]
        Released = 13,
        [global::System.Runtime.Serialization.EnumMember]
        Pending = 14,
        /// <summary>
        /// This alias of Complete (5) has no EnumMember, so it serializes as Complete and compares
        /// equal to it.
        /// </summary>
        Completed = Complete
    }
}
