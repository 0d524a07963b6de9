using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <inheritdoc />
    [Serializable]
    [KnownType(typeof(PasswordStringParameter))]
    [KnownType(typeof(Parameter<string>))]
    public class PasswordStringParameter : Parameter<string>
    {
        /// <inheritdoc />
        public PasswordStringParameter(
            string defaultValue,
            string name,
            string displayName,
            string description = null,
            string groupName = null) : base(defaultValue, name, displayName, description, groupName)
        {
        }

        /// <inheritdoc />
        public PasswordStringParameter()
        {
        }
    }
}
