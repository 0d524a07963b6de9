/*
 * Copies one batch from this session's dispatch layer into a target layer given by its lock and
 * batch services. It reads the source batch and creates a target batch with the same id and name.
 * Then, for each document in Index order, it adds the document, its metadata and files, then its
 * pages in Index order with their metadata and files, and commits at the end. Each file is opened
 * from the source stream service, made available to the target batch, added by the new stream id,
 * and the source stream is disposed. Nothing already written is undone if a step throws before
 * CommitBatch.
 */
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DispatchLayer.Services
{
    /// <summary>
    /// Copies a batch of this dispatch layer into another one: the batch, its documents, pages and files with their
    /// metadata, rebuilt through the target's services (files stored under the target connection string, if one is
    /// named), then committed there.
    /// </summary>
    public class BatchMigrationService : IBatchMigrationService
    {
        /// <summary>
        /// This is used to resolve the source batch and stream services on each migration.
        /// </summary>
        private readonly DispatchLayerSession _session;

        public BatchMigrationService(DispatchLayerSession session)
        {
            _session = session;
        }

        /// <summary>
        /// targetConnectionStringName is passed unchanged to every file added on the target.
        /// </summary>
        public async Task<BatchToken> MigrateBatch(IDispatchLayerLockService targetLock, IDispatchLayerBatchService targetBatchService, BatchToken sourceToken, string targetConnectionStringName)
        {
            var source = _session.GetService<IDispatchLayerBatchService>();
            var streams = _session.GetService<IDispatchLayerStreamService>();
            var batch = await source.GetBatch(sourceToken);

            var target = await targetLock.CreateBatch(batch.Id, batch.Name, false);
            await targetBatchService.UpsertBatchMetadata(target, _values(batch.Metadata));
            // Ordering by Index adds documents in the order they have in the source.
            foreach (var document in batch.Documents.OrderBy(d => d.Index))
            {
                await targetBatchService.AddDocument(target, document.Id);
                await targetBatchService.UpsertDocumentMetadata(target, document.Id, _values(document.Metadata));
                foreach (var file in document.Files)
                {
                    var binary = await source.GetDocumentFile(sourceToken, document.Id, file.Id);
                    // The using block disposes the source stream once its copy has been added to
                    // the target.
                    using (var stream = await streams.GetStream(binary.StreamToken))
                    {
                        var token = await targetBatchService.MakeStreamAvailableToBatch(target, stream, false);
                        await targetBatchService.AddDocumentFile_ByStream(target, token.StreamId, document.Id, file.Id, file.Type, binary.BinaryInfo.FileNameHint, binary.BinaryInfo.MimeTypeHint, targetConnectionStringName);
                    }
                }
                // Pages are added in source Index order, after all of the document's files.
                foreach (var page in document.Pages.OrderBy(p => p.Index))
                {
                    await targetBatchService.AddPage(target, document.Id, page.Id);
                    await targetBatchService.UpsertPageMetadata(target, document.Id, page.Id, _values(page.Metadata));
                    foreach (var file in page.PageFiles)
                    {
                        var binary = await source.GetPageFile(sourceToken, document.Id, page.Id, file.Id);
                        using (var stream = await streams.GetStream(binary.StreamToken))
                        {
                            var token = await targetBatchService.MakeStreamAvailableToBatch(target, stream, false);
                            await targetBatchService.AddPageFileWithMetadata_ByStream(target, document.Id, page.Id, token.StreamId, file.Id, 0, file.Type, _values(file.Metadata),
                                binary.BinaryInfo.FileNameHint, binary.BinaryInfo.MimeTypeHint, targetConnectionStringName);
                        }
                    }
                }
            }
            // Returns the token of the committed target batch.
            return await targetLock.CommitBatch(target);
        }

        /// <summary>
        /// Flattens bucketed metadata into one value per bucket and key, e.g.
        /// {"a":{"x":"1","y":"2"}} gives (a,x,1) and (a,y,2); null metadata gives an empty list.
        /// </summary>
        private static List<BatchMetadataParameterValue> _values(ReadOnlyDictionary<string, ReadOnlyDictionary<string, string>> metadata)
        {
            return (metadata ?? new ReadOnlyDictionary<string, ReadOnlyDictionary<string, string>>(new Dictionary<string, ReadOnlyDictionary<string, string>>()))
                .SelectMany(bucket => bucket.Value.Select(kv => new BatchMetadataParameterValue { Bucket = bucket.Key, Key = kv.Key, Value = kv.Value }))
                .ToList();
        }
    }
}
