/*
 * Same interval lookup as the id-based request, but it carries the JobSchedule object itself. The
 * constructor keeps the caller's reference, null included.
 */
using System;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetJobScheduleIntervalByObjectCommandRequest))]
    public class GetJobScheduleIntervalByObjectCommandRequest : ICommandRequest
    {
        public GetJobScheduleIntervalByObjectCommandRequest(JobSchedule jobSchedule)
        {
            JobSchedule = jobSchedule;
        }

        /// <summary>
        /// The schedule from which List instances are retrieved
        /// </summary>
        public JobSchedule JobSchedule;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        /// <summary>
        /// The field initializer fixes the starting name, which a holder of the interface can later
        /// overwrite through the setter.
        /// </summary>
        private CommandName _command = CommandName.GetJobScheduleIntervalByObject;
    }
}
