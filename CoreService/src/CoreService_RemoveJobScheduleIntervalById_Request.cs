using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemoveJobScheduleIntervalByIdCommandRequest))]
    public class RemoveJobScheduleIntervalByIdCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The Id is nullable and unchecked. Permanent has no default, so every caller must choose
        /// between unlinking and deleting.
        /// </summary>
        public RemoveJobScheduleIntervalByIdCommandRequest(Guid? id, bool permanent)
        {
            Id = id;
            Permanent = permanent;
        }

        /// <summary>
        /// The Id of the JobScheduleInterval to remove
        /// </summary>
        public Guid? Id;
        /// <summary>
        /// Whether to remove just the link between schedule and instance or to delete the instance record. This option is dependent upon csl_JobScheduleInterval_RemoveJobScheduleInterval accepting a Permanent option.
        /// </summary>
        public bool Permanent;

        /// <summary>
        /// Explicit ICommandRequest member, initialised to RemoveJobScheduleIntervalById and
        /// writable.
        /// </summary>
        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.RemoveJobScheduleIntervalById;
    }
}
