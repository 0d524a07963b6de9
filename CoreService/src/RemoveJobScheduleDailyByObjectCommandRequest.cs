/*
 * Removes a daily schedule entry passed whole as a JobScheduleDaily object, unlike the
 * schedule-level requests that carry a JobSchedule; tagged RemoveJobScheduleDailyByObject.
 */
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.RemoveJobScheduleDailyByObjectCommandRequest))]
    public class RemoveJobScheduleDailyByObjectCommandRequest : global::CoreService.ICommandRequest
	{
		/// <summary>
		/// The reference is stored as given, with no copy and no null check.
		/// </summary>
		public Capture.Core.Data.Api.Jobs.JobScheduleDaily JobScheduleDaily;
		public bool Permanent;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.RemoveJobScheduleDailyByObject;
		#region Constructors
		public RemoveJobScheduleDailyByObjectCommandRequest(Capture.Core.Data.Api.Jobs.JobScheduleDaily jobScheduleDaily,bool permanent)
		{
			this.JobScheduleDaily = jobScheduleDaily;
			this.Permanent = permanent;
		}
		
		#endregion
	}
}
