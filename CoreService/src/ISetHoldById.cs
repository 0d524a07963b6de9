using Capture.Core.Data.Api.WorkItems;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Set Hold By Id.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SetHoldByIdCommandRequest))]
    public class SetHoldByIdCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The unique identifier of the Hold to be set.
        /// </summary>
        public Guid? HoldId;
        /// <summary>
        /// The display name for the Hold.
        /// </summary>
        public string DisplayName;
        /// <summary>
        /// The script used to verify the Hold should be removed.
        /// </summary>
        public string VerifyHoldScript;
        /// <summary>
        /// The script used after the Hold is removed.
        /// </summary>
        public string PostHoldScript;
        /// <summary>
        /// The timer interval to check the Hold.
        /// </summary>
        public TimeSpan? HoldVerifyInterval;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with the hold values.
        /// </summary>
        private CommandName _command = CommandName.SetHoldById;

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
        /// Constructor for the Set Hold By Id command request.
        /// </summary>
        /// <param name="holdId">The unique Id of the Hold.</param>
        public SetHoldByIdCommandRequest(Guid? holdId, string displayName, string verifyHoldScript, string postHoldScript, TimeSpan? holdVerifyInterval)
        {
            // This request has no Name field, unlike AddHoldCommandRequest, so it carries no
            // unique name for the hold. A null HoldId is stored as given.
            HoldId = holdId;
            DisplayName = displayName;
            VerifyHoldScript = verifyHoldScript;
            PostHoldScript = postHoldScript;
            // A null here is the only way to express "no interval". The request cannot tell a
            // value that was left out from one that should be cleared.
            HoldVerifyInterval = holdVerifyInterval;
        }
    }
}
