/*
 * Defines an integer parameter bounded by MinValue and MaxValue. The full constructor passes the
 * default value, name, display name, description and group to Parameter<int> and stores both
 * bounds without checking their order or the default against them. The parameterless constructor
 * leaves both bounds at zero.
 */
using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <inheritdoc />
    [Serializable]
    [KnownType(typeof(RangedIntegerParameter))]
    [KnownType(typeof(Parameter<int>))]
    public class RangedIntegerParameter : Parameter<int>
    {
        /// <summary>
        /// The maximum ranged value
        /// </summary>
        public int MaxValue
        {
            get;
            set;
        }

        /// <summary>
        /// The minimum ranged value
        /// </summary>
        public int MinValue
        {
            get;
            set;
        }

        /// <inheritdoc />
        public RangedIntegerParameter(
            int maxValue,
            int minValue,
            int defaultValue,
            string name,
            string displayName,
            string description = null,
            string groupName = null) : base(defaultValue, name, displayName, description, groupName)
        {
            // As with the properties, the upper bound comes first in the argument list, for
            // example (100, 1, 10, …) gives MaxValue 100 and MinValue 1.
            MaxValue = maxValue;
            MinValue = minValue;
        }

        /// <inheritdoc />
        public RangedIntegerParameter()
        {
        }
    }
}
