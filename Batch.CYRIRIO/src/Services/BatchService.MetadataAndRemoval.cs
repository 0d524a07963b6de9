/*
 * Holds the BatchService operations that reorder and move pages and documents, set or remove
 * metadata at batch, document, page and page-file level, and delete batches, documents, document
 * files and pages. Each operation resolves the batch's container, reads the current node state,
 * and builds its edits from that snapshot. It then commits them through CommitChangesAsync as one
 * operation with a fresh Guid. Ordering is kept as a 1-based integer "Key_Index" property on each
 * node, which these methods renumber so siblings stay contiguous. Most methods read the state
 * again after committing so that the returned projection shows the change.
 */
namespace Batch.CYRIRIO.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Batch.CYRIRIO.Domain;
    using Batch.CYRIRIO.Domain.Projections;
    using Batch.CYRIRIO.Domain.Services;
    using Batch.CYRIRIO.Utilities;
    using Batch.CYRIRIO.Utilities.Projections;
    using global::CYRIRIO.SystemsLayer.Domain;
    using global::CYRIRIO.Systems.Nodes.Domain;
    using global::CYRIRIO.Systems.Nodes.Domain.Builders;
    using global::CYRIRIO.Systems.Nodes.Domain.Nodes;
    using global::CYRIRIO.Systems.Nodes.Domain.Properties;
    using static global::CYRIRIO.Systems.Nodes.Domain.NodeUtilities;

    public partial class BatchService : IBatchService
    {
        /// <summary>
        /// Moves the given pages from one document to a position in another, or within the same
        /// document. Indexes are 1-based. A null targetIndex means the end of the target document.
        /// </summary>
        public async Task<OptionalBatchProjection> MovePagesAsync(Guid locationId, Guid batchId, Guid documentId, Guid targetDocumentId, Guid[] pageIds, int? targetIndex = null, bool returnBatchProjection = true)
        {
            string opName = _getOperationName(nameof(MovePagesAsync));
            var system = _getContainer(locationId, batchId);

            // pull current data
            var state = await system.NodeSystem.GetCurrentStateAsync();
            var batchProj = state.ToBatchProjection(batchId);

            // Single throws if either document id is absent from the batch. When both ids are the
            // same, sourcePages and docPages hold the same pages.
            var sourcePages = batchProj.Documents.Single(d => d.Id == documentId).Pages;
            var docPages = batchProj.Documents.Single(d => d.Id == targetDocumentId).Pages;

            // Every page id must already be on the source document, so the index lookup inside the
            // commit always finds a page.
            for (int i = 0; i < pageIds.Length; i++)
                if (!sourcePages.Any(x => x.Id == pageIds[i]))
                    throw new Exception("Move pages operation failed. There is no page with id " + pageIds[i] + " on document " + documentId);

            // A null targetIndex makes this lifted comparison false, so null passes through to the
            // next line.
            if (targetIndex < 1) throw new Exception("Move pages operation failed. Cannot move documents to a negative index");
            if (targetIndex > docPages.Count + 1 || !targetIndex.HasValue) targetIndex = docPages.Count + 1; // sets to the end of the doc. adding 1, because we're going to include all the pages we're moving in the count
            // When moving within one document, the moved block must still fit after the other
            // pages. For example, with 5 pages, moving 2 pages with a target of 5 gives 5 > 3, so
            // the target becomes 5 - 1 = 4 and the block takes positions 4 and 5.
            if (documentId == targetDocumentId && targetIndex > (docPages.Count - pageIds.Length)) targetIndex = docPages.Count - (pageIds.Length - 1);

            // move pages
            var completed = await system.NodeSystem.CommitChangesAsync(builder =>
            {
                var opBuilder = builder.CreateNewOperation(Guid.NewGuid(),opName);
                // origIndex walks docPages in list order, while newIndex is the last index handed
                // out. Moved pages are skipped during the walk so that they are not counted twice.
                int origIndex = 0;
                int newIndex = 0;

                // move the pages on the target doc up the index skipping over documents that are getting moved so we can then insert the pages
                while (newIndex < targetIndex - 1)
                {
                    if (!pageIds.Contains(docPages[origIndex].Id))
                    {
                        newIndex++;
                        // An update is queued only when the index actually changes, which keeps
                        // the operation limited to real edits.
                        if (docPages[origIndex].Index != newIndex) opBuilder.SetupUpdateNodeProperties(docPages[origIndex].Id, new PropertyList().SetIntegerProperty("Key_Index", newIndex));
                    }
                    origIndex++;
                }

                // update pages that are getting moved
                for (int i = 0; i < pageIds.Length; i++)
                {
                    newIndex++;
                    // The current index is read from the source document, because that is where
                    // the page sits before the commit.
                    if (sourcePages.FirstOrDefault(x => x.Id == pageIds[i])?.Index != newIndex) opBuilder.SetupUpdateNodeProperties(pageIds[i], new PropertyList().SetIntegerProperty("Key_Index", newIndex));
                }

                // finish updating indexes
                while (origIndex < docPages.Count)
                {
                    if (!pageIds.Contains(docPages[origIndex].Id))
                    {
                        newIndex++;
                        if (docPages[origIndex].Index != newIndex) opBuilder.SetupUpdateNodeProperties(docPages[origIndex].Id, new PropertyList().SetIntegerProperty("Key_Index", newIndex));
                    }
                    origIndex++;
                }

                // move the actual pages
                if (documentId != targetDocumentId)
                {
                    // MoveNodesToParent is queued in the same operation as the index updates, so
                    // reparenting and renumbering commit together.
                    opBuilder.MoveNodesToParent(pageIds, documentId, targetDocumentId);
                    int index = 1;
                    // Renumbers the pages left behind from 1. For example, source pages at 1..4
                    // with page 2 moved out leave the remaining three at 1, 2 and 3, so only the
                    // old 3 and 4 are updated.
                    for (int i = 0; i < sourcePages.Count; i++)
                    {
                        if (!pageIds.Contains(sourcePages[i].Id))
                        {
                            if (sourcePages[i].Index != index) opBuilder.SetupUpdateNodeProperties(sourcePages[i].Id, new PropertyList().SetIntegerProperty("Key_Index", index));
                            index++;
                        }
                    }
                }

            });

            // A false commit result becomes an exception, so callers never receive a projection
            // from a commit that failed.
            if (!completed) throw new Exception("Move pages operation failed");

            // The state is read again after the commit because the earlier snapshot does not
            // contain the new indexes.
            if (returnBatchProjection)
            {
                state = await system.NodeSystem.GetCurrentStateAsync();
                return state.ToBatchProjection(batchId);
            }
            else
            {
                return OptionalBatchProjection.Missing;
            }
        }

        /// <summary>
        /// Resolves the batch node from the current state and hands it to the shared upsert helper.
        /// The "BATCH_METADATA" string passed with it is the value that differs between the batch,
        /// document, page and page-file variants below.
        /// </summary>
        public async Task<BatchProjection> UpsertBatchMetadataAsync(Guid locationId, Guid batchId, IEnumerable<BatchMetadataParameterValue> metadataToSet)
        {
            var opName = _getOperationName(nameof(UpsertBatchMetadataAsync));
            var system = _getContainer(locationId, batchId);

            var ns = await system.NodeSystem.GetCurrentStateAsync();
            var batchNode = ns.GetBatchNode(batchId);
            return await _upsertMetadataAsync(system.NodeSystem, batchId, batchNode, "BATCH_METADATA", metadataToSet, nameof(UpsertBatchMetadataAsync));
        }

        /// <summary>
        /// Mirrors the upsert variant, using the same batch node lookup but passing the remove
        /// helper the parameters to drop.
        /// </summary>
        public async Task<BatchProjection> RemoveBatchMetadataAsync(Guid locationId, Guid batchId, IEnumerable<BatchMetadataParameter> metadataToRemove)
        {
            var opName = _getOperationName(nameof(RemoveBatchMetadataAsync));
            var system = _getContainer(locationId, batchId);

            var ns = await system.NodeSystem.GetCurrentStateAsync();
            var batchNode = ns.GetBatchNode(batchId);
            return await _removeMetadataAsync(system.NodeSystem, batchId, batchNode, "BATCH_METADATA", metadataToRemove, nameof(RemoveBatchMetadataAsync));
        }

        /// <summary>
        /// Locates the document node by batch and document id before delegating, so the node lookup
        /// fails first if the document is absent.
        /// </summary>
        public async Task<BatchProjection> UpsertDocumentMetadataAsync(Guid locationId, Guid batchId, Guid documentId, IEnumerable<BatchMetadataParameterValue> metadataToSet)
        {
            var opName = _getOperationName(nameof(UpsertDocumentMetadataAsync));
            var system = _getContainer(locationId, batchId);

            var ns = await system.NodeSystem.GetCurrentStateAsync();
            var documentNode = ns.GetDocumentNode(batchId, documentId);
            return await _upsertMetadataAsync(system.NodeSystem, batchId, documentNode, "DOCUMENT_METADATA", metadataToSet, nameof(UpsertDocumentMetadataAsync));
        }

        /// <summary>
        /// Removal counterpart for a document's metadata, resolving the node in the same way as the
        /// upsert above.
        /// </summary>
        public async Task<BatchProjection> RemoveDocumentMetadataAsync(Guid locationId, Guid batchId, Guid documentId, IEnumerable<BatchMetadataParameter> metadataToRemove)
        {
            var opName = _getOperationName(nameof(RemoveDocumentMetadataAsync));
            var system = _getContainer(locationId, batchId);

            var ns = await system.NodeSystem.GetCurrentStateAsync();
            var documentNode = ns.GetDocumentNode(batchId, documentId);
            return await _removeMetadataAsync(system.NodeSystem, batchId, documentNode, "DOCUMENT_METADATA", metadataToRemove, nameof(RemoveDocumentMetadataAsync));
        }

        /// <summary>
        /// For page metadata the node is found through batch, document and page ids. The operation
        /// name passed on is a literal that equals the method name.
        /// </summary>
        public async Task<BatchProjection> UpsertPageMetadataAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, IEnumerable<BatchMetadataParameterValue> metadataToSet)
        {
            var system = _getContainer(locationId, batchId);

            var ns = await system.NodeSystem.GetCurrentStateAsync();
            var pageNode = ns.GetPageNode(batchId, documentId, pageId);
            return await _upsertMetadataAsync(system.NodeSystem, batchId, pageNode, "PAGE_METADATA", metadataToSet, "UpsertPageMetadataAsync");
        }

        /// <summary>
        /// Removal counterpart for page metadata, with the same three-level node lookup.
        /// </summary>
        public async Task<BatchProjection> RemovePageMetadataAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, IEnumerable<BatchMetadataParameter> metadataToRemove)
        {
            var system = _getContainer(locationId, batchId);

            var ns = await system.NodeSystem.GetCurrentStateAsync();
            var pageNode = ns.GetPageNode(batchId, documentId, pageId);
            return await _removeMetadataAsync(system.NodeSystem, batchId, pageNode, "PAGE_METADATA", metadataToRemove, "RemovePageMetadataAsync");
        }

        /// <summary>
        /// Page-file metadata needs all four ids to reach the node before delegating with
        /// "PAGEFILE_METADATA".
        /// </summary>
        public async Task<BatchProjection> UpsertPageFileMetadataAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, Guid pageFileId, IEnumerable<BatchMetadataParameterValue> metadataToSet)
        {
            string opName = _getOperationName(nameof(UpsertPageFileMetadataAsync));
            var system = _getContainer(locationId, batchId);

            var ns = await system.NodeSystem.GetCurrentStateAsync();
            var pageFileNode = ns.GetPageFileNode(batchId, documentId, pageId, pageFileId);
            return await _upsertMetadataAsync(system.NodeSystem, batchId, pageFileNode, "PAGEFILE_METADATA", metadataToSet, nameof(UpsertPageFileMetadataAsync));
        }

        /// <summary>
        /// Removal counterpart for page-file metadata, resolving the same four-level node.
        /// </summary>
        public async Task<BatchProjection> RemovePageFileMetadataAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, Guid pageFileId, IEnumerable<BatchMetadataParameter> metadataToRemove)
        {
            string opName = _getOperationName(nameof(RemovePageFileMetadataAsync));
            var system = _getContainer(locationId, batchId);

            var ns = await system.NodeSystem.GetCurrentStateAsync();
            var pageFileNode = ns.GetPageFileNode(batchId, documentId, pageId, pageFileId);
            return await _removeMetadataAsync(system.NodeSystem, batchId, pageFileNode, "PAGEFILE_METADATA", metadataToRemove, nameof(RemovePageFileMetadataAsync));
        }

        /// <summary>
        /// Moves one document to newIndex and renumbers every other document in the batch around
        /// it.
        /// </summary>
        public async Task<OptionalBatchProjection> ReorderDocumentAsync(Guid locationId, Guid batchId, Guid documentId, int newIndex, bool returnBatchProjection = true)
        {
            string opName = _getOperationName(nameof(ReorderDocumentAsync));
            var system = _getContainer(locationId, batchId);

            var ns = await system.NodeSystem.GetCurrentStateAsync();
            var batchProj = ns.ToBatchProjection(batchId);
            // Sorting by Index makes list position i match the current order, which the
            // renumbering loops depend on.
            var documents = batchProj.Documents.OrderBy(x => x.Index).ToList();
            if (!documents.Any(x => x.Id == documentId)) throw new Exception("Document not moved. A document with the id " + documentId + " does not exist on batch " + batchId);
            // newIndex must be between 1 and the document count inclusive.
            if (documents.Count < newIndex || newIndex < 1) throw new Exception("Document not moved. A document cannot be moved to an invalid index");

            var saved = await system.NodeSystem.CommitChangesAsync(builder =>
            {
                var opBuilder = builder.CreateNewOperation(Guid.NewGuid(), opName);

                int oldIndex = 0;
                int updateIndex = 0;

                // Unlike the page methods, an index write is queued for every document passed,
                // even when its index is unchanged. For example, with A, B, C and D at 1..4 and D
                // moved to 2, this loop sets A to 1, D gets 2, and the second loop sets B to 3 and
                // C to 4.
                while (updateIndex < newIndex - 1)
                {
                    if (documents[oldIndex].Id != documentId)
                    {
                        updateIndex++;
                        opBuilder.SetupUpdateNodeProperties(documents[oldIndex].Id, new PropertyList().SetIntegerProperty("Key_Index", updateIndex));
                    }
                    oldIndex++;
                }
                // commit the reorder
                opBuilder.SetupUpdateNodeProperties(documentId, new PropertyList().SetIntegerProperty("Key_Index", newIndex));
                // Advances past the slot taken by the moved document so that the next document
                // receives newIndex + 1.
                updateIndex++;
                while (oldIndex < documents.Count)
                {
                    if (documents[oldIndex].Id != documentId)
                    {
                        updateIndex++;
                        opBuilder.SetupUpdateNodeProperties(documents[oldIndex].Id, new PropertyList().SetIntegerProperty("Key_Index", updateIndex));
                    }
                    oldIndex++;
                }
            });
            if (returnBatchProjection)
            {
                ns = await system.NodeSystem.GetCurrentStateAsync();

                return ns.ToBatchProjection(batchId);
            }
            else
            {
                return OptionalBatchProjection.Missing;
            }
        }

        /// <summary>
        /// Moves one page to newIndex within its document, using the projection's page list order
        /// as the current order.
        /// </summary>
        public async Task<OptionalBatchProjection> ReorderPageAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, int newIndex, bool returnBatchProjection = true)
        {
            string opName = _getOperationName(nameof(ReorderPageAsync));
            var system = _getContainer(locationId, batchId);
            var state = await system.NodeSystem.GetCurrentStateAsync(); // odn't place in the commit operation, the tags will get all jacked up and possibly deleted

            var pageNodeExists = state.Node.NodeExists(pageId);

            // pull current data
            var batchProj = state.ToBatchProjection(batchId);

            var document = batchProj.Documents.Single(d => d.Id == documentId);

            if (!document.Pages.Any(x => x.Id == pageId)) throw new Exception("Reorder pages failed. A page with the id " + pageId + " does not exist on document " + documentId);
            // newIndex must lie within 1..page count.
            if (document.Pages.Count < newIndex || newIndex < 1) throw new Exception("Page not moved. A page cannot be moved to an invalid index");

            var completed = await system.NodeSystem.CommitChangesAsync(builder =>
            {
                var opBuilder = builder.CreateNewOperation(Guid.NewGuid(), opName);
                int oldIndex = 0;
                int newItemIndex = 0;

                // move the pages on the document upto the index just before the new index
                while (newItemIndex < newIndex - 1)
                {
                    if (document.Pages[oldIndex].Id != pageId)
                    {
                        newItemIndex++;
                        if (document.Pages[oldIndex].Index != newItemIndex) opBuilder.SetupUpdateNodeProperties(document.Pages[oldIndex].Id, new PropertyList().SetIntegerProperty("Key_Index", newItemIndex));
                    }
                    oldIndex++;
                }

                // insert the page at its new index
                newItemIndex++;
                opBuilder.SetupUpdateNodeProperties(pageId, new PropertyList().SetIntegerProperty("Key_Index", newItemIndex));

                // finish reindexing the remaining pages
                while (oldIndex < document.Pages.Count)
                {
                    if (document.Pages[oldIndex].Id != pageId)
                    {
                        newItemIndex++;
                        if (document.Pages[oldIndex].Index != newItemIndex) opBuilder.SetupUpdateNodeProperties(document.Pages[oldIndex].Id, new PropertyList().SetIntegerProperty("Key_Index", newItemIndex));
                    }
                    oldIndex++;
                }
            });
            if (returnBatchProjection)
            {
                state = await system.NodeSystem.GetCurrentStateAsync();
                return state.ToBatchProjection(batchId);
            }
            else
            {
                return OptionalBatchProjection.Missing;
            }
        }

        /// <summary>
        /// Optionally deletes the remote blobs first, then drops the container from the local cache
        /// and from the authority. The result is true whenever no exception is thrown.
        /// </summary>
        public async Task<bool> RemoveBatchAsync(Guid locationId, Guid batchId, bool remote = false, bool force = false)
        {
            if (remote)
                await DeleteBlobsAsync(locationId, batchId);

            _fileService.RemoveContainerFromCache(batchId);
            // force is passed through unchanged to the authority removal.
            await _fileService.RemoveContainerFromAuthorityAsync(batchId, force);

            return true;
        }

        public async Task<BatchProjection> RemoveDocumentAsync(Guid locationId, Guid batchId, Guid documentId)
        {
            var opName = _getOperationName(nameof(RemoveDocumentAsync));
            var system = _getContainer(locationId, batchId);
            return await removeDocumentAsync(batchId, documentId, opName, system);
        }

        /// <summary>
        /// Deletes a document and shifts every later document down by one index in the same
        /// operation.
        /// </summary>
        private static async Task<BatchProjection> removeDocumentAsync(Guid batchId, Guid documentId, string opName, IMAHContainer system)
        {
            //pull current data
            var state = await system.NodeSystem.GetCurrentStateAsync();
            var documents = state.ToBatchProjection(batchId).Documents.ToList();
            // First throws if the document id is not in the batch.
            var document = documents.First(x => x.Id == documentId);
            var opid = Guid.NewGuid();
            var saved = await system.NodeSystem.CommitChangesAsync(builder =>
            {
                var opBuilder = builder.CreateNewOperation(opid, opName);

                opBuilder.DeleteNode(documentId);

                // Assumes list position i holds the document with Index i + 1, so starting at the
                // deleted document's Index reaches exactly the documents after it. For example,
                // deleting index 2 of 4 rewrites positions 2 and 3 from 3 and 4 to 2 and 3.
                for (int i = document.Index; i < documents.Count; i++)
                {
                    opBuilder.SetupUpdateNodeProperties(documents[i].Id, new PropertyList().SetIntegerProperty("Key_Index", documents[i].Index - 1));
                }
            });
            if (!saved) throw new Exception("Document not removed");

            state = await system.NodeSystem.GetCurrentStateAsync();
            return state.ToBatchProjection(batchId);
        }

        public async Task<BatchProjection> RemoveDocumentFileAsync(Guid locationId, Guid batchId, Guid documentId, Guid documentFileId)
        {
            string opName = _getOperationName(nameof(RemoveDocumentFileAsync));

            var system = _getContainer(locationId, batchId);
            var state = await system.NodeSystem.GetCurrentStateAsync();

            // The node is resolved before the commit so that its NodeId can be deleted inside the
            // operation.
            var node = state.GetDocumentFileNode(batchId, documentId, documentFileId);

            var completed = await system.NodeSystem.CommitChangesAsync(builder =>
            {
                builder.CreateNewOperation(Guid.NewGuid(), opName).DeleteNode(node.NodeId);
            });
            if (!completed) throw new Exception("Delete document file operation failed");
            state = await system.NodeSystem.GetCurrentStateAsync();
            return state.ToBatchProjection(batchId);
        }

        /// <summary>
        /// Deletes every page of a document in one operation, while the document node itself is
        /// kept.
        /// </summary>
        public async Task<OptionalBatchProjection> RemoveAllPagesAsync(Guid locationId, Guid batchId, Guid documentId, bool returnBatchProjection = true)
        {
            string opName = _getOperationName(nameof(RemoveAllPagesAsync));

            // pull current data
            var system = _getContainer(locationId, batchId);
            var state = await system.NodeSystem.GetCurrentStateAsync();
            var Pages = state.GetDocumentNode(batchId, documentId).ToDocumentProjection(state).Pages.ToList();

            // With no pages, no commit is attempted and the method goes straight to building the
            // result.
            if (Pages.Any() )
            {
                var opid = Guid.NewGuid();
                var saved = await system.NodeSystem.CommitChangesAsync(builder =>
                {
                    var opBuilder = builder.CreateNewOperation(opid, opName);

                    foreach (var page in Pages)
                    {
                        opBuilder.DeleteNode(page.Id);
                    }
                });
                if (!saved) throw new Exception("Page not removed");
            }

            // When requested, the result comes from a fresh read after the deletions.
            if (returnBatchProjection)
            {
                state = await system.NodeSystem.GetCurrentStateAsync();
                return state.ToBatchProjection(batchId);
            }
            else
            {
                return OptionalBatchProjection.Missing;
            }
        }
    }
}
