/*
 * Holds the Exclude flag shared by every WebParam<T>, serialized as a data member.
 */
using System;
using System.Runtime.Serialization;

namespace GenerationAttributes.Objects.SOAP
{
	[Serializable]
	[DataContract(Name = @"WebParamBase")]
	public abstract class WebParamBase
	{
		[DataMember]
		public bool Exclude { get; set; }
	}
}
