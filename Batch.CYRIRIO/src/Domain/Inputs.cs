using System;
using Batch.CYRIRIO.Domain.Projections;

namespace Batch.CYRIRIO.Domain
{
    /// <summary>
    /// A binary of a batch: its hash and its identifier.
    /// </summary>
    public class BinaryInfoIdentifier
    {
        /// <summary>
        /// Returned when a binary is stored, and used to name that binary when reading it back.
        /// </summary>
        public string Hash { get; set; }
        public Guid Identifier { get; set; }
    }

    public interface IConnectionStringManagerSettings
    {
        string ConnectionStringEncryptionKey { get; }
    }

    /// <summary>
    /// A document file to add from blob storage.
    /// </summary>
    public class DocFileInput
    {
        /// <summary>
        /// The document the file goes under. For a new document, that document may be added in the
        /// same commit.
        /// </summary>
        public Guid DocumentId { get; set; }
        public Guid DocumentFileId { get; set; }
        public DocumentFileType Type { get; set; }
        public string FileNameHint { get; set; }
        public string FileName { get; set; }
        public string MimeTypeHint { get; set; }
        public string ConnectionStringName { get; set; }
        /// <summary>
        /// Optional here, while PageFileInput and BlobPageFileInput require a version.
        /// </summary>
        public int? Version { get; set; }
        public bool External { get; set; }
        public string CreationMethod { get; set; }
    }

    /// <summary>
    /// A page file to add from blob storage, or from a binary already stored for the batch (Info).
    /// </summary>
    public class PageFileInput
    {
        public Guid PageId { get; set; }
        public Guid PageFileId { get; set; }
        /// <summary>
        /// When set, it names a binary already stored for the batch rather than one read from blob
        /// storage.
        /// </summary>
        public BinaryInfoIdentifier Info { get; set; }
        public long LengthHint { get; set; }
        public string FileNameHint { get; set; }
        public string MimeTypeHint { get; set; }
        public PageFileType PageFileType { get; set; }
        public string ConnectionStringName { get; set; }
        public int Version { get; set; }
        public bool External { get; set; }
    }

    /// <summary>
    /// A page file whose binary lies in blob storage, in a folder of a cluster, reached through a proxy.
    /// </summary>
    public class BlobPageFileInput
    {
        /// <summary>
        /// ProxyFunction and ClusterFolder carry the same names on PageFileAdded.
        /// </summary>
        public string ProxyFunction { get; set; }
        public string ClusterFolder { get; set; }
        public Guid PageFileId { get; set; }
        public Guid DocumentFileId { get; set; }
        public Guid PageId { get; set; }
        /// <summary>
        /// Index of the page within its document.
        /// </summary>
        public int Index { get; set; }
        public PageFileType Type { get; set; }
        public int Version { get; set; }
        public bool External { get; set; }
        public string FileNameHint { get; set; }
        public string MimeTypeHint { get; set; }
    }
}
