/*
 * Wraps an optional parameter value with a HasValue flag. The payload constructor and the implicit
 * conversion from T set the flag true, while None and the parameterless constructor leave it
 * false.
 */
using System;

namespace ApiGenerator.Contracts.Objects
{
	[Serializable]
	public class ApiParameter<T>
	{
		public bool HasValue = false;
		T _payload = default(T);

		public T Payload {
			get
			{ 
				return _payload;
			}
			set
			{
				_payload = value;
			}
		}

		public ApiParameter() { }

		public ApiParameter(T payload)
		{
			Payload = payload;
			HasValue = true;
		}

		public static implicit operator ApiParameter<T>(T value)
		{
			return new ApiParameter<T>(value)
			{
				HasValue = true
			};
		}

		public static ApiParameter<T> None()
		{
			return new ApiParameter<T>
			{
				HasValue = false
			};
		}
	}
}
