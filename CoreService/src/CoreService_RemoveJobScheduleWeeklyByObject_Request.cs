using System;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemoveJobScheduleWeeklyByObjectCommandRequest))]
    public class RemoveJobScheduleWeeklyByObjectCommandRequest : ICommandRequest
    {
        /// <summary>
        /// Takes the JobScheduleWeekly object itself rather than an Id, and stores it with no
        /// checks. Permanent has no default, so every caller must pass it.
        /// </summary>
        public RemoveJobScheduleWeeklyByObjectCommandRequest(JobScheduleWeekly jobScheduleWeekly, bool permanent)
        {
            JobScheduleWeekly = jobScheduleWeekly;
            Permanent = permanent;
        }

        /// <summary>
        /// The JobScheduleWeekly to remove
        /// </summary>
        public JobScheduleWeekly JobScheduleWeekly;
        /// <summary>
        /// Whether to remove just the link between schedule and instance or to delete the instance record. This option is dependent upon csl_JobScheduleWeekly_RemoveJobScheduleWeekly accepting a Permanent option.
        /// </summary>
        public bool Permanent;

        /// <summary>
        /// Explicit ICommandRequest member, initialised to RemoveJobScheduleWeeklyByObject and
        /// writable.
        /// </summary>
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.RemoveJobScheduleWeeklyByObject;
    }
}
