/*
 * Removes a job script passed as a JobScript object together with a Permanent flag, in a request
 * tagged RemoveJobScriptByObject.
 */
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.RemoveJobScriptByObjectCommandRequest))]
    public class RemoveJobScriptByObjectCommandRequest : global::CoreService.ICommandRequest
	{
		public Capture.Core.Data.Api.Jobs.JobScript JobScript;
		public bool Permanent;		
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.RemoveJobScriptByObject;
		#region Constructors
		public RemoveJobScriptByObjectCommandRequest(Capture.Core.Data.Api.Jobs.JobScript jobScript,bool permanent)
		{
			// Only the reference is kept, so the request sees any changes the caller makes to that
			// JobScript before it is sent.
			this.JobScript = jobScript;
			this.Permanent = permanent;
		}
		
		#endregion
	}
}
