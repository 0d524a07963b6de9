/*
 * Named Boolean parameter value; Name and Value come from ParameterValue<Boolean>, and the class
 * adds no members.
 */
using System;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Api.Configuration
{
    [Serializable()]
    [KnownType(typeof(BooleanParameterValue))]
    public class BooleanParameterValue : ParameterValue<Boolean>
    {
        public BooleanParameterValue()
        {
        }
    }
}
