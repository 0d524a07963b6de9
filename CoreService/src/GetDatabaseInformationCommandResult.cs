/*
 * Wraps the outcome of a GetDatabaseInformation command, an array of DatabaseInformation entries
 * inside a DataOperationResult, as a serializable ICommandResult.
 */
namespace CoreService
{
	using System;

	using Capture.Core.Data.Api.Configuration;
	using Capture.Core.Data.WorkItems;
	using Capture.Core.Data;
	using Capture.Core.Data.Api;
	using Capture.Core.Data.Configuration.Databases;

	using CoreServiceTypes.Common;

	using KL.Service.Registration.Extensions;

	[System.SerializableAttribute()]
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(GetDatabaseInformationCommandResult))] 
	public class GetDatabaseInformationCommandResult : ICommandResult 
	{
        public CoreServiceTypes.Common.DataOperationResult<Capture.Core.Data.Configuration.Databases.DatabaseInformation[]> OperationResult;

		/// <summary>
		/// Returns the stored result typed as OperationResult, so generic handlers can check it
		/// without knowing the array type.
		/// </summary>
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command
		{
			get => this._command;
			set => this._command = value;
		}

		private CommandName _command = CommandName.GetDatabaseInformation;

		/// <summary>
		/// Stores the reference it receives, so the array inside is shared with the caller rather
		/// than copied.
		/// </summary>
		public GetDatabaseInformationCommandResult(
            CoreServiceTypes.Common.DataOperationResult<Capture.Core.Data.Configuration.Databases.DatabaseInformation[]> GetDatabaseInformation)
		{
            this.OperationResult = GetDatabaseInformation;
		}
	}
}
