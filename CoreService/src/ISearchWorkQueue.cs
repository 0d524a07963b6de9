using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Search Work Queue.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SearchWorkQueueCommandRequest))]
    public class SearchWorkQueueCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The unique identifier of the user.
        /// </summary>
        public int? UserId;
        /// <summary>
        /// The unique identifier of the worker.
        /// </summary>
        public int? WorkerId;
        /// <summary>
        /// The unique identifier of the cache database.
        /// </summary>
        public int? CacheDatabaseId;
        /// <summary>
        /// The unique identifier of the cache path.
        /// </summary>
        public int? CachePathId;
        /// <summary>
        /// The unique identifier of the step.
        /// </summary>
        public Guid? StepId;
        /// <summary>
        /// The unique identifier of the role.
        /// </summary>
        public Guid? RoleId;
        /// <summary>
        /// The start of the date range to search.
        /// </summary>
        public DateTime? DueDateFrom;
        /// <summary>
        /// The end of the date range to search.
        /// </summary>
        public DateTime? DueDateTo;
        /// <summary>
        /// The status of the item to search.
        /// </summary>
        public Capture.Core.Data.Contracts.WorkItems.ItemStatus? Status;
        /// <summary>
        /// The type of the work item to search.
        /// </summary>
        public Capture.Core.Data.Contracts.Configuration.WorkItemType? WorkItemType;
        /// <summary>
        /// The unique identifier of the item to search.
        /// </summary>
        public Guid? ItemId;
        /// <summary>
        /// Whether the step is active.
        /// </summary>
        public bool? StepActive;
        /// <summary>
        /// Whether the work item is suspended.
        /// </summary>
        public bool? Suspended;
        /// <summary>
        /// The Id of the hold.
        /// </summary>
        public Guid? HoldId;
        /// <summary>
        /// The Status of the Hold.
        /// </summary>
        public Capture.Core.Data.Contracts.WorkItems.HoldStatus? HoldStatus;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with all fifteen filters.
        /// </summary>
        private CommandName _command = CommandName.SearchWorkQueue;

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
                // Setting this changes which command the request reports, while the filters keep
                // their values.
                _command = value;
            }
        }

        /// <summary>
        /// Constructor for Search Work Queue command request.
        /// </summary>
        /// <param name="userId">The unique identifier of the user.</param>
        /// <param name="workerId">The unique identifier of the worker.</param>
        /// <param name="cacheDatabaseId">The unique identifier of the cache database.</param>
        /// <param name="cachePathId">The unique identifier of the cache path.</param>
        /// <param name="stepId">The unique identifier of the step.</param>
        /// <param name="roleId">The unique identifier of the role.</param>
        /// <param name="dueDateFrom">The start of the date range to search.</param>
        /// <param name="dueDateTo">The end of the date range to search.</param>
        /// <param name="status">The status of the item to search.</param>
        /// <param name="workItemType">The type of the work item to search.</param>
        /// <param name="itemId">The unique identifier of the item to search.</param>
        /// <param name="stepActive">Whether the step is active.</param>
        /// <param name="suspended">Whether the work item is suspended.</param>
        /// <param name="holdId">The Id of the hold.</param>
        /// <param name="holdStatus">The Status of the Hold.</param>
        public SearchWorkQueueCommandRequest(int? userId, int? workerId, int? cacheDatabaseId, int? cachePathId, Guid? stepId, Guid? roleId, DateTime? dueDateFrom, DateTime? dueDateTo, Capture.Core.Data.Contracts.WorkItems.ItemStatus? status, Capture.Core.Data.Contracts.Configuration.WorkItemType? workItemType, Guid? itemId, bool? stepActive, bool? suspended, Guid? holdId, Capture.Core.Data.Contracts.WorkItems.HoldStatus? holdStatus)
        {
            // All fifteen filters are nullable, and a null is stored as given. The constructor
            // applies no defaults and does not require any filter to be set.
            UserId = userId;
            // The four int? ids come first and share a type, so a positional call with them out of
            // order still compiles. Naming the arguments avoids that.
            WorkerId = workerId;
            CacheDatabaseId = cacheDatabaseId;
            CachePathId = cachePathId;
            StepId = stepId;
            RoleId = roleId;
            // DueDateFrom is not checked to fall on or before DueDateTo, and neither date is
            // converted between local time and UTC.
            DueDateFrom = dueDateFrom;
            DueDateTo = dueDateTo;
            // Status and HoldStatus are separate enums, and setting one does not imply the other.
            Status = status;
            WorkItemType = workItemType;
            ItemId = itemId;
            // StepActive and Suspended are bool?, so null is a distinct value from false for both.
            StepActive = stepActive;
            Suspended = suspended;
            // HoldId and HoldStatus are stored independently, and nothing checks that they
            // describe the same hold.
            HoldId = holdId;
            HoldStatus = holdStatus;
        }

    }
}
