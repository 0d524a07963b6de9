using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <summary>
    /// Parameter that represents a string that must adhere to a Regex pattern
    /// </summary>
    [Serializable]
    [KnownType(typeof(RegexStringParameter))]
    [KnownType(typeof(Parameter<string>))]
    public class RegexStringParameter : Parameter<string>
    {
        /// <summary>
        /// The Regex pattern that this string must match
        /// </summary>
        public string RegexValue;

        /// <inheritdoc />
        public RegexStringParameter(
            string regexValue,
            string defaultValue,
            string name,
            string displayName,
            string description = null,
            string groupName = null) : base(defaultValue, name, displayName, description, groupName)
        {

            // The pattern is stored as plain text and is not compiled or validated here, and
            // defaultValue is not matched against it. A bad pattern only surfaces where it is
            // used.
            RegexValue = regexValue;
        }

        /// <inheritdoc />
        public RegexStringParameter()
        {
        }
    }
}
