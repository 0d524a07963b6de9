using System;

namespace ApiGenerator.Contracts.Objects
{
	/// <summary>
	/// Same member order as WebResultOutputRecordType, but conversion maps by name.
	/// </summary>
	[Serializable]
	public enum OutputRecordType
	{
		Debug,
		Verbose,
		Error,
		Warning
	}

	/// <summary>
	/// Payload is an Exception for errors added through ApiReturn.AddError and a string for the
	/// other record types. The SOAP conversion casts on that basis.
	/// </summary>
	[Serializable]
	public class ApiReturnOutputRecord
	{
		/// <summary>
		/// Type of message
		/// </summary>
		public OutputRecordType Type { get; set; }

		/// <summary>
		/// Data
		/// </summary>
		public object Payload { get; set; }

		/// <summary>
		/// Creates a new Output record
		/// </summary>
		public ApiReturnOutputRecord() { }

		/// <summary>
		/// Creates a new Output Record with a message and record type
		/// </summary>
		/// <param name="recordType">Log type of record</param>
		/// <param name="payload">Log Message</param>
		public ApiReturnOutputRecord(OutputRecordType recordType, object payload)
		{
			Type = recordType;
			Payload = payload;
		}
	}
}
