/*
 * Parameter attribute recording the ApiTarget values passed to its constructor in a private
 * property.
 */
using System;

namespace ApiGenerator.Contracts.GenerationAttributes.Parameter
{
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
	public class Exclude : Attribute
	{
		ApiTarget[] _from { get; set; }

		private Exclude() { }

		public Exclude(params ApiTarget[] from)
		{
			_from = from;
		}
	}
}
