using System;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemoveJobScheduleIntervalByObjectCommandRequest))]
    public class RemoveJobScheduleIntervalByObjectCommandRequest : ICommandRequest
    {
        /// <summary>
        /// Takes the JobScheduleInterval object itself rather than an Id, and stores it with no
        /// checks. Permanent has no default, so every caller must pass it.
        /// </summary>
        public RemoveJobScheduleIntervalByObjectCommandRequest(JobScheduleInterval jobScheduleInterval, bool permanent)
        {
            JobScheduleInterval = jobScheduleInterval;
            Permanent = permanent;
        }

        /// <summary>
        /// The JobScheduleInterval to remove
        /// </summary>
        public JobScheduleInterval JobScheduleInterval;
        /// <summary>
        /// Whether to remove just the link between schedule and instance or to delete the instance record. This option is dependent upon csl_JobScheduleInterval_RemoveJobScheduleInterval accepting a Permanent option.
        /// </summary>
        public bool Permanent;

        /// <summary>
        /// Explicit ICommandRequest member, initialised to RemoveJobScheduleIntervalByObject and
        /// writable.
        /// </summary>
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.RemoveJobScheduleIntervalByObject;
    }
}
