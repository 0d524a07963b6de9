/*
 * Read models of a batch. BatchProjection holds documents, each document holds pages and document
 * files, and each page holds page files; BatchFileProjection describes a stored binary.
 * OptionalBatchProjection wraps a projection so that a method can return either a projection or
 * the Missing marker, and the two enums name file kinds with fixed numbers.
 */
using System;
using System.Collections.ObjectModel;

namespace Batch.CYRIRIO.Domain.Projections
{
    /// <summary>
    /// A batch as its node tree shows it: documents ordered by index, with their pages, files and metadata buckets.
    /// </summary>
    public class BatchProjection
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int SchemaVersion { get; set; }
        /// <summary>
        /// The outer key is the bucket, and each inner dictionary maps a key to its value;
        /// documents, pages and page files use the same shape.
        /// </summary>
        public ReadOnlyDictionary<string, ReadOnlyDictionary<string, string>> Metadata { get; set; }
        public ReadOnlyCollection<DocumentProjection> Documents { get; set; }
    }

    public class DocumentProjection
    {
        public Guid Id { get; set; }
        public int Index { get; set; }
        public ReadOnlyDictionary<string, ReadOnlyDictionary<string, string>> Metadata { get; set; }
        public ReadOnlyCollection<PageProjection> Pages { get; set; }
        public ReadOnlyCollection<DocumentFileProjection> Files { get; set; }
    }

    public class PageProjection
    {
        public Guid Id { get; set; }
        public int Index { get; set; }
        public string OriginFileName { get; set; }
        public ReadOnlyDictionary<string, ReadOnlyDictionary<string, string>> Metadata { get; set; }
        public ReadOnlyCollection<PageFileProjection> PageFiles { get; set; }

        /// <summary>
        /// Where the page's files stand in the document's arrangement; the node tree keeps none.
        /// </summary>
        public ReadOnlyCollection<PageArrangement> Arrangement { get; set; } = new ReadOnlyCollection<PageArrangement>(new PageArrangement[0]);
    }

    public class PageArrangement
    {
        public int Index { get; set; }
    }

    public class PageFileProjection
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Alias of Id under the page-file name, with no storage of its own.
        /// </summary>
        public Guid PageFileId => Id;
        public string LocationHash { get; set; }
        public string Extension { get; set; }
        public string FileName { get; set; }
        public long FileSize { get; set; }
        public PageFileType Type { get; set; }
        public ReadOnlyDictionary<string, ReadOnlyDictionary<string, string>> Metadata { get; set; }
    }

    public class DocumentFileProjection
    {
        public Guid Id { get; set; }
        public Guid DocumentFileId => Id;
        public string LocationHash { get; set; }
        public string Extension { get; set; }
        public string FileName { get; set; }
        public DocumentFileType Type { get; set; }
    }

    public class BatchFileProjection
    {
        public Guid Id { get; set; }
        public string LocationHash { get; set; }
        public string Extension { get; set; }
        public string FileName { get; set; }
        public string FetchParameters { get; set; }
        public string FetchStrategy { get; set; }
        public string HashStrategy { get; set; }
        public string MimeType { get; set; }
        public long Length { get; set; }
    }

    /// <summary>
    /// A batch projection, or Missing where the caller asked for none.
    /// </summary>
    public class OptionalBatchProjection
    {
        /// <summary>
        /// Builds a new instance on each read, with Projection null, so comparing a result to
        /// Missing by reference is false; test IsMissing instead.
        /// </summary>
        public static OptionalBatchProjection Missing => new OptionalBatchProjection { IsMissing = true };

        public BatchProjection Projection { get; set; }
        public bool IsMissing { get; set; }

        /// <summary>
        /// Lets a method declared to return OptionalBatchProjection return a BatchProjection
        /// directly. A null projection yields IsMissing false with Projection null, which is not
        /// the same as Missing.
        /// </summary>
        public static implicit operator OptionalBatchProjection(BatchProjection projection) => new OptionalBatchProjection { Projection = projection };
        /// <summary>
        /// A null wrapper and Missing both convert to null.
        /// </summary>
        public static explicit operator BatchProjection(OptionalBatchProjection optional) => optional?.Projection;
    }

    public enum PageFileType
    {
        /// <summary>
        /// Each value is set explicitly, so adding or reordering members does not shift existing
        /// numbers.
        /// </summary>
        Origin = 0,
        OCR = 1,
        DocumentSpecific = 2,
        Image_JPEG = 3,
        Image_TIFF = 4,
        XML_GenericText = 5
    }

    public enum DocumentFileType
    {
        Generic = 0,
        PDF = 1,
        Original = 2,
        Document = 3
    }
}
