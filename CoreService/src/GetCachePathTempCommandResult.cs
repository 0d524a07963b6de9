/*
 * Carries a GetCachePathTemp outcome whose payload is a string, and exposes it through
 * ICommandResult tagged with the GetCachePathTemp command.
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
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(GetCachePathTempCommandResult))] 
	public class GetCachePathTempCommandResult : ICommandResult 
	{
        public CoreServiceTypes.Common.DataOperationResult<string> OperationResult;

		/// <summary>
		/// Interface readers get only the status part. The string is read from the public field of
		/// this class.
		/// </summary>
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command
		{
			get => this._command;
			set => this._command = value;
		}

		private CommandName _command = CommandName.GetCachePathTemp;

		public GetCachePathTempCommandResult(
            CoreServiceTypes.Common.DataOperationResult<string> GetCachePathTemp)
		{
            this.OperationResult = GetCachePathTemp;
		}
	}
}
