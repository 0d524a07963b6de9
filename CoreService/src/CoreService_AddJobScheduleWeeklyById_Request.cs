/*
 * Packages a request to add a weekly entry, identified by a Day value, to the schedule named by
 * JobScheduleId, with an optional SpecifiedId. The constructor copies all three without checks.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.Jobs;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddJobScheduleWeeklyByIdCommandRequest))]
    public class AddJobScheduleWeeklyByIdCommandRequest : ICommandRequest
    {
        public AddJobScheduleWeeklyByIdCommandRequest(Guid? jobScheduleId, Day dayOfWeek, Guid? specifiedId)
        {
            JobScheduleId = jobScheduleId;
            DayOfWeek = dayOfWeek;
            SpecifiedId = specifiedId;
        }

        /// <summary>
        /// The schedule to which the new instance will be added
        /// </summary>
        public Guid? JobScheduleId;
        /// <summary>
        /// Typed as Day rather than System.DayOfWeek, despite the field name.
        /// </summary>
        public Day DayOfWeek;
        public Guid? SpecifiedId;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.AddJobScheduleWeeklyById;
    }
}
