using Capture.Core.Data.Api.WorkItems;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Remove hold by object.
    /// </summary>
    [Serializable]
    [KnownType(typeof(RemoveHoldByObjectCommandRequest))]
    public class RemoveHoldByObjectCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The hold entity to be removed.
        /// </summary>
        public Hold Hold;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with the Hold.
        /// </summary>
        private CommandName _command = CommandName.RemoveHoldByObject;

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
        /// Constructor for the Remove hold by object command request.
        /// </summary>
        /// <param name="hold">The hold entity to be removed.</param>
        public RemoveHoldByObjectCommandRequest(Hold hold)
        {
            // The whole Hold object travels in the request rather than just its id. A null is
            // stored as given.
            Hold = hold;
        }
    }
}
