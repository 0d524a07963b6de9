/*
 * Builds a removal request that takes the job schedule as a JobSchedule object instead of an id,
 * with the same Permanent flag, tagged RemoveJobScheduleByObject.
 */
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.RemoveJobScheduleByObjectCommandRequest))]
    public class RemoveJobScheduleByObjectCommandRequest : global::CoreService.ICommandRequest
	{
		public Capture.Core.Data.Api.Jobs.JobSchedule JobSchedule;
		public bool Permanent;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.RemoveJobScheduleByObject;
		#region Constructors
		public RemoveJobScheduleByObjectCommandRequest(Capture.Core.Data.Api.Jobs.JobSchedule jobSchedule,bool permanent)
		{
			// The object is held by reference and is not checked for null here.
			this.JobSchedule = jobSchedule;
			this.Permanent = permanent;
		}
		
		#endregion
	}
}
