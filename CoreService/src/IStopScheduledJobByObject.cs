/*
 * Carries a whole ScheduledJob instead of its id, plus a command name that defaults to
 * StopScheduledJobByObject and can be changed through the explicit interface property.
 */
using Capture.Core.Data.Api.Jobs;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(StopScheduledJobByObjectCommandRequest))]
    public class StopScheduledJobByObjectCommandRequest : ICommandRequest
    {
        public ScheduledJob ScheduledJob;
        private CommandName _command = CommandName.StopScheduledJobByObject;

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
        /// No null check is made, so a null job is stored as is.
        /// </summary>
        public StopScheduledJobByObjectCommandRequest(ScheduledJob scheduledJob)
        {
            ScheduledJob = scheduledJob;
        }
    }
}
