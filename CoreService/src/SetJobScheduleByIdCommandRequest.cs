/*
 * Updates a job schedule found by its nullable JobScheduleId, carrying name and display name
 * values, in a request tagged SetJobScheduleById.
 */
using Capture.Core.Data.Contracts;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.SetJobScheduleByIdCommandRequest))]
    public class SetJobScheduleByIdCommandRequest : global::CoreService.ICommandRequest
	{
		public System.Nullable<System.Guid> JobScheduleId;
		public string Name;
		public string DisplayName;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.SetJobScheduleById;
		#region Constructors
		/// <summary>
		/// Name and DisplayName may be null; the constructor assigns all three arguments without
		/// checks.
		/// </summary>
		public SetJobScheduleByIdCommandRequest(System.Nullable<System.Guid> jobScheduleId,string name,string displayName)
		{
			this.JobScheduleId = jobScheduleId;
			this.Name = name;
			this.DisplayName = displayName;
		}
		
		#endregion
	}
}
