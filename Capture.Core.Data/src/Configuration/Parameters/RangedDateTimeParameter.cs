/*
 * Defines a DateTime parameter bounded by MinValue and MaxValue. The full constructor passes the
 * default value, name, display name, description and group to Parameter<DateTime> and stores both
 * bounds. No check here keeps MinValue at or below MaxValue or the default between them. The
 * parameterless constructor leaves both bounds at DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <inheritdoc />
    [Serializable]
    [KnownType(typeof(RangedDateTimeParameter))]
    [KnownType(typeof(Parameter<DateTime>))]
    public class RangedDateTimeParameter : Parameter<DateTime>
    {
        /// <summary>
        /// The minimum ranged value
        /// </summary>
        public DateTime MinValue
        {
            get;
            set;
        }

        /// <summary>
        /// The maximum ranged value
        /// </summary>
        public DateTime MaxValue
        {
            get;
            set;
        }

        /// <inheritdoc />
        public RangedDateTimeParameter(
            DateTime maxValue,
            DateTime minValue,
            DateTime defaultValue,
            string name,
            string displayName,
            string description = null,
            string groupName = null) : base(defaultValue, name, displayName, description, groupName)
        {
            // The constructor takes maxValue before minValue, so callers must pass the upper bound
            // first.
            MaxValue = maxValue;
            MinValue = minValue;
        }

        /// <inheritdoc />
        public RangedDateTimeParameter()
        {
        }
    }
}
