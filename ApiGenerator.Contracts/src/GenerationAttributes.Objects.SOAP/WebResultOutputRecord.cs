/*
 * Defines the SOAP-serializable output record, a severity kind plus its text, which the result
 * converters build from ApiReturn records.
 */
using System.Runtime.Serialization;

namespace GenerationAttributes.Objects.SOAP
{
	[DataContract]
	public enum WebResultOutputRecordType
	{
		[EnumMember]Debug,
		[EnumMember]Verbose,
		[EnumMember]Error,
		[EnumMember]Warning,
	}

	[DataContract]
	public class WebResultOutputRecord
	{
		[DataMember]
		public WebResultOutputRecordType Type { get; set; }

		[DataMember]
		public string Payload { get; set; }

		/// <summary>
		/// Setting both fields requires the public constructor.
		/// </summary>
		private WebResultOutputRecord(){}

		public WebResultOutputRecord(WebResultOutputRecordType recordType, string payload)
		{
			Type = recordType;
			Payload = payload;
		}
	}
}
