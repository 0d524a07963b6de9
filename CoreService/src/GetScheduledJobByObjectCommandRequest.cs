/*
 * Mirrors the by-id scheduled job lookup but passes the job script and job schedule as JobScript
 * and JobSchedule objects. An id, parameters and an optional job type complete the request, which
 * is tagged GetScheduledJobByObject.
 */
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.GetScheduledJobByObjectCommandRequest))]
    public class GetScheduledJobByObjectCommandRequest : global::CoreService.ICommandRequest
	{
		public Capture.Core.Data.Api.Jobs.JobScript JobScript;
		public Capture.Core.Data.Api.Jobs.JobSchedule JobSchedule;
		public System.Nullable<System.Guid> Id;
		public Capture.Core.Data.Api.Configuration.ParameterList ParameterList;
		public string Parameters;
		public System.Nullable<Capture.Core.Data.Contracts.Jobs.JobType> Type;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.GetScheduledJobByObject;
		#region Constructors
		/// <summary>
		/// Object arguments are stored by reference, and the parameter pair, ParameterList and the
		/// Parameters string, is carried without checking that the two agree.
		/// </summary>
		public GetScheduledJobByObjectCommandRequest(Capture.Core.Data.Api.Jobs.JobScript jobScript,Capture.Core.Data.Api.Jobs.JobSchedule jobSchedule,System.Nullable<System.Guid> id,Capture.Core.Data.Api.Configuration.ParameterList parameterList,string parameters,System.Nullable<Capture.Core.Data.Contracts.Jobs.JobType> type)
		{
			this.JobScript = jobScript;
			this.JobSchedule = jobSchedule;
			this.Id = id;
			this.ParameterList = parameterList;
			this.Parameters = parameters;
			this.Type = type;
		}
		
		#endregion
	}
}
