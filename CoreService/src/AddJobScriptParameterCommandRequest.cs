/*
 * Bundles what is needed to add a job script with a typed parameter list: name, script text,
 * display name, job type and scope, the parameters, and two flags. It is tagged
 * AddJobScriptParameter and is the typed counterpart of
 * AddJobScriptSerializedParameterCommandRequest, which carries the parameters as a single string.
 */
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.Configuration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.AddJobScriptParameterCommandRequest))]
    public class AddJobScriptParameterCommandRequest : global::CoreService.ICommandRequest
	{
		public string Name;
		public string ScriptBlock;
		public string DisplayName;
		public Capture.Core.Data.Contracts.Jobs.JobType JobType;
		public Capture.Core.Data.Contracts.Jobs.JobScope JobScope;
		public System.Collections.Generic.List<Capture.Core.Data.Contracts.Configuration.ParameterBase> ParameterList;
		public bool IsChildScript;
		public bool UseLegacy;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.AddJobScriptParameter;
		#region Constructors
		public AddJobScriptParameterCommandRequest(string name,string scriptBlock,string displayName,Capture.Core.Data.Contracts.Jobs.JobType jobType,Capture.Core.Data.Contracts.Jobs.JobScope jobScope,System.Collections.Generic.List<Capture.Core.Data.Contracts.Configuration.ParameterBase> parameterList,bool isChildScript,bool useLegacy)
		{
			this.Name = name;
			this.ScriptBlock = scriptBlock;
			this.DisplayName = displayName;
			this.JobType = jobType;
			this.JobScope = jobScope;
			// The list is stored by reference, so the request and the caller share one list;
			// adding or removing parameters afterwards changes what the request carries.
			this.ParameterList = parameterList;
			this.IsChildScript = isChildScript;
			this.UseLegacy = useLegacy;
		}
		
		#endregion
	}
}
