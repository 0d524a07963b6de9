/*
 * Carries one nullable scheduled job id, plus a command name that defaults to StopScheduledJobById
 * and can be replaced through the explicit interface property.
 */
using Capture.Core.Data.Api.Jobs;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(StopScheduledJobByIdCommandRequest))]
    public class StopScheduledJobByIdCommandRequest : ICommandRequest
    {
        public Guid? ScheduledJobId;
        private CommandName _command = CommandName.StopScheduledJobById;

        CommandName ICommandRequest.Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        }

        /// <summary>
        /// The id is stored unchanged; a null passes straight through to ScheduledJobId.
        /// </summary>
        public StopScheduledJobByIdCommandRequest(Guid? scheduledJobId)
        {
            ScheduledJobId = scheduledJobId;
        }
    }
}
