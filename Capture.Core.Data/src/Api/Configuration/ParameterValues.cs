/*
 * Generic pair of a parameter name and a typed value, serving as the base of the typed parameter
 * value classes.
 */
using System;
using Newtonsoft.Json;
using Capture.Core.Data.Exceptions;

namespace Capture.Core.Data.Api.Configuration
{
    [Serializable()]
    public class ParameterValue<T>
    {
        public String Name { get; set; }
        public T Value { get; set; }
    }
}
