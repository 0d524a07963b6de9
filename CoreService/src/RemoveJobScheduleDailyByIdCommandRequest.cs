/*
 * Removes a daily schedule entry identified by a nullable Id, with a Permanent flag, as a request
 * tagged RemoveJobScheduleDailyById.
 */
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.RemoveJobScheduleDailyByIdCommandRequest))]
    public class RemoveJobScheduleDailyByIdCommandRequest : global::CoreService.ICommandRequest
	{
		/// <summary>
		/// The id field is called Id here, while the add request for daily entries uses
		/// JobScheduleId for the parent schedule.
		/// </summary>
		public System.Nullable<System.Guid> Id;
		public bool Permanent;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.RemoveJobScheduleDailyById;
		#region Constructors
		public RemoveJobScheduleDailyByIdCommandRequest(System.Nullable<System.Guid> id,bool permanent)
		{
			this.Id = id;
			this.Permanent = permanent;
		}
		
		#endregion
	}
}
