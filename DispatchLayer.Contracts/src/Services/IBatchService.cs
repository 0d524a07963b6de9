/*
 * Declares the batch-editing and batch-file contract. Every member is asynchronous, and all of
 * them except StoreStreamForUnlockedBatch and ForceDeleteBatch identify the batch by a BatchToken
 * rather than a bare id. Edits return either a full BatchProjection or, where a
 * returnBatchProjection flag is taken, an OptionalBatchProjection. Binary content comes in by
 * stream id, by blob input records, or as a Stream passed to MakeStreamAvailableToBatch or
 * StoreStreamForUnlockedBatch. Most members end with an optional IConsumerServiceInstanceSettings
 * that defaults to null.
 */
using Batch.CYRIRIO.Domain;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Services;
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Domain.Blobs;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Nodes.Domain.Events;
using DRAROLIO.Communication.Contracts.Exchange;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace DispatchLayer.Contracts.Services
{
    /// <summary>
    /// The BatchToken taken here is the same type that IDispatchLayerLockService's CreateBatch,
    /// CreateBatchFromExisting and LockBatch return.
    /// </summary>
    public interface IDispatchLayerBatchService
    {
        Task<BatchProjection> AddDocument(BatchToken token, Guid documentId, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// AddPage names its parent by a documentFileId, while the other page members take a
        /// documentId.
        /// </summary>
        Task<BatchProjection> AddPage(BatchToken token, Guid documentFileId, Guid pageId, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// The copy, move, reorder, remove-all and slice/split members return
        /// OptionalBatchProjection and take returnBatchProjection, which defaults to true on every
        /// such member except UpsertAllMetadata, SliceDocument and SplitDocument.
        /// </summary>
        Task<OptionalBatchProjection> CopyDocument(BatchToken token, Guid documentId, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null);
        Task<OptionalBatchProjection> CopyDocumentWithIndex(BatchToken token, Guid documentId, int newIndex, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// CopyPage takes separate source and target document ids and a caller-supplied newPageId.
        /// CopyPageWithIndex takes the same ids plus a newIndex.
        /// </summary>
        Task<OptionalBatchProjection> CopyPage(BatchToken token, Guid documentId, Guid targetDocumentId, Guid pageId, Guid newPageId, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null);
        Task<OptionalBatchProjection> CopyPageWithIndex(BatchToken token, Guid originalDocumentId, Guid targetDocumentId, Guid pageId, Guid newPageId, int newIndex, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null);

        /// <summary>
        /// MoveDocumentFile always returns a full BatchProjection and takes no
        /// returnBatchProjection flag, unlike MovePage and MovePages.
        /// </summary>
        Task<BatchProjection> MoveDocumentFile(BatchToken token, Guid documentFileId, Guid targetDocumentId, IConsumerServiceInstanceSettings requestSettings = null);
        Task<OptionalBatchProjection> MovePage(BatchToken token, Guid documentId, Guid targetDocumentId, Guid pageId, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// pageIds is an array, so several pages are passed in one call. targetIndex is nullable
        /// and defaults to null.
        /// </summary>
        Task<OptionalBatchProjection> MovePages(BatchToken token, Guid documentId, Guid targetDocumentId, Guid[] pageIds, int? targetIndex = null, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null);

        Task<OptionalBatchProjection> ReorderDocument(BatchToken token, Guid documentId, int newIndex, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null);
        Task<OptionalBatchProjection> ReorderPage(BatchToken token, Guid documentId, Guid pageId, int newIndex, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null);

        /// <summary>
        /// The remove-metadata members take BatchMetadataParameter items, while the upsert members
        /// take BatchMetadataParameterValue items.
        /// </summary>
        Task<BatchProjection> RemoveBatchMetadata(BatchToken token, IEnumerable<BatchMetadataParameter> metadataToRemove, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchProjection> RemoveDocument(BatchToken token, Guid documentId, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchProjection> RemoveDocumentFile(BatchToken token, Guid documentId, Guid documentFileId, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchProjection> RemoveDocumentMetadata(BatchToken token, Guid documentId, IEnumerable<BatchMetadataParameter> metadataToRemove, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchProjection> RemovePage(BatchToken token, Guid documentId, Guid pageId, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// RemoveAllPages is the only remove member that returns OptionalBatchProjection and takes
        /// the flag.
        /// </summary>
        Task<OptionalBatchProjection> RemoveAllPages(BatchToken token, Guid documentId, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchProjection> RemovePageFile(BatchToken token, Guid documentId, Guid pageId, Guid pageFileId, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchProjection> RemovePageFileMetadata(BatchToken token, Guid documentId, Guid pageId, Guid pageFileId, IEnumerable<BatchMetadataParameter> metadataToRemove, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchProjection> RemovePageMetadata(BatchToken token, Guid documentId, Guid pageId, IEnumerable<BatchMetadataParameter> metadataToRemove, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// SliceDocument and SplitDocument give no default for returnBatchProjection or for the
        /// nullable newDocumentIndex, so every caller must pass both explicitly.
        /// </summary>
        Task<OptionalBatchProjection> SliceDocument(BatchToken token, Guid documentId, int startIndex, int endIndex, int? newDocumentIndex, bool returnBatchProjection, IConsumerServiceInstanceSettings requestSettings = null);
        Task<OptionalBatchProjection> SplitDocument(BatchToken token, Guid documentId, int splitIndex, int? newDocumentIndex, bool returnBatchProjection, IConsumerServiceInstanceSettings requestSettings = null);

        Task<BatchProjection> UpdateBatchName(BatchToken token, string batchName, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchProjection> UpsertBatchMetadata(BatchToken token, IEnumerable<BatchMetadataParameterValue> metadataToSet, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchProjection> UpsertDocumentMetadata(BatchToken token, Guid documentId, IEnumerable<BatchMetadataParameterValue> metadataToSet, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchProjection> UpsertPageFileMetadata(BatchToken token, Guid documentId, Guid pageId, Guid pageFileId, IEnumerable<BatchMetadataParameterValue> metadataToSet, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchProjection> UpsertPageMetadata(BatchToken token, Guid documentId, Guid pageId, IEnumerable<BatchMetadataParameterValue> metadataToSet, IConsumerServiceInstanceSettings requestSettings = null);

        /// <summary>
        /// The _ByBatchBlob members, AddPageFileWithMetadataBatch_ByStream,
        /// AddPageFiles_ByBatchAzureBlobAsync and AddExternalPageFileWithMetadataBatch_ByStream
        /// take no IConsumerServiceInstanceSettings parameter.
        /// </summary>
        Task<BatchProjection> AddDocumentFiles_ByBatchBlob(BatchToken token, IEnumerable<DocFileInput> files);
        Task<BatchProjection> AddPageFiles_ByBatchBlob(BatchToken token, Guid documentId, IEnumerable<PageFileInput> files);
        /// <summary>
        /// Takes two tokens, one for each batch. Remove defaults to false.
        /// </summary>
        Task<BatchProjection> CopyDocumentFromBatchToBatch(BatchToken FromBatchToken, BatchToken ToBatchToken, Guid DocumentId, bool Remove = false, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// deleteSource defaults to false, and connectionStringName is optional with a default of
        /// null.
        /// </summary>
        Task<BatchProjection> MigrateLocationHash(BatchToken token, Guid id, bool deleteSource = false, string connectionStringName = null, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// The stream-based adds take a streamId together with caller-chosen document and file ids.
        /// fileNameHint, mimeTypeHint and connectionStringName are all optional and default to
        /// null.
        /// </summary>
        Task<BatchProjection> AddDocumentFile_ByStream(BatchToken token, Guid streamId, Guid documentId, Guid documentFileId, DocumentFileType docFileType, string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// Page-file adds also carry an int version and a PageFileType. The WithMetadata variant at
        /// the next line additionally takes the metadata values to set.
        /// </summary>
        Task<BatchProjection> AddPageFile_ByStream(BatchToken token, Guid documentId, Guid pageId, Guid streamId, Guid pageFileId, int version, PageFileType pageFileType, string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchProjection> AddPageFileWithMetadata_ByStream(BatchToken token, Guid documentId, Guid pageId, Guid streamId, Guid pageFileId, int version, PageFileType pageFileType, IEnumerable<BatchMetadataParameterValue> metadataToSet, string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// Takes a collection of AddPageFileWithMetadataBatch items for one document in a single
        /// call. Only connectionStringName is optional.
        /// </summary>
        Task<BatchProjection> AddPageFileWithMetadataBatch_ByStream(BatchToken token, Guid documentId, IEnumerable<AddPageFileWithMetadataBatch> batch, string connectionStringName = null);
        /// <summary>
        /// Every metadata group is optional and defaults to null. Page entries are keyed by
        /// PageIdentifier and document entries by Guid. returnBatchProjection defaults to false
        /// here, unlike the other flagged members.
        /// </summary>
        Task<OptionalBatchProjection> UpsertAllMetadata(BatchToken token, IEnumerable<BatchMetadataParameterValue> batchMetadata = null, Dictionary<Guid, IEnumerable<BatchMetadataParameterValue>> documentsMetadata = null, Dictionary<PageIdentifier, IEnumerable<BatchMetadataParameterValue>> pagesMetadata = null, bool returnBatchProjection = false, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// Returns a List&lt;Guid&gt; instead of a projection.
        /// </summary>
        Task<List<Guid>> AddPageFiles_ByBatchAzureBlobAsync(BatchToken token, Guid documentId, IEnumerable<BlobPageFileInput> files);

        /// <summary>
        /// Addresses the batch by a plain batchId rather than a token. No argument has a default,
        /// so shouldCloseStream and both hints must always be passed.
        /// </summary>
        Task<BlobIdentifierWithInfo> StoreStreamForUnlockedBatch(Guid batchId, Stream stream, string connectionStringName, string fileNameHint, string mimeTypeHint, bool shouldCloseStream);

        Task<BatchProjection> GetBatch(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// localOnlyBatch follows requestSettings, so a positional caller must pass settings (or
        /// null) before it can set localOnlyBatch.
        /// </summary>
        Task<bool> RemoveBatch(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null, bool localOnlyBatch = false);
        /// <summary>
        /// Takes only the batch id, with no token and no request settings.
        /// </summary>
        Task<bool> ForceDeleteBatch(Guid batchId);
        Task<bool> AbortBatch(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// closeStream defaults to true. The returned StreamToken is the type that
        /// IDispatchLayerStreamService.GetStream accepts.
        /// </summary>
        Task<StreamToken> MakeStreamAvailableToBatch(BatchToken token, Stream s, bool closeStream = true, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// connectionStringName is required here, while both hints default to null. The returned
        /// BinaryInfoIdentifier is the type GetBatchFile takes.
        /// </summary>
        Task<BinaryInfoIdentifier> AddBatchBlob(BatchToken token, Guid identifier, Guid streamId, string connectionStringName, string fileNameHint = null, string mimeTypeHint = null);

        /// <summary>
        /// Returns one BinaryInfoIdentifier per entry in a List rather than a projection.
        /// </summary>
        Task<List<BinaryInfoIdentifier>> AddExternalPageFileWithMetadataBatch_ByStream(BatchToken token, Guid documentId, IEnumerable<AddExternalPageFileWithMetadataBatch> batch, string connectionStringName = null);
        Task<bool> DeleteBlobs(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// GetBatchFile looks a file up by BinaryInfoIdentifier, while the document-file and
        /// page-file getters that follow look it up by their ids.
        /// </summary>
        Task<BinaryWrapper> GetBatchFile(BatchToken token, BinaryInfoIdentifier binaryInfoIdentifier, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BinaryWrapper> GetDocumentFile(BatchToken token, Guid documentId, Guid documentFileId, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BinaryWrapper> GetPageFile(BatchToken token, Guid documentId, Guid pageId, Guid pageFileId, IConsumerServiceInstanceSettings requestSettings = null);

        //Tasks related to PageFileTypes
        Task<BinaryWrapper> GetPageFileWithType(BatchToken token, Guid documentId, Guid pageId, PageFileType type, IConsumerServiceInstanceSettings requestSettings = null);

        /// <summary>
        /// fromUtcDate is nullable and defaults to null. Its name indicates a UTC value.
        /// </summary>
        Task<List<StoredNodeEvent>> GetEvents(BatchToken token, DateTime? fromUtcDate = null, IConsumerServiceInstanceSettings requestSettings = null);
    }
}
