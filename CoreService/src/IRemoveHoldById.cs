using Capture.Core.Data.Api.WorkItems;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Remove hold by id.
    /// </summary>
    [Serializable]
    [KnownType(typeof(RemoveHoldByIdCommandRequest))]
    public class RemoveHoldByIdCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The unique identifier of the hold to be removed.
        /// </summary>
        public Guid? HoldId;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with HoldId.
        /// </summary>
        private CommandName _command = CommandName.RemoveHoldById;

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
        /// Constructor for the Remove hold by id command request.
        /// </summary>
        /// <param name="holdId">The unique identifier of the hold to be removed.</param>
        public RemoveHoldByIdCommandRequest(Guid? holdId)
        {
            // HoldId is nullable, and a null is stored as given.
            HoldId = holdId;
        }
    }
}
