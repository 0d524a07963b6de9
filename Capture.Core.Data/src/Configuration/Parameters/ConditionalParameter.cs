/*
 * Defines a string-valued parameter that also carries two arrays of ConditionalOption name/value
 * pairs, one offered as prefix conditions and one as postfix conditions. The full constructor
 * passes the default value, name, display name, description and group to Parameter<string> and
 * stores both arrays as given. The parameterless constructor leaves both arrays null.
 */
using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Configuration.Parameters.ParameterHelpers;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <inheritdoc />
    [Serializable]
    [KnownType(typeof(ConditionalParameter))]
    [KnownType(typeof(Parameter<string>))]
    public class ConditionalParameter : Parameter<string>
    {
        /// <summary>
        /// The available options to use as prefix conditions
        /// </summary>
        public ConditionalOption[] PreFixOptions
        {
            get;
            set;
        }

        /// <summary>
        /// The available options to use as postfix conditions
        /// </summary>
        public ConditionalOption[] PostFixOptions
        {
            get;
            set;
        }

        /// <inheritdoc />
        public ConditionalParameter(
            ConditionalOption[] preFixOptions,
            ConditionalOption[] postFixOptions,
            string defaultValue,
            string name,
            string displayName,
            string description = null,
            string groupName = null) : base(defaultValue, name, displayName, description, groupName)
        {
            // The arrays are stored by reference, not copied, so later changes the caller makes to
            // them show through here.
            PreFixOptions = preFixOptions;
            PostFixOptions = postFixOptions;
        }

        /// <inheritdoc />
        public ConditionalParameter()
        {
        }
    }
}
