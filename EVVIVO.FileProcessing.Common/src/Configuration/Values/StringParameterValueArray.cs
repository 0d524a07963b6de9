/*
 * A named string array held in ParameterList.StringArrayParameters.
 */
using System;
using System.Runtime.Serialization;

namespace EVVIVO.FileProcessing.Common.Configuration.Values
{
    [Serializable]
    [KnownType(typeof(StringParameterValueArray))]
    public class StringParameterValueArray : ParameterValue<string[]>
    {
    }
}
