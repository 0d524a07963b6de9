using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Get worker.
    /// </summary>
    [Serializable]
    [KnownType(typeof(GetWorkerCommandRequest))]
    public class GetWorkerCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The unique identifier of the worker to get.
        /// </summary>
        public int? Id;
        /// <summary>
        /// The machine the worker is on.
        /// </summary>
        public string MachineName;
        /// <summary>
        /// The service that represents the worker.
        /// </summary>
        public string ServiceName;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with the lookup values.
        /// </summary>
        private CommandName _command = CommandName.GetWorker;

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
        /// Constructor for Get worker command request.
        /// </summary>
        /// <param name="id">The unique identifier of the worker to get.</param>
        /// <param name="machineName">The machine the worker is on.</param>
        /// <param name="serviceName">The service that represents the worker.</param>
        public GetWorkerCommandRequest(int? id, string machineName, string serviceName)
        {
            // Id is nullable and the names are free strings. Nothing here requires either form of
            // lookup or checks that they agree.
            Id = id;
            MachineName = machineName;
            ServiceName = serviceName;
        }


    }
}
