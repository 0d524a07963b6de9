/*
 * Request to read the monthly entries of the schedule given by a nullable id, stored as passed;
 * null is not rejected here.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetJobScheduleMonthlyByIdCommandRequest))]
    public class GetJobScheduleMonthlyByIdCommandRequest : ICommandRequest
    {
        public GetJobScheduleMonthlyByIdCommandRequest(Guid? jobScheduleId)
        {
            JobScheduleId = jobScheduleId;
        }

        /// <summary>
        /// The Id of the schedule from which List instances are retrieved
        /// </summary>
        public Guid? JobScheduleId;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        /// <summary>
        /// Preset so the request identifies itself as GetJobScheduleMonthlyById from construction
        /// on.
        /// </summary>
        private CommandName _command = CommandName.GetJobScheduleMonthlyById;
    }
}
