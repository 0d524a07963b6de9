/*
 * Request to change a monthly entry by id. The id, day and last-day flag are all nullable, unlike
 * the plain int and bool of the add request.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScheduleMonthlyByIdCommandRequest))]
    public class SetJobScheduleMonthlyByIdCommandRequest : ICommandRequest
    {
        public SetJobScheduleMonthlyByIdCommandRequest(Guid? id, int? day, bool? lastDay)
        {
            Id = id;
            Day = day;
            LastDay = lastDay;
        }

        /// <summary>
        /// The Id of the JobScheduleMonthly to modify
        /// </summary>
        public Guid? Id;
        /// <summary>
        /// No range check here; any int or null is kept as given.
        /// </summary>
        public int? Day;
        public bool? LastDay;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.SetJobScheduleMonthlyById;
    }
}
