/*
 * Carries only a list of ParameterBase items, with no script id or name, in a request tagged
 * SetJobScriptParameter.
 */
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.Configuration;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.SetJobScriptParameterCommandRequest))]
    public class SetJobScriptParameterCommandRequest : global::CoreService.ICommandRequest
	{
		public System.Collections.Generic.List<Capture.Core.Data.Contracts.Configuration.ParameterBase> ParameterList;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.SetJobScriptParameter;
		#region Constructors
		public SetJobScriptParameterCommandRequest(System.Collections.Generic.List<Capture.Core.Data.Contracts.Configuration.ParameterBase> parameterList)
		{
			// The caller's list is stored, not copied, so the request and caller share it, and an
			// empty or null list is passed through unchanged.
			this.ParameterList = parameterList;
		}
		
		#endregion
	}
}
