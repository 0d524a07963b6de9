using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Delete Work Queue.
    /// </summary>
    [Serializable]
    [KnownType(typeof(DeleteWorkQueueCommandRequest))]
    public class DeleteWorkQueueCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The unique identifier of the item to delete.
        /// </summary>
        public Guid ItemId;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with ItemId.
        /// </summary>
        private CommandName _command = CommandName.DeleteWorkQueue;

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
        /// Constructor for Delete Work Queue command request.
        /// </summary>
        /// <param name="itemId">The unique identifier of the item to delete.</param>
        public DeleteWorkQueueCommandRequest(Guid itemId)
        {
            // ItemId is a non-nullable Guid, so the request always names exactly one item and
            // carries no other criteria.
            ItemId = itemId;
        }

    }
}
