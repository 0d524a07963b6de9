/*
 * Updates a daily schedule entry found by its nullable Id. The window is given both as start and
 * end TimeSpans and as separate hour, minute and second values, every one nullable, and the
 * request is tagged SetJobScheduleDailyById.
 */
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.SetJobScheduleDailyByIdCommandRequest))]
    public class SetJobScheduleDailyByIdCommandRequest : global::CoreService.ICommandRequest
	{
		public System.Nullable<System.Guid> Id;
		public System.Nullable<System.TimeSpan> StartTime;
		public System.Nullable<System.TimeSpan> EndTime;
		public System.Nullable<int> StartHour;
		public System.Nullable<int> StartMinute;
		public System.Nullable<int> StartSecond;
		public System.Nullable<int> EndHour;
		public System.Nullable<int> EndMinute;
		public System.Nullable<int> EndSecond;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.SetJobScheduleDailyById;
		#region Constructors
		/// <summary>
		/// Unlike the add request for daily entries, there is no JobScheduleId or SpecifiedId here
		/// and Id comes first; the eight time arguments keep the same order as there, so call sites
		/// line up once the two ids are swapped for Id.
		/// </summary>
		public SetJobScheduleDailyByIdCommandRequest(System.Nullable<System.Guid> id,System.Nullable<System.TimeSpan> startTime,System.Nullable<System.TimeSpan> endTime,System.Nullable<int> startHour,System.Nullable<int> startMinute,System.Nullable<int> startSecond,System.Nullable<int> endHour,System.Nullable<int> endMinute,System.Nullable<int> endSecond)
		{
			this.Id = id;
			this.StartTime = startTime;
			this.EndTime = endTime;
			this.StartHour = startHour;
			this.StartMinute = startMinute;
			this.StartSecond = startSecond;
			this.EndHour = endHour;
			this.EndMinute = endMinute;
			this.EndSecond = endSecond;
		}
		
		#endregion
	}
}
