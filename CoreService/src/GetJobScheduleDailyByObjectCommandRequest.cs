/*
 * Works like the by-id daily lookup, but the parent schedule is passed as a JobSchedule object
 * instead of its id; tagged GetJobScheduleDailyByObject.
 */
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.GetJobScheduleDailyByObjectCommandRequest))]
    public class GetJobScheduleDailyByObjectCommandRequest : global::CoreService.ICommandRequest
	{
		public Capture.Core.Data.Api.Jobs.JobSchedule JobSchedule;
		public System.Nullable<System.Guid> Id;
		public System.Nullable<bool> IncludeDeleted;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.GetJobScheduleDailyByObject;
		#region Constructors
		public GetJobScheduleDailyByObjectCommandRequest(Capture.Core.Data.Api.Jobs.JobSchedule jobSchedule,System.Nullable<System.Guid> id,System.Nullable<bool> includeDeleted)
		{
			// The JobSchedule is kept by reference and may be null, since nothing here checks it;
			// Id and IncludeDeleted stay nullable as in the by-id form.
			this.JobSchedule = jobSchedule;
			this.Id = id;
			this.IncludeDeleted = includeDeleted;
		}
		
		#endregion
	}
}
