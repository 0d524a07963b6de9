/*
 * Names a job schedule to remove by its nullable id together with a Permanent flag, in a request
 * tagged RemoveJobScheduleById.
 */
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.RemoveJobScheduleByIdCommandRequest))]
    public class RemoveJobScheduleByIdCommandRequest : global::CoreService.ICommandRequest
	{
		public System.Nullable<System.Guid> JobScheduleId;
		/// <summary>
		/// Permanent is a plain bool, so every removal request states it explicitly rather than
		/// leaving it unset.
		/// </summary>
		public bool Permanent;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.RemoveJobScheduleById;
		#region Constructors
		public RemoveJobScheduleByIdCommandRequest(System.Nullable<System.Guid> jobScheduleId,bool permanent)
		{
			this.JobScheduleId = jobScheduleId;
			this.Permanent = permanent;
		}
		
		#endregion
	}
}
