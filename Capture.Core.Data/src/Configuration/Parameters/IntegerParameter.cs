using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <inheritdoc />
    [Serializable]
    [KnownType(typeof(IntegerParameter))]
    [KnownType(typeof(Parameter<int>))]
    public class IntegerParameter : Parameter<int>
    {
        /// <inheritdoc />
        public IntegerParameter(
            int defaultValue,
            string name,
            string displayName,
            string description = null,
            string groupName = null) : base(defaultValue, name, displayName, description, groupName)
        {
        }

        /// <inheritdoc />
        public IntegerParameter()
        {
        }
    }
}
