/*
 * Defines the serializable base for activity parameters: ParameterBase holds name, display,
 * description and group text, and Parameter<T> adds a typed default value. Both are abstract, so
 * only subclasses are instantiated. Each also has a public parameterless constructor, so an
 * instance can be built empty and filled through its setters.
 */
using System;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Contracts.Configuration
{
    [KnownType(typeof(ParameterBase))]
    [Serializable]
    public abstract class ParameterBase
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string GroupName { get; set; }

        protected ParameterBase(string name, string displayName, string description = null, string groupName = null)
        {
            Name = name;
            DisplayName = displayName;
            Description = description;
            GroupName = groupName;
        }

        public ParameterBase()
        {
        }
    }

    [Serializable]
    public abstract class Parameter<T> : ParameterBase
    {
        public T DefaultValue { get; set; }

        /// <summary>
        /// Passes the four text values to ParameterBase; description and groupName have no defaults
        /// here, unlike in the base constructor.
        /// </summary>
        protected Parameter(T defaultValue, string name, string displayName, string description, string groupName)
            : base(name, displayName, description, groupName)
        {
            DefaultValue = defaultValue;
        }

        public Parameter()
        {
        }
    }
}
