/*
 * Packages the name, display name, optional id, description and system-created flag for adding a
 * job schedule into one serializable request tagged with the AddJobSchedule command.
 */
using Capture.Core.Data.Contracts;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.AddJobScheduleCommandRequest))]
    public class AddJobScheduleCommandRequest : global::CoreService.ICommandRequest
	{
		public string Name;
		public string DisplayName;
		public System.Nullable<System.Guid> SpecifiedId;
		public string Description;
		public System.Nullable<bool> SystemCreated;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.AddJobSchedule;
		#region Constructors
		public AddJobScheduleCommandRequest(string name,string displayName,System.Nullable<System.Guid> specifiedId,string description,System.Nullable<bool> systemCreated)
		{
			this.Name = name;
			this.DisplayName = displayName;
			this.SpecifiedId = specifiedId;
			this.Description = description;
			this.SystemCreated = systemCreated;
		}
		
		#endregion
	}
}
