/*
 * Marker attribute for a parameter that carries no data, only its presence.
 */
using System;

namespace ApiGenerator.Contracts.GenerationAttributes.Parameter
{
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
	public class Pipeline : Attribute
	{
	}
}
