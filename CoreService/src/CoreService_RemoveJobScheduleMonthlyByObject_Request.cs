using System;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemoveJobScheduleMonthlyByObjectCommandRequest))]
    public class RemoveJobScheduleMonthlyByObjectCommandRequest : ICommandRequest
    {
        /// <summary>
        /// Takes the JobScheduleMonthly object itself rather than an Id, and stores it with no
        /// checks. Permanent has no default, so every caller must pass it.
        /// </summary>
        public RemoveJobScheduleMonthlyByObjectCommandRequest(JobScheduleMonthly jobScheduleMonthly, bool permanent)
        {
            JobScheduleMonthly = jobScheduleMonthly;
            Permanent = permanent;
        }

        /// <summary>
        /// The JobScheduleMonthly to remove
        /// </summary>
        public JobScheduleMonthly JobScheduleMonthly;
        /// <summary>
        /// Whether to remove just the link between schedule and instance or to delete the instance record. This option is dependent upon csl_JobScheduleMonthly_RemoveJobScheduleMonthly accepting a Permanent option.
        /// </summary>
        public bool Permanent;

        /// <summary>
        /// Explicit ICommandRequest member, initialised to RemoveJobScheduleMonthlyByObject and
        /// writable.
        /// </summary>
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.RemoveJobScheduleMonthlyByObject;
    }
}
