using System;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Configuration.Parameters.ParameterHelpers
{
    /// <summary>
    /// Data contract / DTO object used to represent conditional values in a Conditional Parameter
    /// </summary>
    [Serializable]
    [KnownType(typeof(ConditionalOption))]
    public class ConditionalOption
    {
        /// <summary>
        /// The Name of this option used in coditional parameters/>.
        /// </summary>
        public string Name;

        /// <summary>
        /// The Value of this option used in coditional parameters/>.
        /// </summary>
        public string Value;

        /// <summary>
        /// Blank constructor
        /// </summary>
        public ConditionalOption()
        {
        }

        /// <summary>
        /// The constructor to populate the public properties
        /// </summary>
        /// <param name="name">The Name</param>
        /// <param name="value">The Value</param>
        public ConditionalOption(string name, string value)
        {
            // Neither value is checked, so either may be null or empty. Duplicate names across
            // options in one array are not rejected here.
            Name = name;
            Value = value;
        }
    }
}
