using Capture.Core.Data.Api.WorkItems;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Set Hold By Object.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SetHoldByObjectCommandRequest))]
    public class SetHoldByObjectCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The hold entity to be set.
        /// </summary>
        public Hold Hold;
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
        private CommandName _command = CommandName.SetHoldByObject;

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
        /// Constructor for the Set Hold By Object command request.
        /// </summary>
        /// <param name="hold">The Hold entity.</param>
        public SetHoldByObjectCommandRequest(Hold hold, string displayName, string verifyHoldScript, string postHoldScript, TimeSpan? holdVerifyInterval)
        {
            // The Hold object and the four separate values are stored side by side. Nothing here
            // checks them against the values already on Hold.
            Hold = hold;
            DisplayName = displayName;
            VerifyHoldScript = verifyHoldScript;
            PostHoldScript = postHoldScript;
            // A null interval is the only way to express "no value". The request cannot tell a
            // value that was left out from one that should be cleared.
            HoldVerifyInterval = holdVerifyInterval;
        }
    }
}
