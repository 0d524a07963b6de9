/*
 * Carries the arguments for creating a scheduled job that refers to its job script and job
 * schedule by id. It also holds naming, next run time, run-now and enabled flags, parameters in
 * both ParameterList and string form, a limiter, an optional id and a system-created flag. It is
 * tagged AddScheduledJobById, and the by-object request mirrors it with JobScript and JobSchedule
 * objects in place of the two ids.
 */
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Contracts;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.AddScheduledJobByIdCommandRequest))]
    public class AddScheduledJobByIdCommandRequest : global::CoreService.ICommandRequest
	{
		public System.Nullable<System.Guid> JobScriptId;
		public System.Nullable<System.Guid> JobScheduleId;
		public string Name;
		public string DisplayName;
		public System.Nullable<System.DateTime> NextRuntime;
		public System.Nullable<bool> RunNow;
		/// <summary>
		/// Parameters may be supplied as a ParameterList object, as the Parameters string, or both;
		/// this class only transports them and does nothing to reconcile the two.
		/// </summary>
		public Capture.Core.Data.Api.Configuration.ParameterList ParameterList;
		public string Parameters;
		public string Limiter;
		public System.Nullable<bool> Enabled;
		public System.Nullable<System.Guid> SpecifiedId;
		public System.Nullable<bool> SystemCreated;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.AddScheduledJobById;
		#region Constructors
		public AddScheduledJobByIdCommandRequest(System.Nullable<System.Guid> jobScriptId,System.Nullable<System.Guid> jobScheduleId,string name,string displayName,System.Nullable<System.DateTime> nextRuntime,System.Nullable<bool> runNow,Capture.Core.Data.Api.Configuration.ParameterList parameterList,string parameters,string limiter,System.Nullable<bool> enabled,System.Nullable<System.Guid> specifiedId,System.Nullable<bool> systemCreated)
		{
			this.JobScriptId = jobScriptId;
			this.JobScheduleId = jobScheduleId;
			this.Name = name;
			this.DisplayName = displayName;
			this.NextRuntime = nextRuntime;
			this.RunNow = runNow;
			this.ParameterList = parameterList;
			this.Parameters = parameters;
			this.Limiter = limiter;
			this.Enabled = enabled;
			this.SpecifiedId = specifiedId;
			this.SystemCreated = systemCreated;
		}
		
		#endregion
	}
}
