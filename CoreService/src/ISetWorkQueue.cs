using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Set Work Queue.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SetWorkQueueCommandRequest))]
    public class SetWorkQueueCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The unique identifier of the user to be set.
        /// </summary>
        public int? UserIdSet;
        /// <summary>
        /// The unique identifier of the worker to be set.
        /// </summary>
        public int? WorkerIdSet;
        /// <summary>
        /// The unique identifier of the cache database to be set.
        /// </summary>
        public int? CacheDatabaseIdSet;
        /// <summary>
        /// The unique identifier of the step to be set.
        /// </summary>
        public Guid? StepIdSet;
        /// <summary>
        /// The unique identifier of the role to be set.
        /// </summary>
        public Guid? RoleIdSet;
        /// <summary>
        /// The date of the date range to be set.
        /// </summary>
        public DateTime? DueDateSet;
        /// <summary>
        /// The status of the item to be set.
        /// </summary>
        public ItemStatus? StatusSet;
        /// <summary>
        /// The type of the work item to be set.
        /// </summary>
        public WorkItemType? WorkItemTypeSet;
        /// <summary>
        /// The unique identifier of the cache path to be set.
        /// </summary>
        public int? CachePathIdSet;
        /// <summary>
        /// The unique identifier of the item to be set.
        /// </summary>
        public Guid? ItemIdSet;
        /// <summary>
        /// Whether the step is to be set to active.
        /// </summary>
        public bool? StepActiveSet;
        /// <summary>
        /// Whether the work item is to be set to suspended.
        /// </summary>
        public bool? SuspendedSet;
        /// <summary>
        /// The unique identifier of the user to search.
        /// </summary>
        public int? UserIdWhere;
        /// <summary>
        /// The unique identifier of the worker to search.
        /// </summary>
        public int? WorkerIdWhere;
        /// <summary>
        /// The unique identifier of the cache database to search.
        /// </summary>
        public int? CacheDatabaseIdWhere;
        /// <summary>
        /// The unique identifier of the step to search.
        /// </summary>
        public Guid? StepIdWhere;
        /// <summary>
        /// The unique identifier of the role to search.
        /// </summary>
        public Guid? RoleIdWhere;
        /// <summary>
        /// The start of the date range to search.
        /// </summary>
        public DateTime? DueDateFromWhere;
        /// <summary>
        /// The end of the date range to search.
        /// </summary>
        public DateTime? DueDateToWhere;
        /// <summary>
        /// The status of the item to search.
        /// </summary>
        public ItemStatus? StatusWhere;
        /// <summary>
        /// The type of the work item to search.
        /// </summary>
        public WorkItemType? WorkItemTypeWhere;
        /// <summary>
        /// The unique identifier of the cache path to search.
        /// </summary>
        public int? CachePathIdWhere;
        /// <summary>
        /// The unique identifier of the item to search.
        /// </summary>
        public Guid? ItemIdWhere;
        /// <summary>
        /// Whether the step is active.
        /// </summary>
        public bool? StepActiveWhere;
        /// <summary>
        /// Whether the work item is suspended.
        /// </summary>
        public bool? SuspendedWhere;
        /// <summary>
        /// The end of the timeframe for the WorkItem to be worker locked.
        /// </summary>
        public DateTime? WorkerWorkerLockTimeStamp;
        /// <summary>
        /// The end of the timeframe for the WorkItem to be user locked.
        /// </summary>
        public DateTime? UserLockTimeStamp;
        /// <summary>
        /// The date by which the client would like to have the document deleted
        /// </summary>
        public DateTime? ScheduledDeletion;
        /// <summary>
        /// The Id of the hold.
        /// </summary>
        public Guid? HoldId;
        /// <summary>
        /// The Status of the Hold.
        /// </summary>
        public HoldStatus? HoldStatus;
        /// <summary>
        /// The date by which to perform a hold verification.
        /// </summary>
        public DateTime? ScheduledHoldVerification;
        /// <summary>
        /// The name of the batch.
        /// </summary>
        public string BatchNameSet;
        /// <summary>
        /// The tag comes from the initializer. Because the type is [Serializable], it is serialized
        /// with all thirty-two values below.
        /// </summary>
        private CommandName _command = CommandName.SetWorkQueue;



        /// <summary>
        /// Command is an explicit interface implementation, so it is only visible through an
        /// ICommandRequest reference.
        /// </summary>
        CommandName ICommandRequest.Command
        {
            get
            {
                return _command;
            }
            set
            {
                // Setting this changes which command the request reports, while the Set and Where
                // values keep theirs.
                _command = value;
            }
        }

        /// <summary>
        /// Constructor for Set Work Queue command request.
        /// </summary>
        /// <param name="userIdSet">The unique identifier of the user to be set.</param>
        /// <param name="workerIdSet">The unique identifier of the worker to be set.</param>
        /// <param name="cacheDatabaseIdSet">The unique identifier of the cache database to be set.</param>
        /// <param name="stepIdSet">The unique identifier of the step to be set.</param>
        /// <param name="roleIdSet">The unique identifier of the role to be set.</param>
        /// <param name="dueDateSet">The date of the date range to be set.</param>
        /// <param name="statusSet">The status of the item to be set.</param>
        /// <param name="workItemTypeSet">The type of the work item to be set.</param>
        /// <param name="cachePathIdSet">The unique identifier of the cache path to be set.</param>
        /// <param name="itemIdSet">The unique identifier of the item to be set.</param>
        /// <param name="stepActiveSet">Whether the step is to be set to active.</param>
        /// <param name="suspendedSet">Whether the work item is to be set to suspended.</param>
        /// <param name="userIdWhere">The unique identifier of the user to search.</param>
        /// <param name="workerIdWhere">The unique identifier of the worker to search.</param>
        /// <param name="cacheDatabaseIdWhere">The unique identifier of the cache database to search.</param>
        /// <param name="stepIdWhere">The unique identifier of the step to search.</param>
        /// <param name="roleIdWhere">The unique identifier of the role to search.</param>
        /// <param name="dueDateFromWhere">The start of the date range to search.</param>
        /// <param name="dueDateToWhere">The end of the date range to search.</param>
        /// <param name="statusWhere">The status of the item to search.</param>
        /// <param name="workItemTypeWhere">The type of the work item to search.</param>
        /// <param name="cachePathIdWhere">The unique identifier of the cache path to search.</param>
        /// <param name="itemIdWhere">The unique identifier of the item to search.</param>
        /// <param name="stepActiveWhere">Whether the step is active.</param>
        /// <param name="suspendedWhere">Whether the work item is suspended.</param>
        /// <param name="workerWorkerLockTimeStamp">The end of the timeframe for the WorkItem to be worker locked.</param>
        /// <param name="userLockTimeStamp">The end of the timeframe for the WorkItem to be user locked.</param>
        /// <param name="scheduledDeletion">The date by which the client would like to have the document deleted.</param>
        /// <param name="holdId">The Id of the hold.</param>
        /// <param name="holdStatus">The Status of the Hold.</param>
        /// <param name="batchNameSet">The name of the batch.</param>
        /// <param name="scheduledHoldVerification">The date by which to perform a hold verification.</param>
        public SetWorkQueueCommandRequest(int? userIdSet, int? workerIdSet, int? cacheDatabaseIdSet, Guid? stepIdSet, Guid? roleIdSet, DateTime? dueDateSet, Capture.Core.Data.Contracts.WorkItems.ItemStatus? statusSet, Capture.Core.Data.Contracts.Configuration.WorkItemType? workItemTypeSet, int? cachePathIdSet, Guid? itemIdSet, bool? stepActiveSet, bool? suspendedSet, int? userIdWhere, int? workerIdWhere, int? cacheDatabaseIdWhere, Guid? stepIdWhere, Guid? roleIdWhere, DateTime? dueDateFromWhere, DateTime? dueDateToWhere, Capture.Core.Data.Contracts.WorkItems.ItemStatus? statusWhere, Capture.Core.Data.Contracts.Configuration.WorkItemType? workItemTypeWhere, int? cachePathIdWhere, Guid? itemIdWhere, bool? stepActiveWhere, bool? suspendedWhere, DateTime? workerWorkerLockTimeStamp, DateTime? userLockTimeStamp, DateTime? scheduledDeletion, Guid? holdId, HoldStatus? holdStatus, DateTime? scheduledHoldVerification, string batchNameSet)
        {
            // Fields ending in Set hold new values and fields ending in Where hold search
            // criteria, according to their own comments. Each field is filled only from its
            // matching parameter, with no defaults and no checks.
            UserIdSet = userIdSet;
            WorkerIdSet = workerIdSet;
            CacheDatabaseIdSet = cacheDatabaseIdSet;
            StepIdSet = stepIdSet;
            RoleIdSet = roleIdSet;
            // The new due date is a single DueDateSet, while the due date criterion is the range
            // DueDateFromWhere to DueDateToWhere. Nothing checks that the new date falls inside
            // that range.
            DueDateSet = dueDateSet;
            // StatusSet and HoldStatus are separate values, and setting one here does not change
            // the other.
            StatusSet = statusSet;
            WorkItemTypeSet = workItemTypeSet;
            CachePathIdSet = cachePathIdSet;
            // ItemIdSet and ItemIdWhere are separate, so both may be given and nothing here
            // compares them.
            ItemIdSet = itemIdSet;
            StepActiveSet = stepActiveSet;
            SuspendedSet = suspendedSet;
            // Nothing here requires at least one Where value. An instance with every criterion
            // null is accepted exactly as it is.
            UserIdWhere = userIdWhere;
            WorkerIdWhere = workerIdWhere;
            CacheDatabaseIdWhere = cacheDatabaseIdWhere;
            StepIdWhere = stepIdWhere;
            RoleIdWhere = roleIdWhere;
            // DueDateFromWhere is not checked to fall on or before DueDateToWhere, and no date is
            // converted between local time and UTC.
            DueDateFromWhere = dueDateFromWhere;
            DueDateToWhere = dueDateToWhere;
            StatusWhere = statusWhere;
            WorkItemTypeWhere = workItemTypeWhere;
            CachePathIdWhere = cachePathIdWhere;
            ItemIdWhere = itemIdWhere;
            StepActiveWhere = stepActiveWhere;
            SuspendedWhere = suspendedWhere;
            // The six values from here through ScheduledHoldVerification carry neither a Set nor a
            // Where suffix. Their names do not mark them as new values or as criteria.
            WorkerWorkerLockTimeStamp = workerWorkerLockTimeStamp;
            UserLockTimeStamp = userLockTimeStamp;
            ScheduledDeletion = scheduledDeletion;
            // HoldId and HoldStatus are stored independently, and nothing checks that they
            // describe the same hold.
            HoldId = holdId;
            HoldStatus = holdStatus;
            // In the parameter list, scheduledHoldVerification comes before batchNameSet, unlike
            // the field order. One is DateTime? and the other string, so a positional null
            // compiles in either slot, which is why these arguments should be named.
            ScheduledHoldVerification = scheduledHoldVerification;
            BatchNameSet = batchNameSet;
        }
    }
}
