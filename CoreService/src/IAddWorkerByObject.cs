using Capture.Core.Data.Api.Configuration;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Add worker by object.
    /// </summary>
    [Serializable]
    [KnownType(typeof(AddWorkerByObjectCommandRequest))]
    public class AddWorkerByObjectCommandRequest : ICommandRequest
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
        /// The worker object to add.
        /// </summary>
        public Worker Worker;
        /// <summary>
        /// The initializer tags each instance as AddWorkerByObject before the constructor runs.
        /// Because the type is [Serializable], the private tag is serialized along with the worker
        /// settings.
        /// </summary>
        private CommandName _command = CommandName.AddWorkerByObject;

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
        /// Constructor for Add worker by object command request.
        /// </summary>
        /// <param name="role">The object of the role the worker will be doing.</param>
        /// <param name="workflowThreads">The number of workflow threads for the worker.</param>
        /// <param name="pollingInterval">The polling interval of the worker.</param>
        /// <param name="jobThreads">The number of job threads for the worker.</param>
        /// <param name="hoursToRun">The hours the worker will run.</param>
        /// <param name="worker">The worker object to add.</param>
        public AddWorkerByObjectCommandRequest(Role role, short workflowThreads, int pollingInterval, short jobThreads, string hoursToRun, Worker worker)
        {
            Role = role;
            // The thread counts are short, so they cannot exceed 32767. Zero and negative values
            // are not rejected here.
            WorkflowThreads = workflowThreads;
            PollingInterval = pollingInterval;
            JobThreads = jobThreads;
            HoursToRun = hoursToRun;
            // The Worker is stored as passed. Nothing checks that it agrees with the Role or the
            // thread counts given alongside it.
            Worker = worker;
        }


    }
}
