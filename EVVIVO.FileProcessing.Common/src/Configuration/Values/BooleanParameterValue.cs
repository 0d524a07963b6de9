/*
 * A named boolean value held in ParameterList.BooleanParameters.
 */
using System;
using System.Runtime.Serialization;

namespace EVVIVO.FileProcessing.Common.Configuration.Values
{
    [Serializable]
    [KnownType(typeof(BooleanParameterValue))]
    public class BooleanParameterValue : ParameterValue<bool>
    {
    }
}
