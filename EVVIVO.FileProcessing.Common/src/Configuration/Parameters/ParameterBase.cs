/*
 * Untyped root of all parameters, holding name, display text, description, group, order and
 * metadata as settable properties, so a single list such as ConfigDefinition.Parameters can mix
 * typed parameters. The full constructor copies each argument as given; the parameterless one
 * leaves the strings and Metadata null and Order at 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EVVIVO.FileProcessing.Common.Configuration.Parameters
{
    [Serializable]
    [KnownType(typeof(ParameterBase))]
    public abstract class ParameterBase
    {
        protected ParameterBase(string name, string displayName, string description = null, string groupName = null, int order = 0, Dictionary<string,string> metadata = null)
        {
            Name = name;
            DisplayName = displayName;
            Description = description;
            GroupName = groupName;
            Order = order;
            Metadata = metadata;
        }

        public ParameterBase()
        {
        }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string GroupName { get; set; }
        public int Order { get; set; }
        public Dictionary<string, string> Metadata { get; set; }
    }    
}
