namespace CYRIRIO.Systems.Binary.Domain
{
    /// <summary>
    /// Named connection entry. BlobStorageBinaryStreamWrapper resolves it by ConnectionStringName
    /// on every read and refuses the read if ContainerName differs from the one recorded with the
    /// blob.
    /// </summary>
    public class BlobConnectionString
    {
        /// <summary>
        /// An identifier of this connection string
        /// </summary>
        public string ConnectionStringName { get; set; }
        /// <summary>
        /// the connection string that was supplied
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Whether this connection string represents a read-only access
        /// </summary>
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// Associated blob storage system ID that can make use of this conneciton string.
        /// </summary>
        public string BlobStorageSystemId { get; set; }
        /// <summary>
        /// The container name that these connections are referring to
        /// </summary>
        public string ContainerName { get; set; }
        /// <summary>
        /// Whether to log all blob store operations 
        /// </summary>
        public bool LogAllBlobOperations { get; set; }
    }

    /// <summary>
    /// Address of one stored blob. AddBlobStorageFetchBinary copies all four fields into the blob
    /// fetch parameters.
    /// </summary>
    public class BlobIdentifier
    {
        /// <summary>
        /// The name of the blob in the blob storage.
        /// </summary>
        public string BlobId { get; set; }
        /// <summary>
        /// The container name the blob is in
        /// </summary>
        public string ContainerName { get; set; }
        /// <summary>
        /// The name of the connection string entry to use
        /// </summary>
        public string ConnectionStringName { get; set; }
        /// <summary>
        /// the blob storage system identifier
        /// </summary>
        public string BlobStorageSystemId { get; set; }

    }
}
