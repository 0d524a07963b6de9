using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// Represents the command request for Remove Manual Queue
    /// </summary>
    [Serializable]
    [KnownType(typeof(RemoveManualQueueCommandRequest))]
    public class RemoveManualQueueCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The id of the item
        /// </summary>
        public Guid ItemId;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with ItemId.
        /// </summary>
        private CommandName _command = CommandName.RemoveManualQueue;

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
        /// Constructor for Remove Manual Queue command request.
        /// </summary>
        /// <param name="itemId">The id of the item to remove.</param>
        public RemoveManualQueueCommandRequest(Guid itemId)
        {
            // ItemId is a non-nullable Guid, so exactly one item is always named.
            ItemId = itemId;
        }


    }
}
