/*
 * Moves objects to and from JSON text by way of MessagePack: encoding renders MessagePack bytes as
 * JSON, and decoding parses JSON back to bytes before deserializing.
 */
using CYRIRIO.Common.Contracts;
using MessagePack;
using MessagePack.Resolvers;

namespace CYRIRIO.Systems.Nodes.Services
{
    public class MessagePack_JSONDataCodec : IDataCodec<string>
    {
        public TObj Decode<TObj>(string serializedData)
        {
            var output = MessagePackSerializer.FromJson(serializedData);

            var result = MessagePackSerializer.Deserialize<TObj>(output,
                MessagePack.Resolvers.ContractlessStandardResolver.Instance);

            return result;
        }

        /// <summary>
        /// Implemented explicitly, so Encode is reachable only through an IDataCodec&lt;string&gt;
        /// reference, not the class type.
        /// </summary>
        string IDataCodec<string>.Encode<TObj>(TObj objectToSerialize)
        {
            var bytes = MessagePackSerializer.Serialize(objectToSerialize,
                MessagePack.Resolvers.ContractlessStandardResolver.Instance);
            return MessagePackSerializer.ToJson(bytes);
        }
    }
}
