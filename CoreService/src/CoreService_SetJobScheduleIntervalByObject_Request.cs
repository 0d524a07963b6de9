/*
 * Update request that sends a whole JobScheduleInterval object instead of an id and separate
 * values. The constructor stores the caller's reference.
 */
using System;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScheduleIntervalByObjectCommandRequest))]
    public class SetJobScheduleIntervalByObjectCommandRequest : ICommandRequest
    {
        public SetJobScheduleIntervalByObjectCommandRequest(JobScheduleInterval jobScheduleInterval)
        {
            JobScheduleInterval = jobScheduleInterval;
        }

        /// <summary>
        /// The JobScheduleInterval object with the desired updates
        /// </summary>
        public JobScheduleInterval JobScheduleInterval;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        /// <summary>
        /// Initialized before the constructor body, so each instance starts as
        /// SetJobScheduleIntervalByObject unless changed through the interface setter.
        /// </summary>
        private CommandName _command = CommandName.SetJobScheduleIntervalByObject;
    }
}
