using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <inheritdoc />
    [Serializable]
    [KnownType(typeof(BooleanParameter))]
    [KnownType(typeof(Parameter<bool>))]
    public class BooleanParameter : Parameter<bool>
    {
        /// <inheritdoc />
        public BooleanParameter(string name, string displayName, string description = null, string groupName = null)
            : base(false, name, displayName, description, groupName)
        {
        }

        /// <inheritdoc />
        public BooleanParameter()
        {
        }
    }
}
