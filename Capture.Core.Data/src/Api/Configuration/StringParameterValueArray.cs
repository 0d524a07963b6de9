/*
 * Named parameter whose value is a list of StringParameterValue items, each with its own name and
 * string; the class adds no members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Api.Configuration
{
    [Serializable()]
    [KnownType(typeof(StringParameterValueArray))]
    public class StringParameterValueArray : ParameterValue<List<StringParameterValue>>
    {
        public StringParameterValueArray()
        {
        }
    }
}
