using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Set Work Item.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SetWorkItemCommandRequest))]
    public class SetWorkItemCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The work item to set.
        /// </summary>
        public Capture.Core.Data.WorkItems.WorkItem WorkItem;
        /// <summary>
        /// The status to set.
        /// </summary>
        public Capture.Core.Data.Contracts.WorkItems.ItemStatus? Status;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with the work item and status.
        /// </summary>
        private CommandName _command = CommandName.SetWorkItem;

        /// <summary>
        /// This can only be reached through ICommandRequest. Setting it changes the reported
        /// command.
        /// </summary>
        CommandName ICommandRequest.Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        }

        /// <summary>
        /// Constructor for Set Work Item command request.
        /// </summary>
        /// <param name="workItem">The work item to set.</param>
        /// <param name="status">The status to set.</param>
        public SetWorkItemCommandRequest(Capture.Core.Data.WorkItems.WorkItem workItem, Capture.Core.Data.Contracts.WorkItems.ItemStatus? status)
        {
            // WorkItem comes from Capture.Core.Data.WorkItems, not from the Api namespace used by
            // the hold and batch requests.
            WorkItem = workItem;
            // Status is nullable, and a null is stored as given.
            Status = status;
        }
    }
}
