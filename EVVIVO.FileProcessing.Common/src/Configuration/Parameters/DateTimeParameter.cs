/*
 * Date-and-time parameter type: one constructor takes an explicit default plus the descriptive
 * fields, and the other leaves everything at defaults. ConfigDefinition.BuildDefaultValues has no
 * branch for this type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EVVIVO.FileProcessing.Common.Configuration.Parameters
{
    [Serializable]
    [KnownType(typeof(DateTimeParameter))]
    [KnownType(typeof(Parameter<DateTime>))]
    public class DateTimeParameter : Parameter<DateTime>
    {
        public DateTimeParameter(DateTime defaultValue, string name, string displayName, string description = null, string groupName = null, int order = 0, Dictionary<string, string> metadata = null) : 
            base(defaultValue, name, displayName, description, groupName, order, metadata)
        {
        }

        public DateTimeParameter()
        {
        }
    }
}
