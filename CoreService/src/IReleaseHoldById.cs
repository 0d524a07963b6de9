using Capture.Core.Data.Api.WorkItems;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Release hold by id.
    /// </summary>
    [Serializable]
    [KnownType(typeof(ReleaseHoldByIdCommandRequest))]
    public class ReleaseHoldByIdCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The unique identifier of the batch to be released.
        /// </summary>
        public Guid? BatchId;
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
        /// serialized with the release details.
        /// </summary>
        private CommandName _command = CommandName.ReleaseHoldById;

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
        /// Constructor for the Release hold by id command request.
        /// </summary>
        /// <param name="batchId">The unique identifier of the batch to be released.</param>
        /// <param name="error">Bool to declare the release if an error.</param>
        /// <param name="errorMessage">Error message for logging. Must be set if error is true.</param>
        public ReleaseHoldByIdCommandRequest(Guid? batchId, bool error, string errorMessage)
        {
            // A null BatchId is stored as given.
            BatchId = batchId;
            // Nothing here enforces the rule that ErrorMessage is set whenever Error is true. Both
            // values are stored exactly as passed.
            Error = error;
            ErrorMessage = errorMessage;
        }
    }
}
