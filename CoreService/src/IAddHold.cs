using Capture.Core.Data.Api.WorkItems;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Add Hold.
    /// </summary>
    [Serializable]
    [KnownType(typeof(AddHoldCommandRequest))]
    public class AddHoldCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The specified unique identifier of the Hold.
        /// </summary>
        public Guid? SpecifiedGuid;
        /// <summary>
        /// The unique name of the Hold.
        /// </summary>
        public string Name;
        /// <summary>
        /// The display name of the Hold.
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
        /// The interval time to verify the Hold should be removed.
        /// </summary>
        public TimeSpan? HoldVerifyInterval;
        /// <summary>
        /// A field initializer runs before the constructor body, so every instance starts tagged as
        /// AddHold. Because the type is [Serializable], this private field is serialized too, and a
        /// deserialized copy takes its tag from the data rather than from this initializer.
        /// </summary>
        private CommandName _command = CommandName.AddHold;

        /// <summary>
        /// Command is an explicit interface implementation, so it can only be reached through an
        /// ICommandRequest reference and not on the class itself.
        /// </summary>
        CommandName ICommandRequest.Command
        {
            get
            {
                return _command;
            }
            set
            {
                // Setting this changes which command the request reports. The hold fields are left
                // untouched.
                _command = value;
            }
        }

        /// <summary>
        /// Constructor for Add Hold command request.
        /// </summary>
        /// <param name="specifiedGuid">Optional - A specific desired unique identifier for the hold.  If not provided, a new unique identifier will be generated.</param>
        /// <param name="name">A unique name for the the hold.</param>
        /// <param name="displayName">A display name for the hold.</param>
        /// <param name="verifyHoldScript">A script or command used to verify the hold</param>
        /// <param name="postHoldScript">A script or command used once the hold is removed</param>
        /// <param name="holdVerifyInterval">The timespan used between verifications of the hold</param>
        public AddHoldCommandRequest(Guid? specifiedGuid, string name, string displayName, string verifyHoldScript, string postHoldScript, TimeSpan? holdVerifyInterval)
        {
            // The constructor makes no checks, so a null name, null scripts and a null interval
            // are stored exactly as passed.
            SpecifiedGuid = specifiedGuid;
            Name = name;
            DisplayName = displayName;
            VerifyHoldScript = verifyHoldScript;
            PostHoldScript = postHoldScript;
            HoldVerifyInterval = holdVerifyInterval;
        }
    }
}
