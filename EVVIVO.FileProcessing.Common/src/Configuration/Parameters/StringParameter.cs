/*
 * String parameter type that forwards an explicit default and the descriptive fields to
 * Parameter<string>. The parameterless constructor leaves the default and the other strings null.
 * Enum settings are built on this type too.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EVVIVO.FileProcessing.Common.Configuration.Parameters
{
    [Serializable]
    [KnownType(typeof(StringParameter))]
    [KnownType(typeof(Parameter<string>))]
    public class StringParameter : Parameter<string>
    {
        public StringParameter(string defaultValue, string name, string displayName, string description = null, string groupName = null, int order = 0, Dictionary<string, string> metadata = null) :
            base(defaultValue, name, displayName, description, groupName, order, metadata)
        {           
        }

        public StringParameter()
        {
        }
    }
}
