/*
 * Carries the outcome of a SetRole command, a Role inside a DataOperationResult, and exposes it
 * through ICommandResult named SetRole.
 */
namespace CoreService
{
	using System;

	using Capture.Core.Data.Api.Configuration;
	using Capture.Core.Data.WorkItems;
	using Capture.Core.Data;
	using Capture.Core.Data.Api;

	using CoreServiceTypes.Common;

	using KL.Service.Registration.Extensions;

	[System.SerializableAttribute()]
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(SetRoleCommandResult))] 
	public class SetRoleCommandResult : ICommandResult 
	{
        public CoreServiceTypes.Common.DataOperationResult<Capture.Core.Data.Api.Configuration.Role> OperationResult;

		/// <summary>
		/// Interface readers get the stored object typed as OperationResult. The Role itself needs
		/// the concrete class.
		/// </summary>
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command
		{
			get => this._command;
			set => this._command = value;
		}

		private CommandName _command = CommandName.SetRole;

		/// <summary>
		/// Keeps the given reference without copying it.
		/// </summary>
		public SetRoleCommandResult(
            CoreServiceTypes.Common.DataOperationResult<Capture.Core.Data.Api.Configuration.Role> SetRole)
		{
            this.OperationResult = SetRole;
		}
	}
}
