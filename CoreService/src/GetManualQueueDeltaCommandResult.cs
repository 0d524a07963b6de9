/*
 * Carries the outcome of a GetManualQueueDelta command, a ManualQueueDelta payload, and exposes it
 * with its command name through ICommandResult.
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
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(GetManualQueueDeltaCommandResult))] 
	public class GetManualQueueDeltaCommandResult : ICommandResult 
	{
        public CoreServiceTypes.Common.DataOperationResult<Capture.Core.Data.WorkItems.ManualQueueDelta> OperationResult;

		/// <summary>
		/// Interface callers receive the stored object as an OperationResult. The ManualQueueDelta
		/// is read through the concrete field.
		/// </summary>
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command
		{
			get => this._command;
			set => this._command = value;
		}

		private CommandName _command = CommandName.GetManualQueueDelta;

		/// <summary>
		/// Stores the argument unchanged, null included.
		/// </summary>
		public GetManualQueueDeltaCommandResult(
            CoreServiceTypes.Common.DataOperationResult<Capture.Core.Data.WorkItems.ManualQueueDelta> GetManualQueueDelta)
		{
            this.OperationResult = GetManualQueueDelta;
		}
	}
}
