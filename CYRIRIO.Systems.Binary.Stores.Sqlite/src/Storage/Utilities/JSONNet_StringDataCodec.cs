/*
 * Serializes and deserializes objects as compact JSON strings using Json.NET with one shared
 * settings object, for example to encode fetch-strategy parameters.
 */
using System;
using CYRIRIO.Common.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Utilities
{
    public class JSONNet_StringDataCodec : IDataCodec<string>
    {
        /// <summary>
        /// The settings are a public static mutable field, so a change here affects every instance
        /// and every later call.
        /// </summary>
        public static JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = ShouldSerializeContractResolver.Instance,
            DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            DateParseHandling = DateParseHandling.DateTime,
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            Formatting = Formatting.None
        };
        
        public TObj Decode<TObj>(string serializedData)
        {
            return JsonConvert.DeserializeObject<TObj>(serializedData, SerializerSettings);
        }

        public string Encode<TObj>(TObj objectToSerialize)
        {
            // Passes `Formatting.None` explicitly as well as through the settings, so the output
            // has no indentation.
            return JsonConvert.SerializeObject(objectToSerialize, Newtonsoft.Json.Formatting.None, SerializerSettings);
        }
    }
}
