/*
 * Defines a string-valued parameter whose Options array lists its possible values. The full
 * constructor passes the default value, name, display name, description and group to
 * Parameter<string> and stores the options unchanged. Nothing here requires the default to be one
 * of them, and the parameterless constructor leaves Options null.
 */
using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <inheritdoc />
    [Serializable]
    [KnownType(typeof(OptionableStringParameter))]
    [KnownType(typeof(Parameter<string>))]
    public class OptionableStringParameter : Parameter<string>
    {
        /// <summary>
        /// Optional possible options for this string parameter
        /// </summary>
        public string[] Options
        {
            get;
            set;
        }

        /// <inheritdoc />
        public OptionableStringParameter(
            string[] options,
            string defaultValue,
            string name,
            string displayName,
            string description = null,
            string groupName = null) : base(defaultValue, name, displayName, description, groupName)
        {
            // Stores the caller's array itself; later edits to it affect this parameter.
            Options = options;
        }

        /// <inheritdoc />
        public OptionableStringParameter()
        {
        }
    }
}
