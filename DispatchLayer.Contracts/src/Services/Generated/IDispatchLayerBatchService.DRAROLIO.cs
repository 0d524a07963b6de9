/*
 * Defines one request class per batch operation (removing, upserting, adding, copying, migrating,
 * fetching and deleting batch content and metadata), and each class implements
 * IDispatchLayerRequest. Every class presets its Request property to the DispatchLayerRequest
 * member with the same name as the class, so an instance states its own operation without the
 * caller setting it. Beyond that tag, each class is a set of auto-properties holding the
 * operation's arguments, plus a Guid Ticket. Most hold one BatchToken and the ids of the document,
 * page or file they target. No class has logic or checks its fields, so values keep whatever the
 * sender assigns.
 */
using System.Collections.Generic;
using System.IO;
using Batch.CYRIRIO;
using Batch.CYRIRIO.Domain;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using DispatchLayer.Contracts.Domain;
using global::DRAROLIO.Communication.Contracts.Exchange;
using global::DRAROLIO.Communication.Contracts.Pipeline;

namespace DispatchLayer.Contracts.Services.Generated
{
    /// <summary>
    /// Acts on the batch as a whole: it has a token and the metadata parameters to drop, but no
    /// document or page id.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveBatchMetadataRequest : IDispatchLayerRequest
    {
        /// <summary>
        /// Keep this equal to its initial value. Across the file each tag pairs one to one with a
        /// class, so another value would name an operation whose fields this class does not carry.
        /// </summary>
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_RemoveBatchMetadataRequest;

        /// <summary>
        /// Identifies the batch being changed. Every class here has one such token except the copy
        /// request, which carries a source token and a target token.
        /// </summary>
        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        /// <summary>
        /// A null or empty sequence is stored as given, because this class does not check it.
        /// </summary>
        public IEnumerable<BatchMetadataParameter> metadataToRemove { get; set; }

        /// <summary>
        /// Ticket is declared in every request class but is never initialised here, so the caller
        /// must assign it if the receiver relies on it.
        /// </summary>
        public System.Guid Ticket { get; set; }
    }
    
    /// <summary>
    /// Removes a whole document, so it needs only the batch token and the document id.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveDocumentRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_RemoveDocumentRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        /// <summary>
        /// Because documentId is a Guid struct, it can never be null, and this class cannot tell an
        /// unset id from one chosen on purpose.
        /// </summary>
        public System.Guid documentId { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    /// <summary>
    /// The ids form a path from batch to document to file. The page-level requests below extend
    /// that path with pageId and then pageFileId.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveDocumentFileRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_RemoveDocumentFileRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        public System.Guid documentFileId { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    /// <summary>
    /// Same shape as the batch-level metadata removal, with documentId added to narrow the target
    /// to one document.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveDocumentMetadataRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_RemoveDocumentMetadataRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        public IEnumerable<BatchMetadataParameter> metadataToRemove { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    /// <summary>
    /// Needs both documentId and pageId, so a page is addressed within its document rather than by
    /// its own id alone.
    /// </summary>
    public class IDispatchLayerBatchService_RemovePageRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_RemovePageRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        public System.Guid pageId { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_RemoveAllPagesRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_RemoveAllPagesRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        /// <summary>
        /// This flag is false unless the sender sets it. SliceDocument, SplitDocument and
        /// UpsertAllMetadata carry the same flag.
        /// </summary>
        public bool returnBatchProjection { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_RemovePageFileRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_RemovePageFileRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        public System.Guid pageId { get; set; }
        public System.Guid pageFileId { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    /// <summary>
    /// Has the deepest path in the file (document, page, page file) plus the parameters to remove
    /// from that file.
    /// </summary>
    public class IDispatchLayerBatchService_RemovePageFileMetadataRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_RemovePageFileMetadataRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        public System.Guid pageId { get; set; }
        public System.Guid pageFileId { get; set; }
        public IEnumerable<BatchMetadataParameter> metadataToRemove { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    /// <summary>
    /// Sits between the page-file and document variants: it addresses a page but no file within it.
    /// </summary>
    public class IDispatchLayerBatchService_RemovePageMetadataRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_RemovePageMetadataRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        public System.Guid pageId { get; set; }
        public IEnumerable<BatchMetadataParameter> metadataToRemove { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_SliceDocumentRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_SliceDocumentRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        /// <summary>
        /// startIndex and endIndex are plain ints with no order or bounds check here, so a start of
        /// 5 and an end of 2 is stored exactly as sent.
        /// </summary>
        public int startIndex { get; set; }
        public int endIndex { get; set; }
        /// <summary>
        /// Nullable, so leaving it unset keeps it null, which stays distinct from an explicit index
        /// of 0.
        /// </summary>
        public int? newDocumentIndex { get; set; }
        public bool returnBatchProjection { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_SplitDocumentRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_SplitDocumentRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        /// <summary>
        /// Takes one splitIndex where SliceDocument takes a start and an end. The optional
        /// newDocumentIndex and the projection flag are shared with SliceDocument.
        /// </summary>
        public int splitIndex { get; set; }
        public int? newDocumentIndex { get; set; }
        public bool returnBatchProjection { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_UpdateBatchNameRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_UpdateBatchNameRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        /// <summary>
        /// The new name is a plain string, and null or empty values pass through untouched.
        /// </summary>
        public string batchName { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_UpsertBatchMetadataRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_UpsertBatchMetadataRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        /// <summary>
        /// Upserts take BatchMetadataParameterValue items, while the removal requests above take
        /// BatchMetadataParameter, which is a different type.
        /// </summary>
        public IEnumerable<BatchMetadataParameterValue> metadataToSet { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_UpsertDocumentMetadataRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_UpsertDocumentMetadataRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        /// <summary>
        /// Pairs the document id with the values to set, mirroring the document-level removal
        /// request.
        /// </summary>
        public IEnumerable<BatchMetadataParameterValue> metadataToSet { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_UpsertPageFileMetadataRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_UpsertPageFileMetadataRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        public System.Guid pageId { get; set; }
        public System.Guid pageFileId { get; set; }
        /// <summary>
        /// Has the same addressing as the page-file metadata removal, but carries values instead of
        /// parameters.
        /// </summary>
        public IEnumerable<BatchMetadataParameterValue> metadataToSet { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_UpsertPageMetadataRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_UpsertPageMetadataRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        public System.Guid pageId { get; set; }
        public IEnumerable<BatchMetadataParameterValue> metadataToSet { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    /// <summary>
    /// The document-file variant has no documentId, unlike the page-file variant below, which names
    /// the document its files go into.
    /// </summary>
    public class IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public IEnumerable<DocFileInput> files { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        /// <summary>
        /// Each PageFileInput describes one file, and all items share the single documentId above.
        /// </summary>
        public IEnumerable<PageFileInput> files { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    /// <summary>
    /// The only class here with two tokens and PascalCase argument names: a source batch, a target
    /// batch and the document to copy.
    /// </summary>
    public class IDispatchLayerBatchService_CopyDocumentFromBatchToBatchRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_CopyDocumentFromBatchToBatchRequest;

        public DispatchLayer.Contracts.Domain.BatchToken FromBatchToken { get; set; }
        public DispatchLayer.Contracts.Domain.BatchToken ToBatchToken { get; set; }
        public System.Guid DocumentId { get; set; }
        /// <summary>
        /// Carried as a plain bool next to the ids. This class does not define what the receiver
        /// does with it.
        /// </summary>
        public bool Remove { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_MigrateLocationHashRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_MigrateLocationHashRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        /// <summary>
        /// A single Guid named id, with no document or page qualifier. The receiver interprets it
        /// together with deleteSource and connectionStringName.
        /// </summary>
        public System.Guid id { get; set; }
        public bool deleteSource { get; set; }
        public string connectionStringName { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_AddDocumentFile_ByStreamRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_AddDocumentFile_ByStreamRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        /// <summary>
        /// The stream is referenced only by a Guid. The actual Stream object travels in
        /// MakeStreamAvailableToBatchRequest instead.
        /// </summary>
        public System.Guid streamId { get; set; }
        public System.Guid documentId { get; set; }
        public System.Guid documentFileId { get; set; }
        /// <summary>
        /// The file type comes from the Batch.CYRIRIO.Domain.Projections namespace and is written
        /// fully qualified here.
        /// </summary>
        public Batch.CYRIRIO.Domain.Projections.DocumentFileType docFileType { get; set; }
        public string fileNameHint { get; set; }
        public string mimeTypeHint { get; set; }
        /// <summary>
        /// Optional string. The stream-based and blob-based requests in this file carry
        /// connectionStringName, and none of them give it a default.
        /// </summary>
        public string connectionStringName { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_AddPageFile_ByStreamRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_AddPageFile_ByStreamRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        public System.Guid pageId { get; set; }
        public System.Guid streamId { get; set; }
        public System.Guid pageFileId { get; set; }
        /// <summary>
        /// A plain int with no default other than 0, and nothing here checks its range.
        /// </summary>
        public int version { get; set; }
        public Batch.CYRIRIO.Domain.Projections.PageFileType pageFileType { get; set; }
        public string fileNameHint { get; set; }
        public string mimeTypeHint { get; set; }
        public string connectionStringName { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    /// <summary>
    /// Combines every field of AddPageFile_ByStreamRequest with a metadataToSet sequence, so one
    /// message both adds the file and sets its metadata.
    /// </summary>
    public class IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        public System.Guid pageId { get; set; }
        public System.Guid streamId { get; set; }
        public System.Guid pageFileId { get; set; }
        public int version { get; set; }
        public Batch.CYRIRIO.Domain.Projections.PageFileType pageFileType { get; set; }
        public IEnumerable<BatchMetadataParameterValue> metadataToSet { get; set; }
        public string fileNameHint { get; set; }
        public string mimeTypeHint { get; set; }
        public string connectionStringName { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        /// <summary>
        /// Each item is a DispatchLayer.Contracts.Domain.AddPageFileWithMetadataBatch, and all
        /// items share this documentId and the single connectionStringName below.
        /// </summary>
        public IEnumerable<DispatchLayer.Contracts.Domain.AddPageFileWithMetadataBatch> batch { get; set; }
        public string connectionStringName { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_UpsertAllMetadataRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_UpsertAllMetadataRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        /// <summary>
        /// Carries metadata for three levels in one message: batch values here, then document
        /// values keyed by document id, then page values keyed by page.
        /// </summary>
        public IEnumerable<BatchMetadataParameterValue> batchMetadata { get; set; }
        /// <summary>
        /// Because it is a Dictionary, each document id appears at most once; calling Add with a
        /// repeated key throws while this map is being built.
        /// </summary>
        public Dictionary<System.Guid, IEnumerable<BatchMetadataParameterValue>> documentsMetadata { get; set; }
        /// <summary>
        /// Keyed by PageIdentifier, so lookups and duplicate detection depend on that type's Equals
        /// and GetHashCode.
        /// </summary>
        public Dictionary<PageIdentifier, IEnumerable<BatchMetadataParameterValue>> pagesMetadata { get; set; }
        public bool returnBatchProjection { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    /// <summary>
    /// Carries only the token and the ticket. AbortBatchRequest and DeleteBlobsRequest have exactly
    /// the same fields, so only the Request tag tells the three apart.
    /// </summary>
    public class IDispatchLayerBatchService_GetBatchRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_GetBatchRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_RemoveBatchRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_RemoveBatchRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        /// <summary>
        /// A bool that defaults to false. It is the only extra argument this removal takes beyond
        /// the token.
        /// </summary>
        public bool localOnlyBatch { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_AbortBatchRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_AbortBatchRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_MakeStreamAvailableToBatchRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_MakeStreamAvailableToBatchRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        /// <summary>
        /// Holds a live Stream reference rather than a Guid. closeStream travels next to it, and
        /// nothing in this class closes or disposes the stream.
        /// </summary>
        public Stream s { get; set; }
        public bool closeStream { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_AddBatchBlobRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_AddBatchBlobRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        /// <summary>
        /// Takes two Guids: identifier and streamId. Both must be set, since neither has a default
        /// that could stand in for the other.
        /// </summary>
        public System.Guid identifier { get; set; }
        public System.Guid streamId { get; set; }
        public string connectionStringName { get; set; }
        public string fileNameHint { get; set; }
        public string mimeTypeHint { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    /// <summary>
    /// Has the same shape as AddPageFileWithMetadataBatch_ByStreamRequest, but its items are of the
    /// AddExternalPageFileWithMetadataBatch type.
    /// </summary>
    public class IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        public System.Guid documentId { get; set; }
        public IEnumerable<DispatchLayer.Contracts.Domain.AddExternalPageFileWithMetadataBatch> batch { get; set; }
        public string connectionStringName { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    /// <summary>
    /// Carries only the token. The blobs involved are not listed in the message.
    /// </summary>
    public class IDispatchLayerBatchService_DeleteBlobsRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_DeleteBlobsRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }

        public System.Guid Ticket { get; set; }
    }
    
    public class IDispatchLayerBatchService_GetBatchFileRequest : IDispatchLayerRequest
    {
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_GetBatchFileRequest;

        public DispatchLayer.Contracts.Domain.BatchToken token { get; set; }
        /// <summary>
        /// Selects the file with a BinaryInfoIdentifier instead of the document, page and file
        /// Guids that the other requests use.
        /// </summary>
        public BinaryInfoIdentifier binaryInfoIdentifier { get; set; }

        public System.Guid Ticket { get; set; }
    }
}
