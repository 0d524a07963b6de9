/*
 * Weekly add request that carries the target JobSchedule object rather than its id, along with a
 * Day value and an optional SpecifiedId. All three are stored exactly as passed.
 */
using System;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.Jobs;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddJobScheduleWeeklyByObjectCommandRequest))]
    public class AddJobScheduleWeeklyByObjectCommandRequest : ICommandRequest
    {
        public AddJobScheduleWeeklyByObjectCommandRequest(JobSchedule jobSchedule, Day dayOfWeek, Guid? specifiedId)
        {
            // Keeps the caller's reference; a null schedule is accepted here and travels with the
            // request.
            JobSchedule = jobSchedule;
            DayOfWeek = dayOfWeek;
            SpecifiedId = specifiedId;
        }

        /// <summary>
        /// The schedule to which the new instance will be added
        /// </summary>
        public JobSchedule JobSchedule;
        public Day DayOfWeek;
        public Guid? SpecifiedId;

        /// <summary>
        /// Reached only through ICommandRequest because of the explicit implementation.
        /// </summary>
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.AddJobScheduleWeeklyByObject;
    }
}
