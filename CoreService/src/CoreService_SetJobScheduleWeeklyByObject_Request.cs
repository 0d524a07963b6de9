/*
 * Update request that carries a full JobScheduleWeekly object rather than an id and a day. The
 * constructor keeps the caller's reference.
 */
using System;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScheduleWeeklyByObjectCommandRequest))]
    public class SetJobScheduleWeeklyByObjectCommandRequest : ICommandRequest
    {
        public SetJobScheduleWeeklyByObjectCommandRequest(JobScheduleWeekly jobScheduleWeekly)
        {
            JobScheduleWeekly = jobScheduleWeekly;
        }

        /// <summary>
        /// The JobScheduleWeekly object with the desired updates
        /// </summary>
        public JobScheduleWeekly JobScheduleWeekly;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        /// <summary>
        /// The field initializer gives SetJobScheduleWeeklyByObject as the starting command name
        /// for every instance.
        /// </summary>
        private CommandName _command = CommandName.SetJobScheduleWeeklyByObject;
    }
}
