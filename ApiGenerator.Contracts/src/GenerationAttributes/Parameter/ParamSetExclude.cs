/*
 * Parameter attribute storing the parameter set names given to its constructor; AllowMultiple is
 * false, so all names go in one usage.
 */
using System;

namespace ApiGenerator.Contracts.GenerationAttributes.Parameter
{
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
	public class ParamSetExclude : Attribute
	{
		private string[] _paramSetMembership;

		private ParamSetExclude()
		{
		}

		public ParamSetExclude(params string[] parameterSet)
		{
			_paramSetMembership = parameterSet;
		}
	}
}
