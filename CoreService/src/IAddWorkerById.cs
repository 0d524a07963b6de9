using Capture.Core.Data.Api.Configuration;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Add worker by id.
    /// </summary>
    [Serializable]
    [KnownType(typeof(AddWorkerByIdCommandRequest))]
    public class AddWorkerByIdCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The object of the role the worker will be doing.
        /// </summary>
        public Role Role;
        /// <summary>
        /// The number of workflow threads for the worker.
        /// </summary>
        public short WorkflowThreads;
        /// <summary>
        /// The polling interval of the worker.
        /// </summary>
        public int PollingInterval;
        /// <summary>
        /// The number of job threads for the worker.
        /// </summary>
        public short JobThreads;
        /// <summary>
        /// The hours the worker will run.
        /// </summary>
        public string HoursToRun;
        /// <summary>
        /// The machine the worker is on.
        /// </summary>
        public string MachineName;
        /// <summary>
        /// The service that represents the worker.
        /// </summary>
        public string ServiceName;
        /// <summary>
        /// The initializer tags each instance as AddWorkerById before the constructor runs. Because
        /// the type is [Serializable], the private tag is serialized along with the worker
        /// settings.
        /// </summary>
        private CommandName _command = CommandName.AddWorkerById;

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
        /// Constructor for Add worker by id command request.
        /// </summary>
        /// <param name="role">The object of the role the worker will be doing.</param>
        /// <param name="workflowThreads">The number of workflow threads for the worker.</param>
        /// <param name="pollingInterval">The polling interval of the worker.</param>
        /// <param name="jobThreads">The number of job threads for the worker.</param>
        /// <param name="hoursToRun">The hours the worker will run.</param>
        /// <param name="machineName">The machine the worker is on.</param>
        /// <param name="serviceName">The service that represents the worker.</param>
        public AddWorkerByIdCommandRequest(Role role, short workflowThreads, int pollingInterval, short jobThreads, string hoursToRun, string machineName, string serviceName)
        {
            // The constructor makes no checks, so a null Role and null names are stored as passed.
            Role = role;
            // WorkflowThreads and JobThreads are short, so they cannot hold counts above 32767.
            // Zero and negative counts are not rejected here.
            WorkflowThreads = workflowThreads;
            PollingInterval = pollingInterval;
            JobThreads = jobThreads;
            // HoursToRun is free text, and no schedule format is parsed here.
            HoursToRun = hoursToRun;
            // The worker is given by machine and service name here, where
            // AddWorkerByObjectCommandRequest takes a Worker object instead.
            MachineName = machineName;
            ServiceName = serviceName;
        }


    }
}
