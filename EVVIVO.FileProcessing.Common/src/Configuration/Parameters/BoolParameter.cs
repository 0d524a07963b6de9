/*
 * Boolean parameter type. The named constructor always passes false as the default, so a different
 * default must be set afterwards. The parameterless constructor leaves every field at its default.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EVVIVO.FileProcessing.Common.Configuration.Parameters
{
    [Serializable]
    [KnownType(typeof(BoolParameter))]
    [KnownType(typeof(Parameter<bool>))]
    public class BoolParameter : Parameter<bool>
    {
        public BoolParameter(string name, string displayName, string description = null, string groupName = null, int order = 0, Dictionary<string, string> metadata = null) :
            base(false, name, displayName, description, groupName, order, metadata)
        {            
        }

        public BoolParameter()
        {
        }
    }
}
