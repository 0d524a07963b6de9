/*
 * Parameter attribute storing the names of the parameter sets listed in its constructor, allowed
 * once per parameter.
 */
using System;

namespace ApiGenerator.Contracts.GenerationAttributes.Parameter
{
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
	public class ParamSet : Attribute
	{
		private string[] _paramSetMembership;

		private ParamSet()
		{
		}

		public ParamSet(params string[] parameterSet)
		{
			_paramSetMembership = parameterSet;
		}
	}
}
