/*
 * Defines a string-valued parameter with an optional list of suggested options held in Options.
 * The full constructor passes the default value, name, display name, description and group to
 * Parameter<string> and keeps the options array as given. Nothing here checks the default against
 * the options, and the parameterless constructor leaves Options null.
 */
using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <inheritdoc />
    [Serializable]
    [KnownType(typeof(OptionableInputStringParameter))]
    [KnownType(typeof(Parameter<string>))]
    public class OptionableInputStringParameter : Parameter<string>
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
        public OptionableInputStringParameter(
            string[] options,
            string defaultValue,
            string name,
            string displayName,
            string description = null,
            string groupName = null) : base(defaultValue, name, displayName, description, groupName)
        {
            // The caller's array is kept by reference, not copied.
            Options = options;
        }

        /// <inheritdoc />
        public OptionableInputStringParameter()
        {
        }
    }
}
