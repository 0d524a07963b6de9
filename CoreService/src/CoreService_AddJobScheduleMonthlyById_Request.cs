/*
 * Packages a request to add a monthly entry to the schedule named by JobScheduleId. It holds a day
 * number, a last-day flag and an optional SpecifiedId, all stored unchanged by the constructor.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddJobScheduleMonthlyByIdCommandRequest))]
    public class AddJobScheduleMonthlyByIdCommandRequest : ICommandRequest
    {
        public AddJobScheduleMonthlyByIdCommandRequest(Guid? jobScheduleId, int day, bool lastDay, Guid? specifiedId)
        {
            JobScheduleId = jobScheduleId;
            Day = day;
            LastDay = lastDay;
            SpecifiedId = specifiedId;
        }

        /// <summary>
        /// The schedule to which the new instance will be added
        /// </summary>
        public Guid? JobScheduleId;
        /// <summary>
        /// Not range-checked here, so any int is kept as passed, including zero or values above 31.
        /// LastDay is stored independently of it.
        /// </summary>
        public int Day;
        public bool LastDay;
        public Guid? SpecifiedId;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.AddJobScheduleMonthlyById;
    }
}
