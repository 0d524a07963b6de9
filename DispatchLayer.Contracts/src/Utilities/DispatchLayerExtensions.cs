/*
 * Bridges dispatch-layer requests to the batch service and manages per-page external metadata.
 * Request DTOs become their CYRIRIO counterparts by taking ownership of the stream named by
 * StreamId and rewinding it. DoThingSafely runs a delegate while holding a read or write lock
 * named by the token's batch id. ExternalFileUtilities reads JSON LinkedBinaryInfo records stored
 * under a page's "ExternalMetadata" metadata group. A record counts as current when its
 * LinkedFileId equals the string id of one of the page's files; the utilities fetch the linked
 * binary, migrate OCR records into OCR page files, or upload a new versioned record.
 */
using Batch.CYRIRIO.Domain;
using Batch.CYRIRIO.Domain.Projections;
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Services;
using CYRIRIO.Common;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.SystemsLayer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Batch.CYRIRIO.Services;
using Batch.CYRIRIO.Domain.Services;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DispatchLayer.Contracts.Utilities
{
	public static class DispatchLayerExtensions
	{
		/// <summary>
		/// Builds the whole read-only tree of documents, pages and files in one pass, because each
		/// wrapper's constructor snapshots its child collections.
		/// </summary>
		public static ROBatchProjection ToReadOnly(this BatchProjection batch)
		{
			return new(batch);
		}
		public static AddPageFileWithMetadataBatchCYRIRIO ToAddPageFileWithMetadataBatchCYRIRIO(this AddPageFileWithMetadataBatch batch, IStreamManagementService svc)
		{
			// The stream is resolved through svc by id and owned from here on, so the returned
			// object carries the only reference this method keeps.
			var stream = svc.TakeStreamOwnership(batch.StreamId);
			// Rewinds so the consumer reads from the first byte even if the stream was written or
			// read before; setting Position on a non-seekable stream throws NotSupportedException.
			stream.Position = 0;
			return new()
			{
				FileStream = stream,
				FileNameHint = batch.FileNameHint,
				MetadataToSet = batch.MetadataToSet,
				MimeTypeHint= batch.MimeTypeHint,
				PageFileType = batch.PageFileType,
				PageFileId = batch.PageFileId,
				PageId = batch.PageId,
				ShouldCloseStream = batch.ShouldCloseStream,
				Version = batch.Version,
			};
		}
		/// <summary>
		/// Same conversion as the page-file variant, but it copies FileRecordKey and
		/// BasedOnPageFileId instead of metadata, file id and file type.
		/// </summary>
		public static AddExternalPageFileWithMetadataBatchCYRIRIO ToAddExternalPageFileWithMetadataBatchCYRIRIO(this AddExternalPageFileWithMetadataBatch batch, IStreamManagementService svc)
		{
			var stream = svc.TakeStreamOwnership(batch.StreamId);
			stream.Position = 0;
			return new()
			{
				FileStream = stream,
				FileNameHint = batch.FileNameHint,
				FileRecordKey = batch.FileRecordKey,
				MimeTypeHint = batch.MimeTypeHint,
				BasedOnPageFileId = batch.BasedOnPageFileId,
				PageId = batch.PageId,
				ShouldCloseStream = batch.ShouldCloseStream,
				Version = batch.Version,
			};
		}
		/// <summary>
		/// Runs func under the batch's named lock and returns its result. callingFunction defaults
		/// to the caller's member name through CallerMemberName and is used both for the trace and
		/// for the lock request.
		/// </summary>
		public static async Task<TResult> DoThingSafely<TResult>(this INamedReaderWriterLocker namedLocker, bool writeOp, BatchToken token, Func<Task<TResult>> func, [CallerMemberName] string? callingFunction = default!)
		{
			BatchTrace.AddTrace(callingFunction);
			// The lock name is only the batch id, so every token for the same batch shares one
			// lock whatever its type, location or lock id.
			var threadLock = namedLocker.GetLock(token.BatchId.ToString());

			if (writeOp)
				await namedLocker.GetWriteLock(threadLock, callingFunction);
			else
				await namedLocker.GetReadLock(threadLock, callingFunction);

			// The lock is acquired before the try, so the finally releases only a lock that was
			// actually obtained; a failed acquisition propagates without a release.
			try
			{
				return await func.Invoke();
			}
			finally
			{
				// Releases the same kind of lock that was taken, chosen by the same writeOp flag,
				// so the lock is freed even when func throws.
				if (writeOp)
					namedLocker.ReleaseWriteLock(threadLock);
				else
					namedLocker.ReleaseReadLock(threadLock);
			}
		}
		/// <summary>
		/// Overload for asynchronous work with no result; locking, tracing and release order match
		/// the generic version.
		/// </summary>
		public static async Task DoThingSafely(this INamedReaderWriterLocker namedLocker, bool writeOp, BatchToken token, Func<Task> func, [CallerMemberName] string? callingFunction = default!)
		{
			BatchTrace.AddTrace(callingFunction);
			var threadLock = namedLocker.GetLock(token.BatchId.ToString());

			if (writeOp)
				await namedLocker.GetWriteLock(threadLock, callingFunction);
			else
				await namedLocker.GetReadLock(threadLock, callingFunction);

			try
			{
				await func.Invoke();
			}
			finally
			{
				if (writeOp)
					namedLocker.ReleaseWriteLock(threadLock);
				else
					namedLocker.ReleaseReadLock(threadLock);
			}
		}
		/// <summary>
		/// Overload for synchronous work: the lock acquisition is still awaited, so the method
		/// returns a Task even though func runs inline.
		/// </summary>
		public static async Task DoThingSafely(this INamedReaderWriterLocker namedLocker, bool writeOp, BatchToken token, Action func, [CallerMemberName] string? callingFunction = default!)
		{
			BatchTrace.AddTrace(callingFunction);
			var threadLock = namedLocker.GetLock(token.BatchId.ToString());

			if (writeOp)
				await namedLocker.GetWriteLock(threadLock, callingFunction);
			else
				await namedLocker.GetReadLock(threadLock, callingFunction);

			try
			{
				func.Invoke();
			}
			finally
			{
				if (writeOp)
					namedLocker.ReleaseWriteLock(threadLock);
				else
					namedLocker.ReleaseReadLock(threadLock);
			}
		}
		
	}
	/// <summary>
	/// Helpers for per-page external metadata. Each record is JSON for LinkedBinaryInfo stored at
	/// Metadata["ExternalMetadata"][key] on a page.
	/// </summary>
	public class ExternalFileUtilities
	{
	    /// <summary>
	    /// Moves legacy OCR records into OCR page files. One AddPageFiles_ByBatchBlob call is made
	    /// per qualifying page, each awaited in turn in document and page order.
	    /// </summary>
	    public static async Task MigrateExternalOcrMetadataIfNecessary(IDispatchLayerBatchService batchService, BatchToken batchToken, BatchProjection batchProjection)
	    {
	        // Batches already at schema version 2 or later are left untouched; for example,
	        // version 1 is migrated and version 2 returns at once.
	        if (batchProjection.SchemaVersion >= 2)
	            return;

	        string? serializedVal = null;

	        foreach (var batchDoc in batchProjection.Documents)
	        {
	            if (batchDoc.Pages == null)
	                continue;

	            foreach (var batchPage in batchDoc.Pages)
	            {
	                // A page qualifies only if it has no OCR page file and has an "OcrData"
	                // record. A page holding only an Origin file plus that record is migrated; a
	                // page that already has an OCR file is skipped, so a second run adds nothing.
	                if (
	                    (batchPage.PageFiles == null || !batchPage.PageFiles.Any(x => x.Type == PageFileType.OCR))
	                    && tryGetExternalMd("OcrData", batchPage, out serializedVal)
	                )
	                {
	                    var currentRecord = JsonConvert.DeserializeObject<LinkedBinaryInfo>(serializedVal!);

	                    // The new page file points at the existing binary by hash and identifier,
	                    // so no content is re-uploaded; a missing LengthHint becomes 0.
	                    await batchService.AddPageFiles_ByBatchBlob(
	                        batchToken,
	                        batchDoc.Id,
	                        new PageFileInput[]
	                        {
	                            new()
	                            {
	                                FileNameHint = "AzureDocumentOcr",
	                                Info = new()
	                                {
	                                    Hash =  currentRecord!.Hash,
	                                    Identifier = currentRecord.Identifier
	                                },
	                                LengthHint = currentRecord.LengthHint ?? 0,
	                                PageId = batchPage.Id,
	                                PageFileType = PageFileType.OCR
	                            }
	                        }
	                    );
	                }
	                serializedVal = null;
	            }
	        }
	    }

	    /// <summary>
	    /// Returns a stream of the linked binary when the record for key exists and is current, or
	    /// whenever getIfOutdated is true. The binary is fetched by hash and identifier through
	    /// GetBatchFile and then opened from the file's stream token. It returns null when there is
	    /// no record or the record is stale.
	    /// </summary>
	    private static async Task<Stream?> TryGetExternalMetadata(IDispatchLayerBatchService batchService,
	        IDispatchLayerStreamService streamService, string key,
	        PageProjection batchPage, BatchToken batchToken,
	        bool getIfOutdated = false)
	    {
	        LinkedBinaryInfo? currentRecord = null;
	        string? serializedVal;

	        if (tryGetExternalMd(key, batchPage, out serializedVal))
	        {
	            currentRecord = JsonConvert.DeserializeObject<LinkedBinaryInfo>(serializedVal!);

	            // Compares strings, so a match needs LinkedFileId in the same lowercase hyphenated
	            // form Guid.ToString() produces.
	            if (getIfOutdated || batchPage.PageFiles.Any(x => x.Id.ToString() == currentRecord!.LinkedFileId))
	            {
	                var file = await batchService.GetBatchFile(batchToken,
	                    new BinaryInfoIdentifier()
	                        { Hash = currentRecord!.Hash, Identifier = currentRecord!.Identifier }, null);

	                return await streamService.GetStream(file.StreamToken, null);
	            }
	        }

	        return null;
	    }

	    /// <summary>
	    /// Two-level lookup: the "ExternalMetadata" group, then key within it. It is false when
	    /// Metadata is null or either key is absent, and serializedVal is then null.
	    /// </summary>
	    private static bool tryGetExternalMd(string key, PageProjection batchPage, out string? serializedVal)
	    {
	        serializedVal = null;
	        return batchPage.Metadata != null && batchPage.Metadata.TryGetValue("ExternalMetadata", out var extMd) &&
	               extMd.TryGetValue(key, out serializedVal);
	    }


	    /// <summary>
	    /// Resolves the document and then the page by id. It returns null if the projection,
	    /// document or page is missing, then delegates to the page-level overload.
	    /// </summary>
	    [Obsolete]
	    public static async Task<Stream?> TryGetExternalMetadata(IDispatchLayerBatchService batchService,
	        IDispatchLayerStreamService streamService, string key,
	        BatchProjection? batchProjection, BatchToken batchToken, Guid documentId, Guid pageId,
	        bool getIfOutdated = false)
	    {
	        if (batchProjection == null)
	            return null;

	        var batchDoc = batchProjection.Documents.FirstOrDefault(d => d.Id == documentId);
	        if (batchDoc == null)
	            return null;

	        var batchPage = batchDoc.Pages.FirstOrDefault(p => p.Id == pageId);
	        if (batchPage == null)
	            return null;

	        return await TryGetExternalMetadata(batchService, streamService, key, batchPage, batchToken, getIfOutdated);
	    }

	    /// <summary>
	    /// Applies the same currency test as TryGetExternalMetadata but only reports whether it
	    /// passes, without fetching anything.
	    /// </summary>
	    private static async Task<bool> HasExternalMetadata(IDispatchLayerBatchService batchService, string key,
	        PageProjection batchPage, BatchToken batchToken,
	        bool getIfOutdated = false)
	    {
	        LinkedBinaryInfo? currentRecord = null;
	        string? serializedVal;

	        if (tryGetExternalMd(key, batchPage, out serializedVal))
	        {
	            currentRecord = JsonConvert.DeserializeObject<LinkedBinaryInfo>(serializedVal!);

	            if (getIfOutdated || batchPage.PageFiles.Any(x => x.Id.ToString() == currentRecord!.LinkedFileId))
	            {
	                return true;
	            }
	        }

	        return false;
	    }

	    /// <summary>
	    /// Resolves the document and page by id, giving false when any of them is missing, then
	    /// delegates to the page-level check.
	    /// </summary>
	    private static async Task<bool> HasExternalMetadata(IDispatchLayerBatchService batchService, string key,
	        BatchProjection? batchProjection, BatchToken batchToken, Guid documentId, Guid pageId,
	        bool getIfOutdated = false)
	    {
	        if (batchProjection == null)
	            return false;

	        var batchDoc = batchProjection.Documents.FirstOrDefault(d => d.Id == documentId);
	        if (batchDoc == null)
	            return false;

	        var batchPage = batchDoc.Pages.FirstOrDefault(p => p.Id == pageId);
	        if (batchPage == null)
	            return false;

	        return await HasExternalMetadata(batchService, key, batchPage, batchToken, getIfOutdated);
	    }

	    /// <summary>
	    /// Stores a new external record for key unless the current record already links to one of
	    /// the page's files. The content comes from getObjectToStore and is added as an external
	    /// page file based on the page's Origin file.
	    /// </summary>
	    [Obsolete]
	    public static async Task UpsertExternalMetadata(IDispatchLayerBatchService batchService, string key,
	        BatchProjection? batchProjection, BatchToken batchToken, Guid documentId, Guid pageId,
	        Func<Task<Stream>> getObjectToStore, string connectionStringName)
	    {
	        if (batchProjection == null)
	            return;

	        var batchDoc = batchProjection.Documents.FirstOrDefault(d => d.Id == documentId);
	        if (batchDoc == null)
	            return;

	        var batchPage = batchDoc.Pages.FirstOrDefault(p => p.Id == pageId);
	        if (batchPage == null)
	            return;

	        LinkedBinaryInfo? currentRecord = null;
	        string? serializedVal;

	        if (tryGetExternalMd(key, batchPage, out serializedVal))
	        {
	            currentRecord = JsonConvert.DeserializeObject<LinkedBinaryInfo>(serializedVal!);

	            // A current record ends the method before getObjectToStore is called, so the
	            // content is produced only when an upload will happen.
	            if (batchPage.PageFiles.Any(x => x.Id.ToString() == currentRecord!.LinkedFileId))
	                return;
	        }
	         
	        // Takes the first Origin file if several exist; with none, BasedOnPageFileId is sent
	        // as null.
	        var pageFileRaw = batchPage.PageFiles.FirstOrDefault(x => x.Type == PageFileType.Origin);


	        // The using declaration disposes s when the method ends, after the add call below has
	        // been awaited.
	        using var s = await getObjectToStore();
	        
	        var streamToken = await batchService.MakeStreamAvailableToBatch(batchToken, s, closeStream: false);
	        // note ShouldCloseStream must ALWAYS be true here
	        await batchService.AddExternalPageFileWithMetadataBatch_ByStream(batchToken, documentId, new List<AddExternalPageFileWithMetadataBatch>
	        {
	            new AddExternalPageFileWithMetadataBatch()
	            {
	                // Version starts at 1 for a new key and otherwise increments the stored one;
	                // for example, a record at version 3 is replaced by version 4.
	                FileRecordKey = key,
	                BasedOnPageFileId = pageFileRaw?.Id,
	                PageId = pageId,
	                ShouldCloseStream = true,
	                Version = currentRecord == null ? 1 : currentRecord.Version+1,
	                StreamId = streamToken.StreamId,
	                MimeTypeHint = "application/octet-stream"
	            }
	        }, connectionStringName);
	    }

	}
}
