/*
 * Holds the response messages of the batch service, one class per operation, each pairing a batch
 * projection result with the ticket of the request it answers, an error map and a kind tag.
 * IDispatchLayerRequest joins a DispatchLayerRequest kind with a ticket, so a request fits the
 * constraints of IRequestService.SendRequestAsync, and IDispatchLayerResponse marks these classes
 * as IResponse for its TResponse. The classes share no base class, so the four properties are
 * repeated in each; only the Result type, BatchProjection or OptionalBatchProjection, and the
 * default of Response differ between them.
 */
using System;
using System.Collections.Generic;
using DRAROLIO.Communication.Contracts.Exchange;

namespace DispatchLayer.Contracts.Services.Generated
{
    /// <summary>
    /// ITicketedComm adds the Ticket that the matching response answers to;
    /// IRequest&lt;DispatchLayerRequest&gt; adds the kind a handler is found by.
    /// </summary>
    public interface IDispatchLayerRequest : IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
    }

    /// <summary>
    /// Declares no members: Result, Errors and Response live on each class, so code holding only
    /// this interface can read nothing but Ticket.
    /// </summary>
    public interface IDispatchLayerResponse : IResponse
    {
    }

    public class IDispatchLayerBatchService_AddDocumentResponse : IDispatchLayerResponse
    {
        /// <summary>
        /// Result is typed per operation; here a BatchProjection, while the copy, page-move,
        /// reorder, slice, split, remove-all-pages and upsert-all responses use
        /// OptionalBatchProjection.
        /// </summary>
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        /// <summary>
        /// Ticket satisfies IResponse and holds the Ticket of the request this response answers,
        /// per ITicketedComm.
        /// </summary>
        public Guid Ticket { get; set; }

        /// <summary>
        /// Errors has no initializer, so it is null until set; a reader must check for null before
        /// reading its keys.
        /// </summary>
        public Dictionary<string, string> Errors { get; set; }
        /// <summary>
        /// Response defaults to the DispatchLayerResponse member named like this class, so a new
        /// instance tags its own kind without the sender setting it; the public setter lets a
        /// deserializer or caller overwrite it.
        /// </summary>
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_AddDocumentResponse;
    }

    /// <summary>
    /// Apart from the class name, only the Response default tells this apart from the add-document
    /// response; both carry a BatchProjection.
    /// </summary>
    public class IDispatchLayerBatchService_AddPageResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_AddPageResponse;
    }

    /// <summary>
    /// First of the OptionalBatchProjection responses; a caller reading a copy result must
    /// deserialize to that type, not to BatchProjection.
    /// </summary>
    public class IDispatchLayerBatchService_CopyDocumentResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_CopyDocumentResponse;
    }

    /// <summary>
    /// Identical in shape to the copy-document response, including the OptionalBatchProjection
    /// result; only its Response default differs.
    /// </summary>
    public class IDispatchLayerBatchService_CopyDocumentWithIndexResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_CopyDocumentWithIndexResponse;
    }

    /// <summary>
    /// Page copy answers with OptionalBatchProjection, matching the document copies above rather
    /// than the page add.
    /// </summary>
    public class IDispatchLayerBatchService_CopyPageResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_CopyPageResponse;
    }

    /// <summary>
    /// Same four properties as the copy-page response; the with-index variant has its own
    /// DispatchLayerResponse member as default.
    /// </summary>
    public class IDispatchLayerBatchService_CopyPageWithIndexResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_CopyPageWithIndexResponse;
    }

    /// <summary>
    /// Back to BatchProjection: moving a document file does not share the OptionalBatchProjection
    /// result of the page moves that follow.
    /// </summary>
    public class IDispatchLayerBatchService_MoveDocumentFileResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_MoveDocumentFileResponse;
    }

    /// <summary>
    /// OptionalBatchProjection result, like MovePages below; the singular and plural forms still
    /// have separate classes and Response defaults.
    /// </summary>
    public class IDispatchLayerBatchService_MovePageResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_MovePageResponse;
    }

    /// <summary>
    /// Shares its Result type with the single-page move; Errors, as in every class here, starts
    /// null.
    /// </summary>
    public class IDispatchLayerBatchService_MovePagesResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_MovePagesResponse;
    }

    /// <summary>
    /// Reorder responses, for documents and pages alike, carry OptionalBatchProjection.
    /// </summary>
    public class IDispatchLayerBatchService_ReorderDocumentResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_ReorderDocumentResponse;
    }

    /// <summary>
    /// Mirrors the document reorder response field for field; its Response default is the
    /// ReorderPage member.
    /// </summary>
    public class IDispatchLayerBatchService_ReorderPageResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_ReorderPageResponse;
    }

    /// <summary>
    /// Metadata removals at every level (batch, document, page file, page) answer with a
    /// BatchProjection, unlike the remove-all-pages response.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveBatchMetadataResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_RemoveBatchMetadataResponse;
    }

    /// <summary>
    /// BatchProjection result; Errors maps string to string, so any structured error detail has to
    /// be flattened into text.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveDocumentResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_RemoveDocumentResponse;
    }

    /// <summary>
    /// Removing a document file answers with BatchProjection, like removing the document itself.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveDocumentFileResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_RemoveDocumentFileResponse;
    }

    /// <summary>
    /// Same shape as the batch-metadata removal response; only the class name and Response default
    /// differ.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveDocumentMetadataResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_RemoveDocumentMetadataResponse;
    }

    /// <summary>
    /// Single-page removal returns BatchProjection, whereas the remove-all-pages response below
    /// returns OptionalBatchProjection, so code handling both cannot type the result as one
    /// projection.
    /// </summary>
    public class IDispatchLayerBatchService_RemovePageResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_RemovePageResponse;
    }

    /// <summary>
    /// OptionalBatchProjection result, set between page removals that all use BatchProjection.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveAllPagesResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_RemoveAllPagesResponse;
    }

    /// <summary>
    /// BatchProjection result, as for the other file removals.
    /// </summary>
    public class IDispatchLayerBatchService_RemovePageFileResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_RemovePageFileResponse;
    }

    /// <summary>
    /// Page-file metadata removal; field for field the same as the other metadata removals.
    /// </summary>
    public class IDispatchLayerBatchService_RemovePageFileMetadataResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_RemovePageFileMetadataResponse;
    }

    /// <summary>
    /// Last of the metadata removals; BatchProjection result.
    /// </summary>
    public class IDispatchLayerBatchService_RemovePageMetadataResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_RemovePageMetadataResponse;
    }

    /// <summary>
    /// Slice and split both answer with OptionalBatchProjection.
    /// </summary>
    public class IDispatchLayerBatchService_SliceDocumentResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_SliceDocumentResponse;
    }

    /// <summary>
    /// Same shape as the slice response; the Response default names the split member.
    /// </summary>
    public class IDispatchLayerBatchService_SplitDocumentResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_SplitDocumentResponse;
    }

    /// <summary>
    /// Renaming a batch answers with BatchProjection.
    /// </summary>
    public class IDispatchLayerBatchService_UpdateBatchNameResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_UpdateBatchNameResponse;
    }

    /// <summary>
    /// Per-level upserts (batch, document, page file, page) use BatchProjection, while the
    /// upsert-all response further down uses OptionalBatchProjection.
    /// </summary>
    public class IDispatchLayerBatchService_UpsertBatchMetadataResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_UpsertBatchMetadataResponse;
    }

    /// <summary>
    /// Same shape as the batch upsert response, with its own Response default.
    /// </summary>
    public class IDispatchLayerBatchService_UpsertDocumentMetadataResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_UpsertDocumentMetadataResponse;
    }

    /// <summary>
    /// Page-file upsert; BatchProjection result.
    /// </summary>
    public class IDispatchLayerBatchService_UpsertPageFileMetadataResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_UpsertPageFileMetadataResponse;
    }

    /// <summary>
    /// Page upsert; BatchProjection result, with Errors null until something fills it.
    /// </summary>
    public class IDispatchLayerBatchService_UpsertPageMetadataResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_UpsertPageMetadataResponse;
    }

    /// <summary>
    /// The blob, stream, cross-batch copy and MigrateLocationHash responses from here on all carry
    /// BatchProjection, and their suffixed class names carry over into the Response member names.
    /// </summary>
    public class IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobResponse;
    }

    /// <summary>
    /// Page counterpart of the document blob response; same BatchProjection result.
    /// </summary>
    public class IDispatchLayerBatchService_AddPageFiles_ByBatchBlobResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_AddPageFiles_ByBatchBlobResponse;
    }

    /// <summary>
    /// Unlike the CopyDocument response, which answers with OptionalBatchProjection, the
    /// batch-to-batch copy answers with BatchProjection.
    /// </summary>
    public class IDispatchLayerBatchService_CopyDocumentFromBatchToBatchResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_CopyDocumentFromBatchToBatchResponse;
    }

    /// <summary>
    /// BatchProjection result; same four properties as every other response here.
    /// </summary>
    public class IDispatchLayerBatchService_MigrateLocationHashResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_MigrateLocationHashResponse;
    }

    /// <summary>
    /// Singular stream add for a document file; BatchProjection result, a separate class from the
    /// plural blob variant above.
    /// </summary>
    public class IDispatchLayerBatchService_AddDocumentFile_ByStreamResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_AddDocumentFile_ByStreamResponse;
    }

    /// <summary>
    /// Page counterpart of the document stream response.
    /// </summary>
    public class IDispatchLayerBatchService_AddPageFile_ByStreamResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_AddPageFile_ByStreamResponse;
    }

    /// <summary>
    /// Stream add with metadata; the result type stays BatchProjection as without metadata.
    /// </summary>
    public class IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamResponse;
    }

    /// <summary>
    /// Batch form of the stream add with metadata; still a single BatchProjection result, not a
    /// collection.
    /// </summary>
    public class IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.BatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamResponse;
    }

    /// <summary>
    /// The only upsert response with OptionalBatchProjection, so code handling upsert results must
    /// treat it apart from the per-level upserts.
    /// </summary>
    public class IDispatchLayerBatchService_UpsertAllMetadataResponse : IDispatchLayerResponse
    {
        public Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_UpsertAllMetadataResponse;
    }
}
