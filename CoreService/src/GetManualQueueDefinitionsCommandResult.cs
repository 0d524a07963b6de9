/*
 * Wraps a GetManualQueueDefinitions outcome, a list of ActivityDefinition items inside a
 * DataOperationResult, so it can travel as a serializable ICommandResult.
 */
namespace CoreService
{
	using System;
	using System.Collections.Generic;

	using Capture.Core.Data.Api.Configuration;
	using Capture.Core.Data.WorkItems;
	using Capture.Core.Data;
	using CoreServiceTypes.Common;

	using KL.Service.Registration.Extensions;

	[System.SerializableAttribute()]
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(GetManualQueueDefinitionsCommandResult))] 
	public class GetManualQueueDefinitionsCommandResult : ICommandResult 
	{
        public CoreServiceTypes.Common.DataOperationResult<System.Collections.Generic.List<Capture.Core.Data.Api.Configuration.ActivityDefinition>> OperationResult;

		/// <summary>
		/// Exposes the stored result as a plain OperationResult, leaving the definition list
		/// reachable only through the public field.
		/// </summary>
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command
		{
			get => this._command;
			set => this._command = value;
		}

		/// <summary>
		/// Set to GetManualQueueDefinitions for each instance; the interface setter can replace it
		/// later.
		/// </summary>
		private CommandName _command = CommandName.GetManualQueueDefinitions;

		public GetManualQueueDefinitionsCommandResult(
            CoreServiceTypes.Common.DataOperationResult<System.Collections.Generic.List<Capture.Core.Data.Api.Configuration.ActivityDefinition>> GetManualQueueDefinitions)
		{
            this.OperationResult = GetManualQueueDefinitions;
		}
	}
}
