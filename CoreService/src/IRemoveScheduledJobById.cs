/*
 * Carries one nullable scheduled job id, plus a command name that defaults to
 * RemoveScheduledJobById. The constructor stores the id as given, including null, without checking
 * it.
 */
using Capture.Core.Data.Api.Jobs;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(RemoveScheduledJobByIdCommandRequest))]
    public class RemoveScheduledJobByIdCommandRequest : ICommandRequest
    {
        public Guid? ScheduledJobId;
        private CommandName _command = CommandName.RemoveScheduledJobById;

        CommandName ICommandRequest.Command
        {
            get
            {
                return _command;
            }
            // The explicit interface setter overwrites the default name without any check.
            set
            {
                _command = value;
            }
        }

        public RemoveScheduledJobByIdCommandRequest(Guid? scheduledJobId)
        {
            ScheduledJobId = scheduledJobId;
        }
    }
}
