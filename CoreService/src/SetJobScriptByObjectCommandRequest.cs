/*
 * Updates a job script by sending the whole JobScript object, tagged SetJobScriptByObject.
 */
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.SetJobScriptByObjectCommandRequest))]
    public class SetJobScriptByObjectCommandRequest : global::CoreService.ICommandRequest
	{
		public Capture.Core.Data.Api.Jobs.JobScript JobScript;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.SetJobScriptByObject;
		#region Constructors
		public SetJobScriptByObjectCommandRequest(Capture.Core.Data.Api.Jobs.JobScript jobScript)
		{
			// The reference is stored as is, so later edits the caller makes to that JobScript
			// show up in this request.
			this.JobScript = jobScript;
		}
		
		#endregion
	}
}
