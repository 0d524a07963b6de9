/*
 * A named string value held in ParameterList.StringParameters.
 */
using System;
using System.Runtime.Serialization;

namespace EVVIVO.FileProcessing.Common.Configuration.Values
{
    [Serializable]
    [KnownType(typeof(StringParameterValue))]
    public class StringParameterValue : ParameterValue<string>
    {
    }
}
