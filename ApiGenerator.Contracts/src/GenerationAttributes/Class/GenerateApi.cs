/*
 * Marks a class for API generation, storing the ApiTarget values passed as constructor arguments.
 */
using System;

namespace ApiGenerator.Contracts.GenerationAttributes.Class
{

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class GenerateApi : Attribute
	{
		ApiTarget[] _api;

		private GenerateApi()
		{
		}

		public GenerateApi(params ApiTarget[] apiTargets)
		{
			_api = apiTargets;
		}
	}
}
