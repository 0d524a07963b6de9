/*
 * Encodes objects as LZ4-compressed MessagePack using the contractless resolver, so types need no
 * MessagePack attributes.
 */
using CYRIRIO.Common.Contracts;
using MessagePack;
using MessagePack.Resolvers;

namespace CYRIRIO.Systems.Nodes.Services
{
    public class MessagePack_ByteArrayDataCodec : IDataCodec<byte[]>
    {
        public TObj Decode<TObj>(byte[] serializedData)
        {
            TObj obj;
            // Decoding first tries the LZ4 reader and, on any exception, retries with the plain
            // MessagePack reader; an error from the retry propagates to the caller.
            try
            {
                obj = MessagePack.LZ4MessagePackSerializer
                    .Deserialize<TObj>(serializedData, MessagePack.Resolvers.ContractlessStandardResolver.Instance);
            }
            catch
            {
                obj = MessagePack.MessagePackSerializer.Deserialize<TObj>(serializedData,
                    MessagePack.Resolvers.ContractlessStandardResolver.Instance);
            }

            return obj;
        }

        public byte[] Encode<TObj>(TObj objectToSerialize)
        {
            // Output always goes through the LZ4 serializer, the first format Decode tries.
            var bytes = LZ4MessagePackSerializer.Serialize(objectToSerialize,
                MessagePack.Resolvers.ContractlessStandardResolver.Instance);

            return bytes;
        }
    }
}
