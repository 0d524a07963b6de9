/*
 * Holds no data fields, only the SetJobScriptSerializedParameter tag, so the parameterless
 * constructor is all a caller needs before sending it.
 */
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.SetJobScriptSerializedParameterCommandRequest))]
    public class SetJobScriptSerializedParameterCommandRequest : global::CoreService.ICommandRequest
	{		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.SetJobScriptSerializedParameter;
		#region Constructors
		public SetJobScriptSerializedParameterCommandRequest()
		{
		}
		
		#endregion
	}
}
