namespace ApiGenerator.Contracts.Objects
{
	public static class GenerateApiHelper
	{
		/// <summary>
		/// Payload of an optional parameter, or the default when it was left out
		/// </summary>
		public static T GetApiParameterValue<T>(this ApiParameter<T> parameter, T defaultValue = default(T))
		{
			// A null parameter yields the default in the same way as one without a value.
			return parameter != null && parameter.HasValue ? parameter.Payload : defaultValue;
		}

		/// <summary>
		/// Same result as GetApiParameterValue; the two must stay in step.
		/// </summary>
		public static T GetValue<T>(this ApiParameter<T> parameter, T defaultValue = default(T))
		{
			return parameter.GetApiParameterValue(defaultValue);
		}

		public static bool HasErrors(this ApiReturn apiReturn)
		{
			return apiReturn.HasError();
		}
	}
}
