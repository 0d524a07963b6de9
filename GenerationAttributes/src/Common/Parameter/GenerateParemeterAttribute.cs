/*
 * Marks a constructor with verb strings; the params array is stored as passed, so giving no verbs
 * yields an empty array.
 */
using System;

namespace GenerationAttributes.Common.Parameter
{
    [AttributeUsage(AttributeTargets.Constructor)]
    public class GenerateParameterAttribute : Attribute
    {
        public string[] Verb { get; set; }
        public GenerateParameterAttribute(params string[] verb)
        {
            Verb = verb;
        }
    }
}
