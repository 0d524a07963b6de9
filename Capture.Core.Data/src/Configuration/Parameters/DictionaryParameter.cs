using System.Collections.Generic;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <summary>
    /// A parameter representing a dictonary of KeyValuePairs
    /// </summary>
    public class DictionaryParameter : Parameter<KeyValuePair<string, string>[]>
    {
        /// <inheritdoc />
        public DictionaryParameter(
            KeyValuePair<string, string>[] defaultValue,
            string name,
            string displayName,
            string description = null,
            string groupName = null) : base(defaultValue, name, displayName, description, groupName)
        {
        }

        /// <inheritdoc />
        public DictionaryParameter() : base()
        {
        }
    }
}
