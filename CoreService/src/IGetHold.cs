using Capture.Core.Data.Api.WorkItems;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Get Hold.
    /// </summary>
    [Serializable]
    [KnownType(typeof(GetHoldCommandRequest))]
    public class GetHoldCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The unique identifier for the hold to get.
        /// </summary>
        public Guid? HoldId;
        /// <summary>
        /// The unique name used to get the hold.
        /// </summary>
        public string Name;
        /// <summary>
        /// The display name used to get the hold.
        /// </summary>
        public string DisplayName;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with the three criteria.
        /// </summary>
        private CommandName _command = CommandName.GetHold;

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
        /// Constructor for Get Hold command request.
        /// </summary>
        /// <param name="holdId">The unique identifier for the hold to get.</param>
        /// <param name="name">The unique name used to get the hold.</param>
        /// <param name="displayName">The display name used to get the hold.</param>
        public GetHoldCommandRequest(Guid? holdId, string name, string displayName)
        {
            // All three criteria are optional and are stored as passed. Nothing here requires at
            // least one of them or checks that they agree with each other.
            HoldId = holdId;
            Name = name;
            DisplayName = displayName;
        }
    }
}
