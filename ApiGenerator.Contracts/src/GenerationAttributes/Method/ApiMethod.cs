/*
 * Method attribute carrying a Verb and a Noun, both optional named properties set where the
 * attribute is applied.
 */
using System;

namespace ApiGenerator.Contracts.GenerationAttributes.Method
{	
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
	public class ApiMethod : Attribute
	{
		public string Verb { get; set; }
		public string Noun { get; set; }
	}
}
