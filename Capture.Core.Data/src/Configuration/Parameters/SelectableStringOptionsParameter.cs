/*
 * Defines a parameter whose value is a string array, with Options listing the strings that may be
 * selected. The full constructor passes the default selection, name, display name, description and
 * group to Parameter<string[]> and stores the options. Nothing here checks that the default
 * entries appear in Options.
 */
using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <inheritdoc />
    [Serializable]
    [KnownType(typeof(SelectableStringOptionsParameter))]
    [KnownType(typeof(Parameter<string[]>))]
    public class SelectableStringOptionsParameter : Parameter<string[]>
    {
        /// <inheritdoc />
        public SelectableStringOptionsParameter(
            string[] options,
            string[] defaultValue,
            string name,
            string displayName,
            string description = null,
            string groupName = null) : base(defaultValue, name, displayName, description, groupName)
        {
            // The options array is kept by reference, not copied, and stays null when the
            // parameterless constructor is used.
            Options = options;
        }

        /// <inheritdoc />
        public SelectableStringOptionsParameter()
        {
        }

        /// <summary>
        /// A string array to act as available options for selection
        /// </summary>
        public string[] Options
        {
            get;
            set;
        }
    }
}
