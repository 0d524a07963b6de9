/*
 * Named string parameter value; Name and Value come from ParameterValue<String>, and the class
 * adds no members.
 */
using System;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Api.Configuration
{
    [Serializable()]
    [KnownType(typeof(StringParameterValue))]
    public class StringParameterValue : ParameterValue<String>
    {
        public StringParameterValue()
        {
        }
    }
}
