using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ApiGenerator.Contracts.Objects
{
	/// <summary>
	/// Result of API Invokation.
	/// Meant to be created by various layers (Methods, PowerShell, Remote, Web) to communicate with the next level above.
	/// </summary>
	[Serializable]
	public class ApiReturn<T> : ApiReturn
	{
		/// <summary>
		/// T payload of this ApiReturn
		/// </summary>
		public T Payload { get; set; }

		public ApiReturn() { }

		/// <summary>
		/// ApiReturn with T as specified payload
		/// </summary>
		/// <param name="payload">payload to place into instance</param>
		public ApiReturn(T payload)
		{
			Payload = payload;
		}
	}

	[Serializable]
	public class ApiReturn
	{
		/// <summary>
		/// A read-only wrapper over the live list, so later additions show through, but callers
		/// cannot add records through it.
		/// </summary>
		public ReadOnlyCollection<ApiReturnOutputRecord> OutputRecords
		{
			get
			{
				return _records.AsReadOnly();
			}
		}

		List<ApiReturnOutputRecord> _records = new List<ApiReturnOutputRecord>();

		/// <summary>
		/// Create a new ApiReturn with no set payload
		/// </summary>
		public ApiReturn() { }

		public void AddDebug(string debugInfo)
		{
			_records.Add(new ApiReturnOutputRecord(OutputRecordType.Debug, debugInfo));
		}

		public void AddVerbose(string verboseInfo)
		{
			_records.Add(new ApiReturnOutputRecord(OutputRecordType.Verbose, verboseInfo));
		}

		public void AddWarning(string warningInfo)
		{
			_records.Add(new ApiReturnOutputRecord(OutputRecordType.Warning, warningInfo));
		}

		/// <summary>
		/// Errors added here are always stored as Exceptions. The message becomes the new
		/// Exception's Message, and any given exception becomes its InnerException.
		/// </summary>
		public void AddError(string message, Exception exception = null)
		{
			if (exception != null)
			{
				_records.Add(new ApiReturnOutputRecord(OutputRecordType.Error, new Exception(message, exception)));
				return;
			}
			_records.Add(new ApiReturnOutputRecord(OutputRecordType.Error, new Exception(message)));
		}

		public void AddError(Exception exception)
		{
			_records.Add(new ApiReturnOutputRecord(OutputRecordType.Error, exception));
		}

		/// <summary>
		/// A single-argument call binds here rather than to the optional-parameter overload. The
		/// explicit null below picks the two-argument form, so this does not call itself.
		/// </summary>
		public void AddError(string message)
		{
			AddError(message, null);
		}

		/// <summary>
		/// Appends the records as given, in order, without checking their payload types.
		/// </summary>
		public void AppendOutputRecords(IEnumerable<ApiReturnOutputRecord> records)
		{
			_records.AddRange(records);
		}

		public bool HasDebug()
		{
			return _records.Any(r => r.Type == OutputRecordType.Debug);
		}

		public bool HasVerbose()
		{
			return _records.Any(r => r.Type == OutputRecordType.Verbose);
		}

		public bool HasWarning()
		{
			return _records.Any(r => r.Type == OutputRecordType.Warning);
		}

		public bool HasError()
		{
			return _records.Any(r => r.Type == OutputRecordType.Error);
		}
	}
}
