namespace CYRIRIO.Systems.Binary.Domain
{
    /// <summary>
    /// Links are a way to bind a specific version of a binary storage to a file ID. Only the event builder is supposed to store link infos.
    /// </summary>
    public class LinkedBinaryInfo : BinaryInfo
    {
        /// <summary>
        /// the ID of the file fo which we have a link
        /// </summary>
        public string LinkedFileId { get; set; }

        /// <summary>
        /// the version ID of this link.
        /// </summary>
        public int Version { get; set; }
    }
}
