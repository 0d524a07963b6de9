/*
 * Removes a job script identified by a nullable Id, with a Permanent flag, as a request tagged
 * RemoveJobScriptById.
 */
using Capture.Core.Data.Contracts;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    [Serializable]
    [KnownType(typeof(global::CoreService.RemoveJobScriptByIdCommandRequest))]
    public class RemoveJobScriptByIdCommandRequest : global::CoreService.ICommandRequest
	{
		public System.Nullable<System.Guid> Id;
		public bool Permanent;		
		/// <summary>
		/// Implemented explicitly, so the command tag is reachable only through an ICommandRequest
		/// reference, not through the class type itself.
		/// </summary>
		CommandName ICommandRequest.Command
		{
			get => _command;
			set => _command = value;
		}

		CommandName _command = CommandName.RemoveJobScriptById;
		#region Constructors
		public RemoveJobScriptByIdCommandRequest(System.Nullable<System.Guid> id,bool permanent)
		{
			this.Id = id;
			this.Permanent = permanent;
		}
		
		#endregion
	}
}
