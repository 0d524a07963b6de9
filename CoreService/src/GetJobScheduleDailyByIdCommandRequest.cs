/*
 * Identifies a daily schedule entry to fetch through a nullable JobScheduleId, a nullable Id and
 * an include-deleted flag, tagged GetJobScheduleDailyById.
 */
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.GetJobScheduleDailyByIdCommandRequest))]
    public class GetJobScheduleDailyByIdCommandRequest : global::CoreService.ICommandRequest
	{
		public System.Nullable<System.Guid> JobScheduleId;
		public System.Nullable<System.Guid> Id;
		public System.Nullable<bool> IncludeDeleted;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.GetJobScheduleDailyById;
		#region Constructors
		/// <summary>
		/// All three arguments accept null; the constructor stores them unchecked, so any rule
		/// about which must be set is left to the code handling the request.
		/// </summary>
		public GetJobScheduleDailyByIdCommandRequest(System.Nullable<System.Guid> jobScheduleId,System.Nullable<System.Guid> id,System.Nullable<bool> includeDeleted)
		{
			this.JobScheduleId = jobScheduleId;
			this.Id = id;
			this.IncludeDeleted = includeDeleted;
		}
		
		#endregion
	}
}
