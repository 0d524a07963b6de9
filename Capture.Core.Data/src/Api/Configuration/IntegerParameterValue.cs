/*
 * Named Int32 parameter value; Name and Value come from ParameterValue<Int32>, and the class adds
 * no members.
 */
using System;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Api.Configuration
{
    [Serializable()]
    [KnownType(typeof(IntegerParameterValue))]
    public class IntegerParameterValue : ParameterValue<Int32>
    {
        public IntegerParameterValue()
        {
        }
    }
}
