/*
 * A named integer value held in ParameterList.IntegerParameters.
 */
using System;
using System.Runtime.Serialization;

namespace EVVIVO.FileProcessing.Common.Configuration.Values
{
    [Serializable]
    [KnownType(typeof(IntegerParameterValue))]
    public class IntegerParameterValue : ParameterValue<int>
    {
    }
}
