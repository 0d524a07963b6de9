/*
 * Contract for reading and changing batches held in batch containers; almost every method takes
 * the location id first and the batch id second to pick the container. Changing calls return the
 * updated BatchProjection, or an OptionalBatchProjection where a returnBatchProjection flag lets
 * the caller skip building one. File uploads take a stream, hints and an optional connection
 * string name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Batch.CYRIRIO.Domain.Projections;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Nodes.Domain.Events;

namespace Batch.CYRIRIO.Domain.Services
{
    /// <summary>
    /// Batches, documents, pages and their files in the batch containers of a location.
    /// </summary>
    public interface IBatchService
    {
        Task<BatchProjection> GetBatchAsync(Guid locationId, Guid batchId);
        Task<List<StoredNodeEvent>> GetEvents(Guid locationId, Guid batchId, DateTime? fromUtcDate);
        /// <summary>
        /// Reads a binary of the batch by a hash and identifier pair, the type that
        /// AddBatchBlobAsync and AddExternalPageFileWithMetadataBatch_ByStreamAsync return.
        /// </summary>
        Task<StreamContainer> GetBatchBlobAsync(Guid locationId, Guid batchId, BinaryInfoIdentifier infoIdentifier);
        Task<StreamContainer> GetDocumentFileAsync(Guid locationId, Guid batchId, Guid documentId, Guid documentFileId);
        /// <summary>
        /// Two overloads: this one picks the page file by its id, and the next picks it by its
        /// PageFileType.
        /// </summary>
        Task<StreamContainer> GetPageFileAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, Guid pageFileId);
        Task<StreamContainer> GetPageFileAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, PageFileType fileType);

        Task<BatchProjection> CreateBatchAsync(Guid locationId, Guid batchId, string batchName);
        Task<BatchProjection> UpdateBatchNameAsync(Guid locationId, Guid batchId, string batchName);
        /// <summary>
        /// remote and force both default to false, and the result is a bool rather than a
        /// projection.
        /// </summary>
        Task<bool> RemoveBatchAsync(Guid locationId, Guid batchId, bool remote = false, bool force = false);
        Task<bool> DeleteBlobsAsync(Guid locationId, Guid batchId);

        Task<BatchProjection> AddDocumentAsync(Guid locationId, Guid batchId, Guid documentId);
        Task<BatchProjection> AddPageAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId);
        Task<BatchProjection> RemoveDocumentAsync(Guid locationId, Guid batchId, Guid documentId);
        Task<BatchProjection> RemovePageAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId);
        Task<BatchProjection> RemovePageFileAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, Guid pageFileId);
        Task<BatchProjection> RemoveDocumentFileAsync(Guid locationId, Guid batchId, Guid documentId, Guid documentFileId);
        /// <summary>
        /// With returnBatchProjection false, the result is Missing instead of a built projection;
        /// the same holds for the other OptionalBatchProjection methods.
        /// </summary>
        Task<OptionalBatchProjection> RemoveAllPagesAsync(Guid locationId, Guid batchId, Guid documentId, bool returnBatchProjection = true);

        /// <summary>
        /// The second overload adds targetIndex, the copy's position among the batch's documents.
        /// </summary>
        Task<OptionalBatchProjection> CopyDocumentAsync(Guid locationId, Guid batchId, Guid documentId, bool returnBatchProjection = true);
        Task<OptionalBatchProjection> CopyDocumentAsync(Guid locationId, Guid batchId, Guid documentId, int targetIndex, bool returnBatchProjection = true);
        /// <summary>
        /// The caller supplies newPageId, the id of the copy, so that id is known before the call
        /// returns; the second overload adds newIndex.
        /// </summary>
        Task<OptionalBatchProjection> CopyPageAsync(Guid locationId, Guid batchId, Guid documentId, Guid targetDocumentId, Guid pageId, Guid newPageId, bool returnBatchProjection = true);
        Task<OptionalBatchProjection> CopyPageAsync(Guid locationId, Guid batchId, Guid documentId, Guid targetDocumentId, Guid pageId, Guid newPageId, int newIndex, bool returnBatchProjection = true);
        /// <summary>
        /// Works between two batches of one location, and remove defaults to false.
        /// </summary>
        Task<BatchProjection> CopyDocumentFromBatchToBatch(Guid locationId, Guid fromBatchId, Guid toBatchId, Guid fromDocumentId, bool remove = false);
        Task<BatchProjection> MoveDocumentFileAsync(Guid locationId, Guid batchId, Guid documentFileId, Guid targetDocumentId);
        Task<OptionalBatchProjection> MovePageAsync(Guid locationId, Guid batchId, Guid documentId, Guid targetDocumentId, Guid pageId, bool returnBatchProjection = true);
        /// <summary>
        /// Takes several page ids in one call; targetIndex is optional and null by default.
        /// </summary>
        Task<OptionalBatchProjection> MovePagesAsync(Guid locationId, Guid batchId, Guid documentId, Guid targetDocumentId, Guid[] pageIds, int? targetIndex = null, bool returnBatchProjection = true);
        Task<OptionalBatchProjection> ReorderDocumentAsync(Guid locationId, Guid batchId, Guid documentId, int newIndex, bool returnBatchProjection = true);
        Task<OptionalBatchProjection> ReorderPageAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, int newIndex, bool returnBatchProjection = true);
        /// <summary>
        /// The second overload adds endIndex to bound the range that starts at beginIndex;
        /// newDocumentIndex is nullable in both overloads.
        /// </summary>
        Task<OptionalBatchProjection> SplitDocumentAsync(Guid locationId, Guid batchId, Guid documentId, int beginIndex, int? newDocumentIndex, bool returnBatchProjection = true);
        Task<OptionalBatchProjection> SplitDocumentAsync(Guid locationId, Guid batchId, Guid documentId, int beginIndex, int endIndex, int? newDocumentIndex, bool returnBatchProjection = true);

        /// <summary>
        /// Upserts take BatchMetadataParameterValue items (Bucket, Key, Value), with one method per
        /// level: batch, document, page and page file.
        /// </summary>
        Task<BatchProjection> UpsertBatchMetadataAsync(Guid locationId, Guid batchId, IEnumerable<BatchMetadataParameterValue> metadataToSet);
        Task<BatchProjection> UpsertDocumentMetadataAsync(Guid locationId, Guid batchId, Guid documentId, IEnumerable<BatchMetadataParameterValue> metadataToSet);
        Task<BatchProjection> UpsertPageMetadataAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, IEnumerable<BatchMetadataParameterValue> metadataToSet);
        Task<BatchProjection> UpsertPageFileMetadataAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, Guid pageFileId, IEnumerable<BatchMetadataParameterValue> metadataToSet);
        /// <summary>
        /// Removals take BatchMetadataParameter items that hold only Bucket and Key, since no value
        /// is needed to name an entry.
        /// </summary>
        Task<BatchProjection> RemoveBatchMetadataAsync(Guid locationId, Guid batchId, IEnumerable<BatchMetadataParameter> metadataToRemove);
        Task<BatchProjection> RemoveDocumentMetadataAsync(Guid locationId, Guid batchId, Guid documentId, IEnumerable<BatchMetadataParameter> metadataToRemove);
        Task<BatchProjection> RemovePageMetadataAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, IEnumerable<BatchMetadataParameter> metadataToRemove);
        Task<BatchProjection> RemovePageFileMetadataAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, Guid pageFileId, IEnumerable<BatchMetadataParameter> metadataToRemove);
        /// <summary>
        /// Sets batch, document and page metadata in one call, and each group defaults to null.
        /// Pages are keyed by the PageIdentifier struct, which compares by value. Unlike the other
        /// methods that return an optional projection, returnBatchProjection defaults to false
        /// here.
        /// </summary>
        Task<OptionalBatchProjection> UpsertAllMetadataAsync(Guid locationId, Guid batchId, IEnumerable<BatchMetadataParameterValue> batchMetadata = null, Dictionary<Guid, IEnumerable<BatchMetadataParameterValue>> documentsMetadata = null, Dictionary<PageIdentifier, IEnumerable<BatchMetadataParameterValue>> pagesMetadata = null, bool returnBatchProjection = false);

        /// <summary>
        /// shouldCloseStream defaults to true, and fileNameHint, mimeTypeHint and
        /// connectionStringName default to null, as in the other single-stream uploads.
        /// </summary>
        Task<BatchProjection> AddDocumentFile_ByStreamAsync(Guid locationId, Guid batchId, Stream stream, Guid documentId, Guid documentFileId, DocumentFileType docFileType, bool shouldCloseStream = true, string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null);
        Task<BatchProjection> AddPageFile_ByStreamAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, Stream stream, Guid pageFileId, int version, PageFileType pageFileType, bool shouldCloseStream = true, string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null);
        Task<BatchProjection> AddPageFileWithMetadata_ByStreamAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, Stream stream, Guid pageFileId, int version, PageFileType pageFileType, IEnumerable<BatchMetadataParameterValue> metadataToSet, bool shouldCloseStream = true, string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null);
        /// <summary>
        /// Adds several page files of one document in one call. Each
        /// AddPageFileWithMetadataBatchCYRIRIO item carries its own stream, ShouldCloseStream flag,
        /// version, type and metadata.
        /// </summary>
        Task<BatchProjection> AddPageFileWithMetadataBatch_ByStreamAsync(Guid locationId, Guid batchId, Guid documentId, IEnumerable<AddPageFileWithMetadataBatchCYRIRIO> batch, string connectionStringName = null);
        /// <summary>
        /// Unlike the other batch upload, this returns the hash and identifier of each stored
        /// binary instead of a projection.
        /// </summary>
        Task<List<BinaryInfoIdentifier>> AddExternalPageFileWithMetadataBatch_ByStreamAsync(Guid locationId, Guid batchId, Guid documentId, IEnumerable<AddExternalPageFileWithMetadataBatchCYRIRIO> batch, string connectionStringName = null);
        Task<BatchProjection> AddDocumentFiles_ByBatchBlob_Async(Guid locationId, Guid batchId, IEnumerable<DocFileInput> files);
        Task<BatchProjection> AddPageFiles_ByBatchBlobAsync(Guid locationId, Guid batchId, Guid documentId, IEnumerable<PageFileInput> files);
        /// <summary>
        /// Takes BlobPageFileInput items, each naming a proxy function and a cluster folder, and
        /// returns a list of ids rather than a projection.
        /// </summary>
        Task<List<Guid>> AddPageFiles_ByBatchAzureBlobAsync(Guid locationId, Guid batchId, Guid documentId, IEnumerable<BlobPageFileInput> files);
        /// <summary>
        /// The caller chooses the identifier; the returned BinaryInfoIdentifier adds the hash and
        /// can be passed to GetBatchBlobAsync.
        /// </summary>
        Task<BinaryInfoIdentifier> AddBatchBlobAsync(Guid locationId, Guid batchId, Guid identifier, Stream stream, string connectionStringName, bool shouldCloseStream = true, string fileNameHint = null, string mimeTypeHint = null);
        /// <summary>
        /// MigrateLocationHash works on one id and MigrateAllLocationsHash on the whole batch;
        /// deleteSource defaults to false and returnProjection to true.
        /// </summary>
        Task<OptionalBatchProjection> MigrateLocationHash(Guid locationId, Guid batchId, Guid id, bool deleteSource = false, string connectionStringName = null, bool returnProjection = true);
        Task<OptionalBatchProjection> MigrateAllLocationsHash(Guid locationId, Guid batchId, bool deleteSource = false, string connectionStringName = null, bool returnProjection = true);
        /// <summary>
        /// The only member without a locationId; it takes the batch id, the stream and its hints,
        /// and every parameter is required.
        /// </summary>
        Task<BlobIdentifierWithInfo> StoreStreamForUnlockedBatch(Guid batchId, Stream stream, string connectionStringName, string fileNameHint, string mimeTypeHint, bool shouldCloseStream);
    }
}
