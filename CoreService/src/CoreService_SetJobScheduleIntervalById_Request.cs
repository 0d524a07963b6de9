/*
 * Request to change an existing interval entry by id. Both the id and the new interval are
 * nullable and stored as passed.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScheduleIntervalByIdCommandRequest))]
    public class SetJobScheduleIntervalByIdCommandRequest : ICommandRequest
    {
        public SetJobScheduleIntervalByIdCommandRequest(Guid? id, TimeSpan? interval)
        {
            Id = id;
            Interval = interval;
        }

        /// <summary>
        /// The Id of the JobScheduleInterval to modify
        /// </summary>
        public Guid? Id;
        /// <summary>
        /// Nullable, unlike the TimeSpan in the add request, so null can be sent instead of a
        /// value.
        /// </summary>
        public TimeSpan? Interval;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.SetJobScheduleIntervalById;
    }
}
