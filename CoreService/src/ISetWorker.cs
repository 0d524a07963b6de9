using Capture.Core.Data.Api.Configuration;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Set worker.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SetWorkerCommandRequest))]
    public class SetWorkerCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The worker to set.
        /// </summary>
        public Worker Worker;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with the worker.
        /// </summary>
        private CommandName _command = CommandName.SetWorker;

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
        /// Constructor for Set worker command request.
        /// </summary>
        /// <param name="worker">The worker to set.</param>
        public SetWorkerCommandRequest(Worker worker)
        {
            // The whole Worker object travels in the request, and a null is stored as given.
            Worker = worker;
        }


    }
}
