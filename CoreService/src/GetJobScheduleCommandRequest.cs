/*
 * Carries lookup values for job schedules, namely an optional id, name and display name plus flags
 * for including deleted and system-created entries, as a request tagged GetJobSchedule.
 */
using Capture.Core.Data.Contracts;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.GetJobScheduleCommandRequest))]
    public class GetJobScheduleCommandRequest : global::CoreService.ICommandRequest
	{
		public System.Nullable<System.Guid> Id;
		public string Name;
		public string DisplayName;
		/// <summary>
		/// The two include flags are nullable, so a request can distinguish an explicit false from
		/// leaving the choice unset.
		/// </summary>
		public System.Nullable<bool> IncludeDeleted;
		public System.Nullable<bool> IncludeSysCreated;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.GetJobSchedule;
		#region Constructors
		public GetJobScheduleCommandRequest(System.Nullable<System.Guid> id,string name,string displayName,System.Nullable<bool> includeDeleted,System.Nullable<bool> includeSysCreated)
		{
			this.Id = id;
			this.Name = name;
			this.DisplayName = displayName;
			this.IncludeDeleted = includeDeleted;
			this.IncludeSysCreated = includeSysCreated;
		}
		
		#endregion
	}
}
