/*
 * Marks a class with an attribute that holds no data.
 */
using System;

namespace GenerationAttributes.PSCmdlet
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PSCmdletGenAttribute : Attribute
    {
        public PSCmdletGenAttribute() { }
    }
}
