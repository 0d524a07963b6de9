/*
 * Carries the outcome of a TryGetManualBatch command, a Batch work item inside a
 * DataOperationResult, and exposes it through ICommandResult with its command name.
 */
namespace CoreService
{
	using System;

	using Capture.Core.Data.Api.Configuration;
	using Capture.Core.Data.WorkItems;
	using Capture.Core.Data;
	using Capture.Core.Data.Api;
	using Capture.Core.Data.Api.WorkItems;

	using CoreServiceTypes.Common;

	using KL.Service.Registration.Extensions;

	[System.SerializableAttribute()]
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(TryGetManualBatchCommandResult))] 
	public class TryGetManualBatchCommandResult : ICommandResult 
	{
        public CoreServiceTypes.Common.DataOperationResult<Capture.Core.Data.Api.WorkItems.Batch> OperationResult;

		/// <summary>
		/// Interface callers see the stored object as a plain OperationResult. The Batch is read
		/// through the public field.
		/// </summary>
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command
		{
			get => this._command;
			set => this._command = value;
		}

		/// <summary>
		/// The default name for each instance.
		/// </summary>
		private CommandName _command = CommandName.TryGetManualBatch;

		public TryGetManualBatchCommandResult(
            CoreServiceTypes.Common.DataOperationResult<Capture.Core.Data.Api.WorkItems.Batch> TryGetManualBatch)
		{
            this.OperationResult = TryGetManualBatch;
		}
	}
}
