/*
 * Parameter attribute holding an integer Numeral, set by the constructor or as a named property,
 * and 0 when neither is used.
 */
using System;

namespace ApiGenerator.Contracts.GenerationAttributes.Parameter
{
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
	public class Position : Attribute
	{
		public int Numeral { get; set; }

		public Position() { }

		public Position(int numeral)
		{
			Numeral = numeral;
		}
	}
}
