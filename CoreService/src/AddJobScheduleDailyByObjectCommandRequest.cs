/*
 * Wraps a whole JobSchedule object plus an optional id into a serializable request for adding a
 * daily schedule, tagged AddJobScheduleDailyByObject.
 */
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.AddJobScheduleDailyByObjectCommandRequest))]
    public class AddJobScheduleDailyByObjectCommandRequest : global::CoreService.ICommandRequest
	{
		public Capture.Core.Data.Api.Jobs.JobSchedule JobSchedule;
		public System.Nullable<System.Guid> SpecifiedId;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.AddJobScheduleDailyByObject;
		#region Constructors
		public AddJobScheduleDailyByObjectCommandRequest(Capture.Core.Data.Api.Jobs.JobSchedule jobSchedule,System.Nullable<System.Guid> specifiedId)
		{
			// Stores the caller's reference rather than a copy, so changes made to that
			// JobSchedule before the request is serialized are carried along.
			this.JobSchedule = jobSchedule;
			this.SpecifiedId = specifiedId;
		}
		
		#endregion
	}
}
