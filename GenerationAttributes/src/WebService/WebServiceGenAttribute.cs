/*
 * Marks a class with an attribute that has no settings or data.
 */
using System;

namespace GenerationAttributes.WebService
{
    [AttributeUsage(AttributeTargets.Class)]
    public class WebServiceGenAttribute : Attribute
    {
        public WebServiceGenAttribute()
        {
        }
    }
}
