/*
 * Carries the values for looking up a scheduled job by script id, schedule id or its own id. It
 * also holds parameters as a ParameterList and as a string, plus an optional job type, and is
 * tagged GetScheduledJobById.
 */
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.GetScheduledJobByIdCommandRequest))]
    public class GetScheduledJobByIdCommandRequest : global::CoreService.ICommandRequest
	{
		public System.Nullable<System.Guid> JobScriptId;
		public System.Nullable<System.Guid> JobScheduleId;
		public System.Nullable<System.Guid> Id;
		public Capture.Core.Data.Api.Configuration.ParameterList ParameterList;
		public string Parameters;
		/// <summary>
		/// Type is a nullable JobType enum, so the request can carry no type at all.
		/// </summary>
		public System.Nullable<Capture.Core.Data.Contracts.Jobs.JobType> Type;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.GetScheduledJobById;
		#region Constructors
		/// <summary>
		/// Every argument is stored as given, including null references for ParameterList and
		/// Parameters.
		/// </summary>
		public GetScheduledJobByIdCommandRequest(System.Nullable<System.Guid> jobScriptId,System.Nullable<System.Guid> jobScheduleId,System.Nullable<System.Guid> id,Capture.Core.Data.Api.Configuration.ParameterList parameterList,string parameters,System.Nullable<Capture.Core.Data.Contracts.Jobs.JobType> type)
		{
			this.JobScriptId = jobScriptId;
			this.JobScheduleId = jobScheduleId;
			this.Id = id;
			this.ParameterList = parameterList;
			this.Parameters = parameters;
			this.Type = type;
		}
		
		#endregion
	}
}
