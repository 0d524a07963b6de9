/*
 * Carries the outcome of a RemoveJobScheduleWeeklyById command, a DataOperationResult holding a
 * bool, as a serializable ICommandResult.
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
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(RemoveJobScheduleWeeklyByIdCommandResult))] 
	public class RemoveJobScheduleWeeklyByIdCommandResult : ICommandResult 
	{
        public CoreServiceTypes.Common.DataOperationResult<bool> OperationResult;

		/// <summary>
		/// Interface callers get the stored object typed as OperationResult. The bool payload needs
		/// the concrete class.
		/// </summary>
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command
		{
			get => this._command;
			set => this._command = value;
		}

		/// <summary>
		/// Tags each new instance with RemoveJobScheduleWeeklyById; only the interface setter can
		/// change it.
		/// </summary>
		private CommandName _command = CommandName.RemoveJobScheduleWeeklyById;

		public RemoveJobScheduleWeeklyByIdCommandResult(
            CoreServiceTypes.Common.DataOperationResult<bool> RemoveJobScheduleWeeklyById)
		{
            this.OperationResult = RemoveJobScheduleWeeklyById;
		}
	}
}
