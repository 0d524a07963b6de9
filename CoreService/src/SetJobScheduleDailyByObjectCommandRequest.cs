/*
 * Updates a daily schedule entry by sending the whole JobScheduleDaily object, tagged
 * SetJobScheduleDailyByObject.
 */
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.SetJobScheduleDailyByObjectCommandRequest))]
    public class SetJobScheduleDailyByObjectCommandRequest : global::CoreService.ICommandRequest
	{
		public Capture.Core.Data.Api.Jobs.JobScheduleDaily JobScheduleDaily;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.SetJobScheduleDailyByObject;
		#region Constructors
		public SetJobScheduleDailyByObjectCommandRequest(Capture.Core.Data.Api.Jobs.JobScheduleDaily jobScheduleDaily)
		{
			// Stored by reference without a null check, so a null entry travels in the request as
			// null.
			this.JobScheduleDaily = jobScheduleDaily;
		}
		
		#endregion
	}
}
