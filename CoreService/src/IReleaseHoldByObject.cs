using Capture.Core.Data.Api.WorkItems;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Release hold by object.
    /// </summary>
    [Serializable]
    [KnownType(typeof(ReleaseHoldByObjectCommandRequest))]
    public class ReleaseHoldByObjectCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The batch to release.
        /// </summary>
        public Capture.Core.Data.Api.WorkItems.Batch Batch;
        /// <summary>
        /// bool to signal whether the the release is an error.
        /// </summary>
        public bool Error;
        /// <summary>
        /// the error message for logging.
        /// </summary>
        public string ErrorMessage;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with the batch and error details.
        /// </summary>
        private CommandName _command = CommandName.ReleaseHoldByObject;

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
        /// Constructor for the Release hold by object command request.
        /// </summary>
        /// <param name="batch">The batch to release.</param>
        /// <param name="error">Bool to declare the release if an error.</param>
        /// <param name="errorMessage">Error message for logging. Must be set if error is true.</param>
        public ReleaseHoldByObjectCommandRequest(Capture.Core.Data.Api.WorkItems.Batch batch,bool error, string errorMessage)
        {
            // The Batch object is stored as passed, and a null batch is not rejected here.
            this.Batch = batch;
            // Nothing here enforces the rule that ErrorMessage is set whenever Error is true. Both
            // values are stored exactly as passed.
            Error = error;
            ErrorMessage = errorMessage;
        }
    }
}
