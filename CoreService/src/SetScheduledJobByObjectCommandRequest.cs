/*
 * Updates a scheduled job by sending the whole ScheduledJob object, tagged
 * SetScheduledJobByObject.
 */
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.SetScheduledJobByObjectCommandRequest))]
    public class SetScheduledJobByObjectCommandRequest : global::CoreService.ICommandRequest
	{
		public Capture.Core.Data.Api.Jobs.ScheduledJob ScheduledJob;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.SetScheduledJobByObject;
		#region Constructors
		public SetScheduledJobByObjectCommandRequest(Capture.Core.Data.Api.Jobs.ScheduledJob scheduledJob)
		{
			// Kept by reference, so whatever the ScheduledJob holds when the request is serialized
			// is what gets sent.
			this.ScheduledJob = scheduledJob;
		}
		
		#endregion
	}
}
