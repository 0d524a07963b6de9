/*
 * Wraps one SOAP parameter value, or marks the parameter as left out through None, which leaves
 * Payload at its default.
 */
using System;
using System.Runtime.Serialization;

namespace GenerationAttributes.Objects.SOAP
{
	[Serializable]
	[DataContract(Name = @"WebParam{0}")]
	public class WebParam<T> : WebParamBase
	{
		[DataMember]
		public T Payload { get; set; }

		private WebParam()
		{
		}

		private WebParam(T value)
		{
			Payload = value;
		}

		/// <summary>
		/// Any T converts implicitly, so passing a plain value produces a wrapper with Exclude
		/// false.
		/// </summary>
		public static implicit operator WebParam<T>(T value)
		{
			return new WebParam<T>(value)
			{
				Exclude = false
			};
		}

		public static WebParam<T> None()
		{
			return new WebParam<T>
			{
				Exclude = true
			};
		}
	}
}
