/*
 * Request to change a weekly entry by id, with both the id and the Day value nullable and stored
 * unchanged.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.Jobs;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScheduleWeeklyByIdCommandRequest))]
    public class SetJobScheduleWeeklyByIdCommandRequest : ICommandRequest
    {
        public SetJobScheduleWeeklyByIdCommandRequest(Guid? id, Day? dayOfWeek)
        {
            Id = id;
            DayOfWeek = dayOfWeek;
        }

        /// <summary>
        /// The Id of the JobScheduleWeekly to modify
        /// </summary>
        public Guid? Id;
        /// <summary>
        /// Nullable Day, unlike the non-nullable Day in the add request, so null can be carried.
        /// </summary>
        public Day? DayOfWeek;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.SetJobScheduleWeeklyById;
    }
}
