/*
 * Extends a blob's location with the fetch strategy, hash, length, file name hint and MIME type
 * recorded for it.
 */
namespace CYRIRIO.Systems.Binary.Domain
{
    public class BlobIdentifierWithInfo : BlobIdentifier
    {
        public string FetchBinaryStrategyId { get; set; }
        public string Hash { get; set; }
        public long Length { get; set; }
        public string FileNameHint { get; set; }
        public string MimeType { get; set; }
    }
}
