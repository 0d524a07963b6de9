/*
 * Marks a method parameter with an attribute that holds no data.
 */
using System;

namespace GenerationAttributes.WebService
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public class WebParamAttribute : Attribute
    {
        public WebParamAttribute()
        {
        }
    }
}
