/*
 * Copies a document or a single page, splits a range of pages into a new document, upserts
 * metadata, and reads stored node events, each against the container that _getContainer returns
 * for a location and batch. Each changing operation reads the current NodeState and builds a
 * BatchProjection to check indexes. It then commits one named operation through
 * CommitChangesAsync, whose builder records index shifts, new or moved nodes, copied binaries and
 * copied metadata. Positions are 1-based "Key_Index" properties, and items at or after an
 * insertion point move up by one. A failed commit throws; otherwise the method re-reads the state
 * and returns the batch projection, or returns OptionalBatchProjection.Missing.
 */
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Utilities.Projections;
using CYRIRIO.Systems.Binary;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Services;
using CYRIRIO.Systems.Nodes.Utilities;
using CYRIRIO.SystemsLayer.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CYRIRIO.Systems.Nodes;
using CYRIRIO.SystemsLayer;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using System.IO;

namespace Batch.CYRIRIO.Services
{
    public partial class BatchService : IBatchService
    {
        private class PageToKeyInfo
        {
            public Guid PageId;
            public string FileRecordKey;
        }

        /// <summary>
        /// Duplicates a whole document as a new document at targetIndex, or at the end when it is
        /// null. Its pages, page files, document files and metadata children are copied too, and
        /// every file's binary is copied through _copyBinaryInfoAsync so the new nodes get their
        /// own BinaryInfo.
        /// </summary>
        async Task<OptionalBatchProjection> _copyDocumentAsync(string operationName, Guid locationId, Guid batchId, Guid documentId, Int32? targetIndex, Boolean returnBatchProjection = true)
        {
            IMAHContainer system = _getContainer(locationId, batchId);

            INodeSystem ns = system.NodeSystem;
            IBinarySystem bs = system.BinarySystem;

            NodeState state = await system.NodeSystem.GetCurrentStateAsync();

            var sourceDocumentNode = state.GetDocumentNode(batchId, documentId);
            var sourcePageNodes = sourceDocumentNode.GetChildrenOfNodeType("PAGE");

            BatchProjection  batchProj = state.ToBatchProjection(batchId);
            DocumentProjection docProj = batchProj.Documents.Single(dc => dc.Id == documentId);


            // Valid positions run from 1 to Count+1. With 3 documents, null becomes 4 (append), 4
            // is accepted, and 0 or 5 throws before anything is committed.
            if (!targetIndex.HasValue)
                targetIndex = batchProj.Documents.Count + 1;
            else if (targetIndex < 1 || targetIndex > batchProj.Documents.Count + 1)
                throw new Exception($"Copy Document failed. The target index {targetIndex} is invalid");

            int copyIndex = targetIndex.Value;


            var documentFileNodes = sourceDocumentNode.GetChildrenOfNodeType("DOCUMENTFILE");
            var binaryInfos = new List<BinaryInfo>() { };


            var saved = await system.NodeSystem.CommitChangesAsync(async builder =>
            {

                Guid newDocumentId = Guid.NewGuid();
                var eventBuilder = builder.CreateNewOperation(Guid.NewGuid(), operationName);
                // Frees slot copyIndex by raising every later document's index by one, taking list
                // position didx as the document with index didx+1. With documents 1..3 and
                // copyIndex 2, didx runs 1..2, so indexes 2 and 3 become 3 and 4.
                for (int didx = copyIndex - 1; didx < batchProj.Documents.Count; didx++)
                    eventBuilder = eventBuilder.SetupUpdateNodeProperties(batchProj.Documents[didx].Id, new PropertyList().SetIntegerProperty("Key_Index", batchProj.Documents[didx].Index + 1));


                eventBuilder = eventBuilder.AddDocumentNodes(batchId, newDocumentId, copyIndex);

                // The copied pages are numbered 1, 2, 3… in the order the source page nodes are
                // enumerated, not from the source pages' own Key_Index values.
                int nextPageIndex = 1;
                foreach (var pageNode in sourcePageNodes)
                {
                    Guid pageId = Guid.NewGuid();
                    eventBuilder = eventBuilder.AddPageOperations(newDocumentId, pageId, nextPageIndex, operationName);
                    nextPageIndex++;


                    var pageFiles = pageNode.GetChildrenOfNodeType("PAGEFILE");
                    foreach (var file in pageFiles)
                    {
                        // Each page file's binary is copied from its location hash, and the
                        // extension of the copy's file name hint is stored with the new page file
                        // node.
                        var binaryInfo = await _copyBinaryInfoAsync(bs, file.ToPageFileProjection(state).LocationHash, file.NodeId);
                        binaryInfos.Add(binaryInfo);
                        var extension = Path.GetExtension(binaryInfo.FileNameHint);

                        // The file type is stored as an integer property and is cast back to the
                        // enum so the new node keeps the same type.
                        var pageFileType = (PageFileType)file.Properties.GetIntegerPropertyValue("Key_PageFileType");
                        eventBuilder = eventBuilder.AddPageFileOperations(pageId, binaryInfo, extension, pageFileType);
                    }

                    // Page metadata children are copied under the new page id only when the source
                    // page has any.
                    var metadataNodes = pageNode.GetChildrenOfNodeType("PAGE_METADATA");
                    if (metadataNodes.Any())
                        eventBuilder = eventBuilder.CopyChildNodes(pageNode, pageId, "PAGE_METADATA");

                }

                // Document-level files are copied the same way as page files but attached to the
                // new document node.
                foreach (var file in documentFileNodes)
                {
                    var binaryInfo = await _copyBinaryInfoAsync(bs, file.ToDocumentFileProjection(state).LocationHash, file.NodeId);
                    binaryInfos.Add(binaryInfo);
                    var extension = Path.GetExtension(binaryInfo.FileNameHint);
                        var documentFileType = (DocumentFileType)file.Properties.GetIntegerPropertyValue("Key_DocumentFileType");

                    eventBuilder = eventBuilder.AddDocumentFileNodes(newDocumentId, binaryInfo, extension, documentFileType);
                }

                var metadataNode = sourceDocumentNode.GetChildrenOfNodeType("DOCUMENT_METADATA");
                if (metadataNode.Any())
                    eventBuilder = eventBuilder.CopyChildNodes(sourceDocumentNode, newDocumentId, "DOCUMENT_METADATA");

            });
            // All builder steps go through a single commit, so a false result raises an exception
            // and no projection is returned.
            if (!saved) throw new Exception("Document not copied");

            if (returnBatchProjection)
            {
                NodeState state2 = await system.NodeSystem.GetCurrentStateAsync();

                return state2.ToBatchProjection(batchId);
            }
            else
            {

                return OptionalBatchProjection.Missing;
            }
        }

        /// <summary>
        /// Copies one page, with its files and metadata, into targetDocumentId under the caller's
        /// newPageId. The target may be the source document or another one. The node and binary
        /// systems are passed in rather than resolved from a location.
        /// </summary>
        async Task<OptionalBatchProjection> _copyPageAsync(INodeSystem ns, IBinarySystem bs, Guid batchId, Guid originalDocumentId, Guid targetDocumentId, Guid pageId, Guid newPageId, string operationName, Int32? newIndex, Boolean returnBatchProjection = true)
        {
            NodeState state = await ns.GetCurrentStateAsync();

            var sourcePageNode = state.GetPageNode(batchId, originalDocumentId, pageId);
            var pageFiles = sourcePageNode.GetChildrenOfNodeType("PAGEFILE");
            var metadataNodes = sourcePageNode.GetChildrenOfNodeType("PAGE_METADATA");

            BatchProjection batchProj = state.ToBatchProjection(batchId);
            var docPages = batchProj.Documents.Single(doc => doc.Id == targetDocumentId).Pages;
            // A newPageId that already exists among the target document's pages is rejected before
            // anything is committed.
            if (docPages.Any(d => d.Id == newPageId))
                throw new Exception("Copy Page failed. A page with this page Id already exists.");

            // Indexes below 1 throw, and indexes beyond the page count are clamped to append. With
            // 3 pages, newIndex 7 becomes 4.
            if (newIndex != null && newIndex < 1)
                throw new Exception("Copy Page failed. The target index is invalid");
            else if (newIndex != null && newIndex > docPages.Count)
                newIndex = docPages.Count + 1;

            // An empty target document always gets index 1. With no newIndex the page goes after
            // the highest existing index, otherwise at newIndex. For pages 1..3 and newIndex 2,
            // nextIdx is 2.
            var nextIdx = docPages.Any()
                ? (newIndex != null
                    ? (newIndex.Value == 0
                        ? 1
                        : newIndex.Value
                        )
                    : docPages.Max(d => d.Index) + 1
                )
                : 1;

            var saved = await ns.CommitChangesAsync(async builder =>
            {

                var eventBuilder = builder.CreateNewOperation(Guid.NewGuid(), operationName);
                // Pages are chosen by their stored Index rather than list position. In the example
                // above, pages 2 and 3 become 3 and 4, leaving 2 for the copy.
                foreach (var existingPage in docPages.Where(d => d.Index >= nextIdx))
                    eventBuilder = eventBuilder.SetupUpdateNodeProperties(existingPage.Id, new PropertyList().SetIntegerProperty("Key_Index", existingPage.Index + 1));
                eventBuilder = eventBuilder.AddPageOperations(targetDocumentId, newPageId, nextIdx, operationName);

                if (pageFiles != null && pageFiles.Any())
                    foreach (var file in pageFiles)
                    {
                        var binaryInfo = await _copyBinaryInfoAsync(bs, file.ToPageFileProjection(state).LocationHash, file.NodeId);
                        var extension = Path.GetExtension(binaryInfo.FileNameHint);
                        var pageFileType = (PageFileType)file.Properties.GetIntegerPropertyValue("Key_PageFileType");

                        eventBuilder = eventBuilder.AddPageFileOperations(newPageId, binaryInfo, extension, pageFileType);
                    }

                if (metadataNodes != null && metadataNodes.Any())
                    eventBuilder = eventBuilder.CopyChildNodes(sourcePageNode, newPageId, "PAGE_METADATA");

            });
            if (!saved) throw new Exception("Page not copied");

            if (returnBatchProjection)
            {
                NodeState state2 = await ns.GetCurrentStateAsync();

                return state2.ToBatchProjection(batchId);
            }
            else
            {

                return OptionalBatchProjection.Missing;
            }
        }

        /// <summary>
        /// Moves pages startIndex..endIndex (1-based, inclusive) out of a document into a new
        /// document inserted at newDocumentIndex, or at the end by default. The page nodes are
        /// reparented rather than copied, so no binaries are touched, and the remaining pages are
        /// renumbered to close the gap.
        /// </summary>
        async Task<OptionalBatchProjection> _splitDocumentAsync(string operationName, Guid locationId, Guid batchId, Guid documentId, Int32 startIndex, Int32? endIndex, Int32? newDocumentIndex, Boolean returnBatchProjection = true)
        {
            IMAHContainer system = _getContainer(locationId, batchId);
            NodeState state = await system.NodeSystem.GetCurrentStateAsync();

            BatchProjection batchProj = state.ToBatchProjection(batchId);
            DocumentProjection docProj = batchProj.Documents.Single(x => x.Id == documentId);

            int newDocIndex;
            if (newDocumentIndex.HasValue)
            {
                // Same range rule as copying a document: from 1 to Count+1, where Count+1 appends.
                if (newDocumentIndex > batchProj.Documents.Count + 1 || newDocumentIndex < 1)
                    throw new Exception($"Split Document failed. The target document index {newDocumentIndex} is out of range.");
                newDocIndex = newDocumentIndex.Value;
            }
            else
            {
                newDocIndex = batchProj.Documents.Count + 1;
            }

            // The first page to move must exist. With 5 pages, startIndex must be between 1 and 5.
            if (startIndex < 1 || startIndex > docProj.Pages.Count)
                throw new Exception($"Split Document failed. The begin index {startIndex} is out of range.");
            IEnumerable<PageProjection> toMove;
            if (endIndex.HasValue)
            {
                if (endIndex < 1 || endIndex > docProj.Pages.Count + 1)
                    throw new Exception($"Split Document failed. The end index {endIndex} is out of range.");
                // With 5 pages, startIndex 2 and endIndex 3, Skip(1).Take(2) selects the pages at
                // positions 2 and 3.
                toMove = docProj.Pages.Skip(startIndex - 1).Take(endIndex.Value - startIndex + 1);
            }
            else
            {
                toMove = docProj.Pages.Skip(startIndex - 1);
                // Without an end, every page from startIndex on moves. Setting endIndex to Count+1
                // makes the closing-up loop below start past the last position, so it does not
                // run.
                endIndex = docProj.Pages.Count + 1;
            }
            // Ids are materialized here so the commit works on a fixed list of pages.
            var toMoveIds = toMove.Select(x => x.Id).ToArray();

            var saved = await system.NodeSystem.CommitChangesAsync(builder =>
            {
                Guid id = Guid.NewGuid();
                var eventBuilder = builder.CreateNewOperation(Guid.NewGuid(), operationName);

                int idx;
                // Shifts documents at or after newDocIndex up by one, in the same way as in
                // _copyDocumentAsync.
                for (int didx = newDocIndex - 1; didx < batchProj.Documents.Count; didx++)
                    eventBuilder.SetupUpdateNodeProperties(batchProj.Documents[didx].Id, new PropertyList().SetIntegerProperty("Key_Index", batchProj.Documents[didx].Index + 1));

                eventBuilder.AddDocumentNodes(batchId, id, newDocIndex);

                // Reparents the selected page nodes from the source document to the new one.
                eventBuilder.MoveNodesToParent(toMoveIds, documentId, id);

                // The moved pages are renumbered 1..n in their original order.
                for (int i = 0; i < toMoveIds.Length; i++)
                    eventBuilder.SetupUpdateNodeProperties(toMoveIds[i], new PropertyList().SetIntegerProperty("Key_Index", i + 1));
                idx = startIndex;
                // List position pidx holds the page that was at index pidx+1. Starting at endIndex
                // therefore visits the first page after the moved range. For 5 pages split 2..3,
                // pages 4 and 5 become 2 and 3.
                for (int pidx = endIndex.Value; pidx < docProj.Pages.Count; pidx++)
                {
                    eventBuilder.SetupUpdateNodeProperties(docProj.Pages[pidx].Id, new PropertyList().SetIntegerProperty("Key_Index", idx));
                    idx++;
                }
            });
            if (!saved) throw new Exception("Document not split");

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
        /// Upserts batch, document and page metadata in one committed operation. A null argument
        /// skips that level, and by default no projection is returned.
        /// </summary>
        public async Task<OptionalBatchProjection> UpsertAllMetadataAsync(Guid locationId, Guid batchId, IEnumerable<BatchMetadataParameterValue> batchMetadata = null, Dictionary<Guid, IEnumerable<BatchMetadataParameterValue>> documentsMetadata = null, Dictionary<PageIdentifier, IEnumerable<BatchMetadataParameterValue>> pagesMetadata = null, Boolean returnBatchProjection = false)
        {
            string opName = "UpsertAllMetadataAsync";

            IMAHContainer system = _getContainer(locationId, batchId);
            NodeState ns = await system.NodeSystem.GetCurrentStateAsync();

            Node batchNode = ns.GetBatchNode(batchId);

            // Document and page nodes are resolved before the commit, and the dictionaries are
            // keyed by node instead of by id.
            var docNodes = documentsMetadata?.ToDictionary(dm => ns.GetDocumentNode(batchId, dm.Key), dm => dm.Value);
            var pageNodes = pagesMetadata?.ToDictionary(pn => ns.GetPageNode(batchId, pn.Key.DocumentId, pn.Key.PageId), pn => pn.Value);

            var success = await system.NodeSystem.CommitChangesAsync(builder =>
            {
                var op = builder.CreateNewOperation(Guid.NewGuid(), opName);
                if (batchMetadata != null)
                    op.AddUpsertMetadataNodes(batchNode, "BATCH_METADATA", batchMetadata);
                if (docNodes != null)
                {
                    IEnumerable<DocumentProjection> docsInBatch = ns.ToBatchProjection(batchId).Documents;
                    foreach (var (docNode, md) in docNodes)
                    {
                        // Each document node must match exactly one document in the batch
                        // projection, or the upsert throws with that node's id.
                        var docProj = docsInBatch.SingleOrDefault(dp => dp.Id == docNode.NodeId);
                        if (docProj == null)
                            throw new Exception($"Cannot set document metadata, cannot find document with Id {docNode.NodeId}.");
                        op.AddUpsertMetadataNodes(docNode, "DOCUMENT_METADATA", md);
                    }
                }
                if (pageNodes != null)
                    foreach (var (pageNode, md) in pageNodes)
                        op.AddUpsertMetadataNodes(pageNode, "PAGE_METADATA", md);
            });
            if (!success) throw new Exception("Metadata not set");

            if (returnBatchProjection)
            {
                NodeState state2 = await system.NodeSystem.GetCurrentStateAsync();
                return state2.ToBatchProjection(batchId);
            }
            else
            {
                return OptionalBatchProjection.Missing;
            }
        }

        /// <summary>
        /// Returns the stored node events for the batch, passing fromUtcDate to the node system
        /// unchanged. It reads no state and commits nothing.
        /// </summary>
        public Task<List<StoredNodeEvent>> GetEvents(Guid locationId, Guid batchId, DateTime? fromUtcDate)
        {
            IMAHContainer system = _getContainer(locationId, batchId);
            return system.NodeSystem.GetEvents(fromUtcDate);
        }
    }
}
