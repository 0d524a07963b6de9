/*
 * Holds the version string returned by a GetVersion command and fits it into ICommandResult
 * alongside the other command results.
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
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(GetVersionCommandResult))] 
	public class GetVersionCommandResult : ICommandResult 
	{
        public string OperationResult;

		/// <summary>
		/// The field is a string, but this builds a new default OperationResult on every read, so
		/// interface callers never see the version text.
		/// </summary>
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => new CoreServiceTypes.Common.OperationResult();
		CommandName ICommandResult.Command
		{
			get => this._command;
			set => this._command = value;
		}

		private CommandName _command = CommandName.GetVersion;

		public GetVersionCommandResult(
            string GetVersion)
		{
            this.OperationResult = GetVersion;
		}
	}
}
