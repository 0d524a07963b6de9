/*
 * Adds documents, pages and page files to a batch's node tree, moves them, and copies a whole
 * document into another batch. Most public methods follow the same pattern: resolve the batch
 * container from location and batch ids, read the current node state, commit one named operation
 * through a builder, then re-read the state and return a fresh batch projection. Binary content is
 * stored through the container's binary system before the node commit, so that node operations can
 * reference the resulting BinaryInfo. New page and document positions come from the largest
 * existing Key_Index among siblings, plus one.
 */
using Autofac;
using Batch.CYRIRIO.Domain;
using Batch.CYRIRIO.Domain.Events;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Utilities.Projections;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Systems.Binary;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using CYRIRIO.Systems.Nodes.Utilities;
using CYRIRIO.SystemsLayer.Domain;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Batch.CYRIRIO.Services
{
    public partial class BatchService: IBatchService
    {
        /// <summary>
        /// Stores every file of the batch first and then commits all page, page file, batch file
        /// and metadata nodes in a single operation, so the node changes land together or not at
        /// all.
        /// </summary>
        public async Task<BatchProjection> AddPageFileWithMetadataBatch_ByStreamAsync(Guid locationId, Guid batchId, Guid documentId, IEnumerable<AddPageFileWithMetadataBatchCYRIRIO> batch, string connectionStringName = null)
        {
            var opName = _getOperationName(nameof(AddPageFileWithMetadataBatch_ByStreamAsync));
            var system = _getContainer(locationId, batchId);

            var state = await system.NodeSystem.GetCurrentStateAsync();

            // The returned state replaces the old one because UpsertBatchFileNodes later reads
            // state.Node.
            state = await ensureBatchFilesNode(system, state);

            // Materialized once so the three parallel lists below can be indexed by the same
            // position as each item.
            var lst = batch.ToList();

            var binaryInfoLst = new List<BinaryInfo>();
            var extensionLst = new List<string>();
            var pageExists = new List<bool>();

            foreach(var it in lst)
            {
                // Existence is captured against the state before the commit, so pages created by
                // this same batch are not seen here.
                pageExists.Add(NodeUtilities.NodeExists(state.Node, it.PageId));

                var opId = Guid.NewGuid();

                BinaryInfo binaryInfo;
                // A connection string name selects blob storage; without one the binary goes to
                // the local store.
                if (connectionStringName != null)
                    binaryInfo = await _storeBinary_byBlobAsync(system.NodeSystem, system.BinarySystem, connectionStringName, batchId, it.PageFileId, it.FileStream, _binaryStrategy, true, it.FileNameHint, it.MimeTypeHint, opId);
                else
                     binaryInfo = await _storeBinary_byLocalAsync(it.FileStream, it.PageFileId, true, it.FileNameHint, it.MimeTypeHint, system.BinarySystem, opId);
                binaryInfoLst.Add(binaryInfo);
                extensionLst.Add(Path.GetExtension(it.FileNameHint));
            }

            // Computed once and then incremented for each newly created page; for example,
            // existing pages indexed 1 and 2 give 3, and two new page ids receive 3 and 4.
            var nextIdx = getNextPageIndex(batchId, documentId, state);
            var completed = await system.NodeSystem.CommitChangesAsync(builder => {
                var eb = builder.CreateNewOperation(Guid.NewGuid(), opName);

                foreach (var it in lst.Select((p, idx) => new { Element = p, Index = idx }))
                {
                    // A page is created only if it did not exist before and no earlier item in the
                    // batch named the same page id; for items A, A, B with no existing pages, A is
                    // created at position 0, skipped at position 1, and B is created.
                    if (!pageExists[it.Index] && !lst.Take(it.Index).Any(p => p.PageId == it.Element.PageId))
                        eb.AddPageOperations(documentId, it.Element.PageId, nextIdx++, string.Empty);

                    eb.AddPageFileOperations(it.Element.PageId, binaryInfoLst[it.Index], extensionLst[it.Index], it.Element.PageFileType)
                        .UpsertBatchFileNodes(state.Node, binaryInfoLst[it.Index], extensionLst[it.Index]);
                    // Metadata is attached to the stored binary's identifier rather than to the
                    // page.
                    if (it.Element.MetadataToSet != null)
                        eb.AddMetadataNodes(binaryInfoLst[it.Index].Identifier, "PAGEFILE_METADATA", it.Element.MetadataToSet);
                }
            });
            if (!completed) throw new Exception("Page files not added");

            state = await system.NodeSystem.GetCurrentStateAsync();

            return state.ToBatchProjection(batchId);
        }

        /// <summary>
        /// Stores one file read from a path as a page file, creating the page at the end of the
        /// document if its node does not exist yet.
        /// </summary>
        public async Task<BatchProjection> AddPageFile_ByLocationAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, string fullFilePath, Guid pageFileId, PageFileType pageFileType)
        {
            var opName = _getOperationName(nameof(AddPageFile_ByLocationAsync));

            var system = _getContainer(locationId, batchId);

            var opId = Guid.NewGuid();

            // The binary is stored before the state is read, so the extension can be taken from
            // the stored file name hint.
            var binaryInfo = await _storeBinary_byLocationAsync(system.NodeSystem, fullFilePath, pageFileId, system.BinarySystem, opId, batchId);

            var extension = Path.GetExtension(binaryInfo.FileNameHint);

            var state = await system.NodeSystem.GetCurrentStateAsync();

            state = await ensureBatchFilesNode(system, state);

            var pageNodeExists = NodeUtilities.NodeExists(state.Node, pageId);

            var batchProj = state.ToBatchProjection(batchId);

            
            // Single throws if the projection has no document with this id.
            var docPages = batchProj.Documents.Single(x => x.Id == documentId).Pages;
            // Derived from the projection rather than from getNextPageIndex; with page indexes 1
            // and 4 the next index is 5, and an empty document starts at 1.
            var nextIdx = docPages.Any() ? docPages.Max(d => d.Index) + 1 : 1;

            var targetPage = docPages.FirstOrDefault(x => x.Id == pageId);
            // The duplicate check compares page file types only: a page that already has a file of
            // the requested type is rejected.
            if(pageNodeExists && targetPage.PageFiles != null && targetPage.PageFiles.Any(x => x.Type == pageFileType))
            {
                throw new Exception($"Page file binary not added to the page. The page {pageId} already has a page file with id {pageFileId}");
            }


            var completed = await system.NodeSystem.CommitChangesAsync(builder => {
                var eb = builder.CreateNewOperation(Guid.NewGuid(), opName);

                if (!pageNodeExists)
                    eb.AddPageOperations(documentId, pageId, nextIdx, string.Empty);

                eb.AddPageFileOperations(pageId, binaryInfo, extension, pageFileType);
            });
            if (!completed) throw new Exception("Page file not added");

            state = await system.NodeSystem.GetCurrentStateAsync();

            return state.ToBatchProjection(batchId);
        }


        /// <summary>
        /// Delegates to the multi-page move with a one-element id array and null for the argument
        /// between the page ids and the projection flag.
        /// </summary>
        public Task<OptionalBatchProjection> MovePageAsync(Guid locationId, Guid batchId, Guid documentId, Guid targetDocumentId, Guid pageId, bool returnBatchProjection = true)
        {
            return this.MovePagesAsync(locationId, batchId, documentId, targetDocumentId, new[] { pageId }, null, returnBatchProjection);
        }



        /// <summary>
        /// Appends a new document after the batch's existing documents and rejects an id that
        /// already names a node anywhere in the state.
        /// </summary>
        public async Task<BatchProjection> AddDocumentAsync(Guid locationId, Guid batchId, Guid documentId)
        {
            var opName = _getOperationName(nameof(AddDocumentAsync));
            var system = _getContainer(locationId, batchId);

            var ns = await system.NodeSystem.GetCurrentStateAsync();

            var docNodeExists = NodeUtilities.NodeExists(ns.Node, documentId);

            if(docNodeExists)
            {
                throw new Exception("Document already exists. There is already a document with id " + documentId);
            }

            // Read from the same state snapshot used for the existence check.
            var nextIdx = getNextDocumentIndex(batchId, ns);
            var opid = Guid.NewGuid();
            var saved = await system.NodeSystem.CommitChangesAsync(builder => {
                builder.CreateNewOperation(opid, opName)
                .AddDocumentNodes(batchId, documentId, nextIdx);
            });
            if (!saved) throw new Exception("Document not added");

            var state = await system.NodeSystem.GetCurrentStateAsync();
            return state.ToBatchProjection(batchId);
        }



        /// <summary>
        /// Returns one more than the largest Key_Index among the batch's DOCUMENT children, or 1
        /// when there are none; indexes 1 and 3 yield 4.
        /// </summary>
        static int getNextDocumentIndex(Guid batchId, NodeState ns)
        {
            var child = ns.GetBatchNode(batchId).GetChildrenOfNodeType("DOCUMENT");
            // The Any guard makes Value safe, because Max runs only on a non-empty sequence.
            var next = child.Any() ? child.Max(d => (int?)d.Properties.GetIntegerPropertyValue("Key_Index")).Value + 1 : 1;
            return next;
        }


        /// <summary>
        /// Same rule as for documents, but over the PAGE children of one document.
        /// </summary>
        static int getNextPageIndex(Guid batchId, Guid documentId, NodeState state)
        {
            var docNode = state.GetDocumentNode(batchId, documentId);
            // Max over nullable ints returns null on an empty sequence, which selects 1 below.
            int? lastIndex = docNode.GetChildrenOfNodeType("PAGE").Max(n => (int?)n.Properties.GetIntegerPropertyValue("Key_Index"));
            var next = lastIndex.HasValue ? (lastIndex.Value + 1) : 1;
            return next;
        }

        /// <summary>
        /// Adds an empty page at the end of a document, throwing first if the page id already
        /// exists as a node.
        /// </summary>
        public async Task<BatchProjection> AddPageAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId)
        {
            var opName = _getOperationName(nameof(AddPageAsync));
            var system = _getContainer(locationId, batchId);

            var state = await system.NodeSystem.GetCurrentStateAsync();

            var pageNodeExists = NodeUtilities.NodeExists(state.Node, pageId);

            if (pageNodeExists)
            {
                throw new Exception("Page already exists. There is already a page with id " + pageId);
            }

            var nextIdx = getNextPageIndex(batchId, documentId, state);

            var completed = await system.NodeSystem.CommitChangesAsync(builder => {
                var eb = builder.CreateNewOperation(Guid.NewGuid(), opName);

                // Always true at this point, since an existing page threw above.
                if (!pageNodeExists)
                    eb.AddPageOperations(documentId, pageId, nextIdx, string.Empty);
            });

            state = await system.NodeSystem.GetCurrentStateAsync();

            return state.ToBatchProjection(batchId);
        }

        /// <summary>
        /// Reparents the document file node under the target document without reading the state
        /// first; whether the move is valid is left to the commit.
        /// </summary>
        public async Task<BatchProjection> MoveDocumentFileAsync(Guid locationId, Guid batchId, Guid documentFileId, Guid targetDocumentId)
        {
            var opName = _getOperationName(nameof(MoveDocumentFileAsync));

            var system = _getContainer(locationId, batchId);

            var completed = await system.NodeSystem.CommitChangesAsync(builder => {
                builder.CreateNewOperation(Guid.NewGuid(), opName)
                    .MoveNodeToParent(documentFileId, targetDocumentId);
            });

            if (!completed) throw new Exception("Move document operation failed");

            var state = await system.NodeSystem.GetCurrentStateAsync();
            return state.ToBatchProjection(batchId);
        }


        

        /// <summary>
        /// Rebuilds a document in another batch under a new document id while pages keep their ids,
        /// copying document and page metadata, document files, page files and linked external
        /// binaries, then optionally removes the source document.
        /// </summary>
        public async Task<BatchProjection> CopyDocumentFromBatchToBatch(Guid locationId, Guid fromBatchId, Guid toBatchId, Guid fromDocumentId, bool remove = false)
        {
            var opName = _getOperationName(nameof(CopyDocumentFromBatchToBatch));

            var fromBatchContainer = _getContainer(locationId, fromBatchId);
            var toBatchContainer = _getContainer(locationId, toBatchId);


            var fromState = await fromBatchContainer.NodeSystem.GetCurrentStateAsync();
            // The projection supplies pages with their files and metadata, while the raw node is
            // used below for node-level copies.
            var docToMove = fromState.GetDocumentNode(fromBatchId, fromDocumentId).ToDocumentProjection(fromState);



            var toState = await toBatchContainer.NodeSystem.GetCurrentStateAsync();

            toState = await ensureBatchFilesNode(toBatchContainer, toState);


            var fromDocumentNode = fromState.GetDocumentNode(fromBatchId, fromDocumentId);
            var fromMdNodes = fromDocumentNode.GetChildrenOfNodeType("DOCUMENT_METADATA");


            var nextIdx = getNextDocumentIndex(toBatchId, toState);
            var opid = Guid.NewGuid();
            // A fresh id is needed for the document, whereas pages reuse their source ids in the
            // target batch.
            var newDocId = Guid.NewGuid();


            var documentFileNodes = fromDocumentNode.GetChildrenOfNodeType("DOCUMENTFILE");
            var documentFiles = documentFileNodes.Select(n => n.NodeId);

            IEnumerable<Guid> pageFiles;
            if (docToMove.Pages != null)
                pageFiles = docToMove.Pages.Where(x => x.PageFiles != null).SelectMany(x => x.PageFiles).Select(x => x.Id);
            else
                pageFiles = new Guid[0];

            // Each ExternalMetadata entry other than MetadataBucket_Key holds a LinkedBinaryInfo
            // as JSON, whose identifier is collected so that the linked binary is copied too.
            IEnumerable<Guid> externalPages = docToMove.Pages == null ? new Guid[0] : docToMove.Pages.SelectMany(p =>
            {
                List<Guid> results = new List<Guid>();
                if(p.Metadata.TryGetValue("ExternalMetadata", out var metadata))
                {
                    foreach(var entry in metadata.Where(x => x.Key != "MetadataBucket_Key"))
                    {
                        results.Add(Newtonsoft.Json.JsonConvert.DeserializeObject<LinkedBinaryInfo>(entry.Value).Identifier);
                    }
                }
                return results;
            });

            var bis = new List<BinaryInfo>();
            // Document files, page files and external binaries are handled alike; First throws if
            // the source batch has no binary info for an id.
            foreach (var fileId in documentFiles.Concat(pageFiles).Concat(externalPages))
            {
                var binaryInfo = (await fromBatchContainer.BinarySystem.GetBinaryInfoAsync(identifier: fileId)).First();

                // Binaries fetched with the SQLITE strategy are streamed into the target's local
                // store under the same identifier, while the source BinaryInfo itself is added
                // unchanged.
                if(binaryInfo.FetchBinaryStrategyId == "SQLITE")
                {
                    using(var sw = await fromBatchContainer.BinarySystem.GetStreamWrapper(binaryInfo))
                    {
                        var stream = await sw.GetStreamAsync();
                        var fileLen = stream.Length;

                        // store the binary
                        var storedInfo = await _storeBinary_byLocalAsync(stream, binaryInfo.Identifier, false, binaryInfo.FileNameHint, binaryInfo.MimeTypeHint, toBatchContainer.BinarySystem, Guid.NewGuid());

                    }
                }
                else
                {
                    var sourceParams = Newtonsoft.Json.JsonConvert.DeserializeObject<global::CYRIRIO.Systems.Binary.BlobStorageFetchBinaryStrategy.BlobStorageFetchBinaryStrategyParameters>(binaryInfo.FetchBinaryStrategyParameters);
                    // Other binaries are treated as blobs: the blob is copied between the batches,
                    // and the copy's BlobId is written back into the serialized fetch parameters,
                    // with -1 passed when no length hint is known.
                    sourceParams.BlobId = (await _copyBlobAsync(sourceParams.ConnectionStringName, fromBatchId, toBatchId, binaryInfo.Hash, binaryInfo.LengthHint ?? -1, binaryInfo.FileNameHint, binaryInfo.MimeTypeHint)).BlobId;

                    binaryInfo.FetchBinaryStrategyParameters = Newtonsoft.Json.JsonConvert.SerializeObject(sourceParams);
                }

                bis.Add(binaryInfo);
            }
            // All node changes for the target batch go into one operation.
            var saved = await toBatchContainer.NodeSystem.CommitChangesAsync(builder => {
                    var eb = builder.CreateNewOperation(opid, opName);
                    eb.AddDocumentNodes(toBatchId, newDocId, nextIdx);
                    eb.CopyChildNodes(fromDocumentNode, newDocId, "DOCUMENT_METADATA");
                    foreach(var n in documentFileNodes)
                    {
                        // Matches by identifier, which is the node id of the document file.
                        var bi = bis.First(b => b.Identifier == n.NodeId);
                        var extension = Path.GetExtension(bi.FileNameHint);
                        // The document file type is carried over from the source node's
                        // Key_DocumentFileType integer.
                        eb.AddDocumentFileNodes(newDocId, bi, extension, (DocumentFileType)n.Properties.GetIntegerPropertyValue("Key_DocumentFileType"))
                            .UpsertBatchFileNodes(toState.Node, bi, extension);
                    }

                    if(docToMove.Pages != null)
                    {
                        foreach (var page in docToMove.Pages)
                        {
                            // the pages keep their ids, their metadata (external files included) and their files
                            eb.AddPageOperations(newDocId, page.Id, page.Index, page.OriginFileName);
                            eb.CopyChildNodes(fromState.GetPageNode(fromBatchId, fromDocumentId, page.Id), page.Id, "PAGE_METADATA");
                            // Page files reuse the extension and type recorded in the source
                            // projection.
                            if (page.PageFiles != null) foreach(var f in page.PageFiles)
                            {
                                var bi = bis.First(b => b.Identifier == f.Id);
                                eb.AddPageFileOperations(page.Id, bi, f.Extension, f.Type).UpsertBatchFileNodes(toState.Node, bi, f.Extension);
                            }
                        }
                    }
            });

            // Records every collected BinaryInfo in the target binary system, one operation per
            // binary.
            var savedFiles = await toBatchContainer.BinarySystem.CommitChangesAsync(builder => {
                bis.ForEach(bi => builder.CreateNewOperation(Guid.NewGuid(), opName).StoreRemoteBinaryInfo(bi));
            });

            // Both commits run before this check, so a failure in one does not prevent the other
            // from being attempted.
            if (!saved || !savedFiles) throw new Exception("Document not added");
            // The source document is removed only after both commits succeeded and only when
            // asked.
            if (remove) await removeDocumentAsync(fromBatchId, fromDocumentId, _getOperationName(nameof(CopyDocumentFromBatchToBatch)), fromBatchContainer);

            var state = await toBatchContainer.NodeSystem.GetCurrentStateAsync();
            return state.ToBatchProjection(toBatchId);
        }

        /// <summary>
        /// Returns the stored node events of the batch's node system.
        /// </summary>
        public async Task<List<StoredNodeEvent>> GetEvents(Guid locationId, Guid batchId)
        {
            var opName = _getOperationName(nameof(GetEvents));
            var system = _getContainer(locationId, batchId);

            return await system.NodeSystem.GetEvents();
        }
    }
}
