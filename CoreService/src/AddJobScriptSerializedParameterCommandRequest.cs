/*
 * Has the same shape as the typed parameter request for adding a job script, except the parameters
 * arrive as one ParameterDefinition string instead of a list of ParameterBase objects; tagged
 * AddJobScriptSerializedParameter.
 */
using Capture.Core.Data.Contracts;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.AddJobScriptSerializedParameterCommandRequest))]
    public class AddJobScriptSerializedParameterCommandRequest : global::CoreService.ICommandRequest
	{
		public string Name;
		public string ScriptBlock;
		public string DisplayName;
		public Capture.Core.Data.Contracts.Jobs.JobType JobType;
		public Capture.Core.Data.Contracts.Jobs.JobScope JobScope;
		public string ParameterDefinition;
		/// <summary>
		/// These two flags are plain bools rather than nullable, so the request cannot leave them
		/// unset; a caller always sends either true or false for each.
		/// </summary>
		public bool IsChildScript;
		public bool UseLegacy;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.AddJobScriptSerializedParameter;
		#region Constructors
		public AddJobScriptSerializedParameterCommandRequest(string name,string scriptBlock,string displayName,Capture.Core.Data.Contracts.Jobs.JobType jobType,Capture.Core.Data.Contracts.Jobs.JobScope jobScope,string parameterDefinition,bool isChildScript,bool useLegacy)
		{
			this.Name = name;
			this.ScriptBlock = scriptBlock;
			this.DisplayName = displayName;
			this.JobType = jobType;
			this.JobScope = jobScope;
			this.ParameterDefinition = parameterDefinition;
			this.IsChildScript = isChildScript;
			this.UseLegacy = useLegacy;
		}
		
		#endregion
	}
}
