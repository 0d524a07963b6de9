using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Capture.Core.Data.Configuration.Parameters.ParameterHelpers
{
    /// <summary>
    /// The metadata option.
    /// </summary>
    [Serializable]
    [KnownType(typeof(MetadataOption))]
    public class MetadataOption
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataOption"/> class.
        /// </summary>
        public MetadataOption()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataOption"/> class.
        /// </summary>
        /// <param name="propertyType">
        /// The property type.
        /// </param>
        /// <param name="propertyClass">
        /// The property class.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public MetadataOption(string propertyType, string propertyClass, string propertyName, string value)
        {
            PropertyType = propertyType;
            PropertyClass = propertyClass;
            PropertyName = propertyName;
            Value = value;
        }

        public string PropertyType { get; set; }

        public string PropertyClass { get; set; }

        public string PropertyName { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// The metadata option serializer.
    /// </summary>
    public static class MetadataOptionSerializer
    {
        /// <summary>
        /// The parse metadata options.
        /// </summary>
        /// <param name="metadataOptionsString">
        /// The metadata options string.
        /// </param>
        /// <returns>
        /// The parsed <see cref="MetadataOption"/> array.
        /// </returns>
        public static MetadataOption[] ParseMetadataOptions(string metadataOptionsString)
        {
            // Expects a JSON array of objects whose keys match the property names, matched
            // case-insensitively by default. Malformed JSON throws from Json.NET, and the literal
            // "null" returns null rather than an empty array.
            return JsonConvert.DeserializeObject<MetadataOption[]>(metadataOptionsString);
        }

        /// <summary>
        /// The serialize metadata options.
        /// </summary>
        /// <param name="options">
        /// The options.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string SerializeMetadataOptions(List<MetadataOption> options)
        {
            // Writes property names as declared, e.g.
            // [{"PropertyType":"a","PropertyClass":"b","PropertyName":"c","Value":"d"}], which
            // ParseMetadataOptions reads back. A null list becomes "null".
            return JsonConvert.SerializeObject(options);
        }
    }
}
