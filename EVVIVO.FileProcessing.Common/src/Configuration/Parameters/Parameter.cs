/*
 * Adds a typed default value to ParameterBase. The full constructor passes the descriptive fields
 * to the base and then sets DefaultValue. The parameterless constructor leaves DefaultValue at
 * default(T).
 */
using System;
using System.Collections.Generic;

namespace EVVIVO.FileProcessing.Common.Configuration.Parameters
{
    [Serializable]
    public abstract class Parameter<T> : ParameterBase, IParameter<T>
    {
        public T DefaultValue { get; set; }

        protected Parameter(T defaultValue, string name, string displayName, string description, string groupName, int order, Dictionary<string,string> metadata) : 
            base(name, displayName, description, groupName, order, metadata)
        {
            DefaultValue = defaultValue;
        }

        public Parameter()
        {
        }
    }
}
