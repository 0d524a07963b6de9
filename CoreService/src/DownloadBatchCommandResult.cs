/*
 * Carries a DownloadBatch outcome whose payload is a byte array, and exposes it through
 * ICommandResult with the DownloadBatch command name.
 */
namespace CoreService
{
	using System;

	using Capture.Core.Data.Api.Configuration;
	using Capture.Core.Data.WorkItems;
	using Capture.Core.Data;
	using CoreServiceTypes.Common;

	using KL.Service.Registration.Extensions;

	[System.SerializableAttribute()]
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(DownloadBatchCommandResult))] 
	public class DownloadBatchCommandResult : ICommandResult 
	{
        public CoreServiceTypes.Common.DataOperationResult<byte[]> OperationResult;

		/// <summary>
		/// Interface callers see only the base OperationResult. The bytes are reached through the
		/// public field of this class.
		/// </summary>
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command
		{
			get => this._command;
			set => this._command = value;
		}

		private CommandName _command = CommandName.DownloadBatch;

		public DownloadBatchCommandResult(
            CoreServiceTypes.Common.DataOperationResult<byte[]> DownloadBatch)
		{
            this.OperationResult = DownloadBatch;
		}
	}
}
