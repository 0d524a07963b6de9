/*
 * Update request that carries a full JobScheduleMonthly object holding the desired values, rather
 * than an id and separate fields. The reference is stored as received.
 */
using System;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScheduleMonthlyByObjectCommandRequest))]
    public class SetJobScheduleMonthlyByObjectCommandRequest : ICommandRequest
    {
        public SetJobScheduleMonthlyByObjectCommandRequest(JobScheduleMonthly jobScheduleMonthly)
        {
            JobScheduleMonthly = jobScheduleMonthly;
        }

        /// <summary>
        /// The JobScheduleMonthly object with the desired updates
        /// </summary>
        public JobScheduleMonthly JobScheduleMonthly;

        /// <summary>
        /// Explicit member: the name is reachable only through ICommandRequest, and the setter lets
        /// it be replaced.
        /// </summary>
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.SetJobScheduleMonthlyByObject;
    }
}
