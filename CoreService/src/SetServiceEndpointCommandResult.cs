/*
 * Wraps the outcome of a SetServiceEndpoint command, a ServiceEndpoint inside a
 * DataOperationResult, so it can travel as a serializable ICommandResult.
 */
namespace CoreService
{
	using System;

	using Capture.Core.Data.Api.Configuration;
	using Capture.Core.Data.WorkItems;
	using Capture.Core.Data;
	using Capture.Core.Data.Api;
	using Capture.Core.Data.Configuration;

	using CoreServiceTypes.Common;

	using KL.Service.Registration.Extensions;

	[System.SerializableAttribute()]
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(SetServiceEndpointCommandResult))] 
	public class SetServiceEndpointCommandResult : ICommandResult 
	{
        public CoreServiceTypes.Common.DataOperationResult<Capture.Core.Data.Api.Configuration.ServiceEndpoint> OperationResult;

		/// <summary>
		/// Returns the stored result as its base OperationResult, so status can be checked without
		/// the ServiceEndpoint type.
		/// </summary>
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command
		{
			get => this._command;
			set => this._command = value;
		}

		/// <summary>
		/// Tags every new instance with SetServiceEndpoint; only the interface setter changes it.
		/// </summary>
		private CommandName _command = CommandName.SetServiceEndpoint;

		public SetServiceEndpointCommandResult(
            CoreServiceTypes.Common.DataOperationResult<Capture.Core.Data.Api.Configuration.ServiceEndpoint> SetServiceEndpoint)
		{
            this.OperationResult = SetServiceEndpoint;
		}
	}
}
