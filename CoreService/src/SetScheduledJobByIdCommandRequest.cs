/*
 * Updates a scheduled job identified by ScheduledJobId. It carries display name, next run time,
 * run-now and enabled flags, parameters as a ParameterList and as a string, a limiter, an item
 * status, script text, a schedule id and a system-created flag, and is tagged SetScheduledJobById.
 * Every value-type field is nullable and the rest are references, so any field can be left null.
 */
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.WorkItems;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.SetScheduledJobByIdCommandRequest))]
    public class SetScheduledJobByIdCommandRequest : global::CoreService.ICommandRequest
	{
		public System.Nullable<System.Guid> ScheduledJobId;
		public string DisplayName;
		public System.Nullable<System.DateTime> NextRuntime;
		public System.Nullable<bool> RunNow;
		public Capture.Core.Data.Api.Configuration.ParameterList ParameterList;
		public string Parameters;
		public string Limiter;
		public System.Nullable<Capture.Core.Data.Contracts.WorkItems.ItemStatus> Status;
		public System.Nullable<bool> Enabled;
		public string ScriptBlock;
		public System.Nullable<System.Guid> JobScheduleId;
		public System.Nullable<bool> SystemCreated;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.SetScheduledJobById;
		#region Constructors
		/// <summary>
		/// Parameters and Limiter are adjacent string arguments, so swapping them at a call site
		/// still compiles; each other argument differs in type from its neighbours, and Status sits
		/// between Limiter and Enabled.
		/// </summary>
		public SetScheduledJobByIdCommandRequest(System.Nullable<System.Guid> scheduledJobId,string displayName,System.Nullable<System.DateTime> nextRuntime,System.Nullable<bool> runNow,Capture.Core.Data.Api.Configuration.ParameterList parameterList,string parameters,string limiter,System.Nullable<Capture.Core.Data.Contracts.WorkItems.ItemStatus> status,System.Nullable<bool> enabled,string scriptBlock,System.Nullable<System.Guid> jobScheduleId,System.Nullable<bool> systemCreated)
		{
			this.ScheduledJobId = scheduledJobId;
			this.DisplayName = displayName;
			this.NextRuntime = nextRuntime;
			this.RunNow = runNow;
			this.ParameterList = parameterList;
			this.Parameters = parameters;
			this.Limiter = limiter;
			this.Status = status;
			this.Enabled = enabled;
			this.ScriptBlock = scriptBlock;
			this.JobScheduleId = jobScheduleId;
			this.SystemCreated = systemCreated;
		}
		
		#endregion
	}
}
