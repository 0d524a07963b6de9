/*
 * Carries job script lookup values, namely an optional id, name, include-deleted flag and job
 * type, in a request tagged GetJobScript.
 */
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.GetJobScriptCommandRequest))]
    public class GetJobScriptCommandRequest : global::CoreService.ICommandRequest
	{
		public System.Nullable<System.Guid> Id;
		public string Name;
		public System.Nullable<bool> IncludeDeleted;
		/// <summary>
		/// JobType is a nullable enum here, unlike the required JobType on the add requests, so a
		/// lookup can omit it.
		/// </summary>
		public System.Nullable<Capture.Core.Data.Contracts.Jobs.JobType> JobType;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.GetJobScript;
		#region Constructors
		public GetJobScriptCommandRequest(System.Nullable<System.Guid> id,string name,System.Nullable<bool> includeDeleted,System.Nullable<Capture.Core.Data.Contracts.Jobs.JobType> jobType)
		{
			this.Id = id;
			this.Name = name;
			this.IncludeDeleted = includeDeleted;
			this.JobType = jobType;
		}
		
		#endregion
	}
}
