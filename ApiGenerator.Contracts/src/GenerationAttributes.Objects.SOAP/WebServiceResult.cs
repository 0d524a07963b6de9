/*
 * Carries a typed payload together with SOAP output records built from an ApiReturn<T>.
 * ConvertFromApiReturn copies the payload, then walks the output records in order and appends one
 * WebResultOutputRecord for each of the four record types to the Records list inherited from
 * WebServiceResultBase.
 */
using System.Runtime.Serialization;
using ApiGenerator.Contracts.Objects;

namespace GenerationAttributes.Objects.SOAP
{
	[DataContract(Name = @"WebServiceResult{0}")]
	public class WebServiceResult<T> : WebServiceResultBase
	{
		[DataMember]
		public T Payload { get; set; }

		public WebServiceResult()
		{
		}

		public WebServiceResult(T payload)
		{
			Payload = payload;
		}

		public static WebServiceResult<T> ConvertFromApiReturn(ApiReturn<T> apirtn)
		{
			var converted = new WebServiceResult<T>(apirtn.Payload);
			foreach (var record in apirtn.OutputRecords)
			{
				if (record.Type == OutputRecordType.Error)
				{
					// ApiReturn.AddError stores Exception payloads, so these are flattened to
					// their ToString text; any other error payload is cast to string.
					if (record.Payload is System.Exception)
					{
						converted.Records.Add(new WebResultOutputRecord(WebResultOutputRecordType.Error, ((System.Exception)record.Payload).ToString()));
					} else
					{
						converted.Records.Add(new WebResultOutputRecord(WebResultOutputRecordType.Error, (string)record.Payload));
					}
				}

				if(record.Type == OutputRecordType.Verbose)
				{
					// Verbose, Debug and Warning payloads are cast directly to string.
					converted.Records.Add(new WebResultOutputRecord(WebResultOutputRecordType.Verbose, (string)record.Payload));
				}

				if (record.Type == OutputRecordType.Debug)
				{
					converted.Records.Add(new WebResultOutputRecord(WebResultOutputRecordType.Debug, (string)record.Payload));
				}

				if(record.Type == OutputRecordType.Warning)
				{
					converted.Records.Add(new WebResultOutputRecord(WebResultOutputRecordType.Warning, (string)record.Payload));
				}
			}

			return converted;
		}
	}
}
