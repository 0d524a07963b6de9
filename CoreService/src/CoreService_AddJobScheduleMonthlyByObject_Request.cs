/*
 * Same monthly add request as the id-based variant, but it carries the whole JobSchedule object
 * instead of its id. The constructor keeps the reference it receives, together with the day, the
 * last-day flag and the optional SpecifiedId.
 */
using System;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddJobScheduleMonthlyByObjectCommandRequest))]
    public class AddJobScheduleMonthlyByObjectCommandRequest : ICommandRequest
    {
        public AddJobScheduleMonthlyByObjectCommandRequest(JobSchedule jobSchedule, int day, bool lastDay, Guid? specifiedId)
        {
            // The reference itself is stored, so changes made to that JobSchedule object before
            // the request is serialized show up in the request.
            JobSchedule = jobSchedule;
            Day = day;
            LastDay = lastDay;
            SpecifiedId = specifiedId;
        }

        /// <summary>
        /// The schedule to which the new instance will be added
        /// </summary>
        public JobSchedule JobSchedule;
        public int Day;
        public bool LastDay;
        public Guid? SpecifiedId;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.AddJobScheduleMonthlyByObject;
    }
}
