/*
 * Converts objects to and from BSON bytes through one Json.NET serializer created in the
 * constructor, with dates read and written as UTC. Each call opens its own stream and reader or
 * writer, so calls share only that serializer.
 */
using System;
using System.IO;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

namespace CYRIRIO.Systems.Nodes.Services
{
    public class BSON_ByteArrayDataCodec : IDataCodec<byte[]>
    {
        private JsonSerializer _serializer;

        public BSON_ByteArrayDataCodec()
        {
            _serializer = new JsonSerializer();
        }

        public TObj Decode<TObj>(byte[] serializedData)
        {
            using (var stream = new MemoryStream(serializedData))
            using (var reader = new BsonReader(stream))
            {
                // Dates in the payload come back as UTC DateTime values, so a round trip through
                // Encode keeps the same instant and kind.
                reader.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
                reader.DateTimeKindHandling = DateTimeKind.Utc;
                var result = _serializer.Deserialize<TObj>(reader);
                return result;
            }
        }

        public byte[] Encode<TObj>(TObj objectToSerialize)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BsonWriter(stream))
            {
                writer.DateTimeKindHandling = DateTimeKind.Utc;
                writer.DateTimeZoneHandling = DateTimeZoneHandling.Utc;

                var serializer = new JsonSerializer();
                _serializer.Serialize(writer, objectToSerialize);

                // ToArray copies the bytes out of the stream before the using blocks dispose the
                // writer and stream.
                var b = stream.ToArray();

                return b;
            }
        }
    }
}
