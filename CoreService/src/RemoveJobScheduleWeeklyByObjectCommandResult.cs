/*
 * Wraps the outcome of a RemoveJobScheduleWeeklyByObject command, a bool inside a
 * DataOperationResult, and exposes it through ICommandResult with its command name.
 */
namespace CoreService
{
	using System;

	using Capture.Core.Data.Api.Configuration;
	using Capture.Core.Data.WorkItems;
	using Capture.Core.Data;
	using Capture.Core.Data.Api;
	using Capture.Core.Data.Api.Jobs;

	using CoreServiceTypes.Common;

	using KL.Service.Registration.Extensions;

	[System.SerializableAttribute()]
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(RemoveJobScheduleWeeklyByObjectCommandResult))] 
	public class RemoveJobScheduleWeeklyByObjectCommandResult : ICommandResult 
	{
        public CoreServiceTypes.Common.DataOperationResult<bool> OperationResult;

		/// <summary>
		/// Returns the field as its base OperationResult, so status can be checked without reading
		/// the bool.
		/// </summary>
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command
		{
			get => this._command;
			set => this._command = value;
		}

		private CommandName _command = CommandName.RemoveJobScheduleWeeklyByObject;

		/// <summary>
		/// Stores the argument as it is. The command name comes from the initializer.
		/// </summary>
		public RemoveJobScheduleWeeklyByObjectCommandResult(
            CoreServiceTypes.Common.DataOperationResult<bool> RemoveJobScheduleWeeklyByObject)
		{
            this.OperationResult = RemoveJobScheduleWeeklyByObject;
		}
	}
}
