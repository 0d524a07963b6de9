using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <inheritdoc />
    [Serializable]
    [KnownType(typeof(DateTimeParameter))]
    [KnownType(typeof(Parameter<DateTime>))]
    public class DateTimeParameter : Parameter<DateTime>
    {
        /// <inheritdoc />
        public DateTimeParameter(
            DateTime defaultValue,
            string name,
            string displayName,
            string description = null,
            string groupName = null) : base(defaultValue, name, displayName, description, groupName)
        {
        }

        /// <inheritdoc />
        public DateTimeParameter()
        {
        }
    }
}
