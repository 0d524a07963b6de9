/*
 * Holds the list of SOAP output records and converts an ApiReturn without a payload into that
 * form. ConvertFromApiReturn keeps the order of apirtn.OutputRecords and maps each of the four
 * record types to the matching WebResultOutputRecordType. Records starts as an empty list, so an
 * ApiReturn with no records yields an empty, non-null list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ApiGenerator.Contracts.Objects;

namespace GenerationAttributes.Objects.SOAP
{

	[DataContract(Name = @"WebServiceResultBase")]
	public class WebServiceResultBase
	{
		[DataMember]
		public List<WebResultOutputRecord> Records = new List<WebResultOutputRecord>();

		public static WebServiceResultBase ConvertFromApiReturn(ApiReturn apirtn)
		{
			var converted = new WebServiceResultBase();
			foreach (var record in apirtn.OutputRecords)
			{
				if (record.Type == OutputRecordType.Error)
				{
					// An Exception payload is sent as its ToString text, which includes the
					// message, stack trace and inner exceptions; other error payloads are cast to
					// string.
					if (record.Payload is System.Exception)
					{
						converted.Records.Add(new WebResultOutputRecord(WebResultOutputRecordType.Error, ((System.Exception)record.Payload).ToString()));
					} else
					{
						converted.Records.Add(new WebResultOutputRecord(WebResultOutputRecordType.Error, (string)record.Payload));
					}
				}

				if (record.Type == OutputRecordType.Verbose)
				{
					converted.Records.Add(new WebResultOutputRecord(WebResultOutputRecordType.Verbose, (string)record.Payload));
				}

				if (record.Type == OutputRecordType.Debug)
				{
					converted.Records.Add(new WebResultOutputRecord(WebResultOutputRecordType.Debug, (string)record.Payload));
				}

				if (record.Type == OutputRecordType.Warning)
				{
					converted.Records.Add(new WebResultOutputRecord(WebResultOutputRecordType.Warning, (string)record.Payload));
				}
			}

			return converted;
		}
	}
}
