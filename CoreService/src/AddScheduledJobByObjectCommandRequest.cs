/*
 * Takes the same arguments as adding a scheduled job by id, but the job script and job schedule
 * are passed as full JobScript and JobSchedule objects. The constructor also takes them in a
 * different order: script, then name, then schedule. The request is tagged
 * AddScheduledJobByObject.
 */
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.AddScheduledJobByObjectCommandRequest))]
    public class AddScheduledJobByObjectCommandRequest : global::CoreService.ICommandRequest
	{
		/// <summary>
		/// Both objects are stored by reference, so edits the caller makes to them before the
		/// request is sent are reflected in it.
		/// </summary>
		public Capture.Core.Data.Api.Jobs.JobScript JobScript;
		public string Name;
		public Capture.Core.Data.Api.Jobs.JobSchedule JobSchedule;
		public string DisplayName;
		public System.Nullable<System.DateTime> NextRuntime;
		public System.Nullable<bool> RunNow;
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

		CommandName _command = CommandName.AddScheduledJobByObject;
		#region Constructors
		/// <summary>
		/// Parameter order differs from the by-id request, with name placed between the script and
		/// the schedule; several neighbouring arguments are nullable bools or strings, so swapping
		/// same-typed ones at a call site compiles silently.
		/// </summary>
		public AddScheduledJobByObjectCommandRequest(Capture.Core.Data.Api.Jobs.JobScript jobScript,string name,Capture.Core.Data.Api.Jobs.JobSchedule jobSchedule,string displayName,System.Nullable<System.DateTime> nextRuntime,System.Nullable<bool> runNow,Capture.Core.Data.Api.Configuration.ParameterList parameterList,string parameters,string limiter,System.Nullable<bool> enabled,System.Nullable<System.Guid> specifiedId,System.Nullable<bool> systemCreated)
		{
			this.JobScript = jobScript;
			this.Name = name;
			this.JobSchedule = jobSchedule;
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
