/*
 * Packages a request to add an interval entry to the schedule named by JobScheduleId. The
 * constructor stores the id, the TimeSpan and an optional SpecifiedId exactly as given.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddJobScheduleIntervalByIdCommandRequest))]
    public class AddJobScheduleIntervalByIdCommandRequest : ICommandRequest
    {
        public AddJobScheduleIntervalByIdCommandRequest(Guid? jobScheduleId, TimeSpan interval, Guid? specifiedId)
        {
            JobScheduleId = jobScheduleId;
            Interval = interval;
            SpecifiedId = specifiedId;
        }

        /// <summary>
        /// The schedule to which the new instance will be added
        /// </summary>
        public Guid? JobScheduleId;
        public TimeSpan Interval;
        /// <summary>
        /// Optional; null is stored as null, and nothing in this class generates an id in its
        /// place.
        /// </summary>
        public Guid? SpecifiedId;

        /// <summary>
        /// Explicit interface member, so Command is visible only when the request is viewed as
        /// ICommandRequest.
        /// </summary>
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.AddJobScheduleIntervalById;
    }
}
