/*
 * Pairs a binary's stored information with a wrapper that opens its content.
 */
namespace CYRIRIO.Systems.Binary.Domain
{
    public class StreamContainer
    {
        public BinaryInfo Information { get; set; }
        public IBinaryStreamWrapper Wrapper { get; set; }
    }
}
