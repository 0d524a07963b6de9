/*
 * Method attribute naming a parameter set through its settable ParamSet property.
 */
using System;

namespace ApiGenerator.Contracts.GenerationAttributes.Method
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
	public class DefaultParamSet : Attribute
	{
		public string ParamSet { get; set; }
	}
}
