/*
 * Updates a job script found by its nullable Id, carrying name, display name, script text and an
 * optional job type and scope, in a request tagged SetJobScriptById.
 */
using Capture.Core.Data.Contracts;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.SetJobScriptByIdCommandRequest))]
    public class SetJobScriptByIdCommandRequest : global::CoreService.ICommandRequest
	{
		public System.Nullable<System.Guid> Id;
		public string Name;
		public string DisplayName;
		public string ScriptBlock;
		/// <summary>
		/// JobType and JobScope are nullable here, while the add requests require both, so an
		/// update can leave either unset; the constructor stores all six arguments as given.
		/// </summary>
		public System.Nullable<Capture.Core.Data.Contracts.Jobs.JobType> JobType;
		public System.Nullable<Capture.Core.Data.Contracts.Jobs.JobScope> JobScope;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.SetJobScriptById;
		#region Constructors
		public SetJobScriptByIdCommandRequest(System.Nullable<System.Guid> id,string name,string displayName,string scriptBlock,System.Nullable<Capture.Core.Data.Contracts.Jobs.JobType> jobType,System.Nullable<Capture.Core.Data.Contracts.Jobs.JobScope> jobScope)
		{
			this.Id = id;
			this.Name = name;
			this.DisplayName = displayName;
			this.ScriptBlock = scriptBlock;
			this.JobType = jobType;
			this.JobScope = jobScope;
		}
		
		#endregion
	}
}
