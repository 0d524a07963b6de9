/*
 * Updates a job schedule by sending the whole JobSchedule object, tagged SetJobScheduleByObject.
 */
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.SetJobScheduleByObjectCommandRequest))]
    public class SetJobScheduleByObjectCommandRequest : global::CoreService.ICommandRequest
	{
		public Capture.Core.Data.Api.Jobs.JobSchedule JobSchedule;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.SetJobScheduleByObject;
		#region Constructors
		public SetJobScheduleByObjectCommandRequest(Capture.Core.Data.Api.Jobs.JobSchedule jobSchedule)
		{
			// The object is kept by reference, so the values sent are those it holds when the
			// request is serialized, not when it was built.
			this.JobSchedule = jobSchedule;
		}
		
		#endregion
	}
}
