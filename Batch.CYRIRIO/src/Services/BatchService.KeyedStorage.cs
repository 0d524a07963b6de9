/*
 * Adds documents, pages and files to batches kept as node graphs, and copies a document from one
 * batch into another. Each method resolves the batch's projection and node key, loads that key's
 * node state, then records node changes in one operation built inside system.TerminalOperation for
 * that key. The changes are document, page, metadata and file nodes. Binary info is either newly
 * stored through the binary system or looked up by hash and identifier before it is attached as
 * page, document or batch file nodes. MoveDocumentToBatchAsync then applies a second, separate
 * operation that records the moved binaries as remote binary info.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Batch.CYRIRIO.Domain;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Projections;
using Batch.CYRIRIO.Utilities;
using Batch.CYRIRIO.Utilities.Projections;
using CYRIRIO.Common.Contracts;
using CYRIRIO.SystemsLayer.Domain;
using CYRIRIO.Systems.Binary;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Builders;
using CYRIRIO.Systems.Nodes;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using Newtonsoft.Json;

namespace Batch.CYRIRIO.Services
{
    public partial class BatchService : IBatchService
    {
        public async Task AddNewDocumentAndItsPagesAsync(
            DocumentPagesAdd documentPagesToAdd,
            Guid targetBatchId,
            int? targetIndex,
            IMAHContainer system)
        {

            // An empty target id is rejected before any storage is read.
            if (targetBatchId == Guid.Empty)
            {
                throw new ArgumentNullException(nameof(targetBatchId));
            }

            var opId = Guid.NewGuid();
            var opName = nameof(AddNewDocumentAndItsPagesAsync);

            var batchProj =
                await system.LoadFromStorageAsync<BatchProjection>(b => b.WithId(targetBatchId));
            // Single requires the batch id to map to exactly one node key; zero or several keys
            // throw.
            var batchKey = (await system.GetNodeKeysAsync(targetBatchId)).Single();
            // A non-empty caller id that matches an existing document makes the new pages append
            // to that document; otherwise a fresh document is created.
            var documentId = documentPagesToAdd.DocumentId == Guid.Empty
                ? Guid.NewGuid()
                : documentPagesToAdd.DocumentId;
            var pageIds = new List<Guid>();

            // get the nodestate 
            var state = await system.LoadState(batchKey);

            // Every node change below goes into one operation, applied through TerminalOperation
            // against the batch key.
            await system.TerminalOperation(async builder =>
            {
                // Page indexes start at 1 for a newly created document; an existing document
                // overrides this below.
                var nextIdx = 1;
                var op = builder.CreateNewOperation(opId, opName);
                // The lookup uses the projection loaded before the operation started, not the node
                // state.
                var foundDoc = batchProj.Documents.SingleOrDefault(d => d.Id == documentId);
                if (foundDoc == null)
                {
                    // A new document goes after the highest existing document index: indexes 1, 2
                    // and 5 give 6, and an empty batch gives 1.
                    var nextdocidx = batchProj.Documents.Any()
                        ? batchProj.Documents.Max(d => d.Index) + 1
                        : 1;
                    op.AddDocumentNodes(targetBatchId, documentId, nextdocidx);
                }
                else
                {
                    // An existing document's pages continue after its highest page index: pages 1
                    // to 3 give 4.
                    nextIdx = foundDoc.Pages.Any() ? foundDoc.Pages.Max(d => d.Index) + 1 : 1;
                }

                var groupEventId =
                    Guid.NewGuid(); // We're going to set all binaries processed in these operations with this id
                // now start going through all the pages
                foreach (var file in documentPagesToAdd.Files)
                {
                    var pageId = Guid.NewGuid();
                    pageIds.Add(pageId);
                    Node pageNode = NodeUtilities.FindNode(state.Node, pageId);
                    bool pageNodeExists = pageNode != null;
                    if (pageNodeExists)
                    {
                        var md = file.PageMetadataToSet;
                        if (md != null)
                        {
                            op.AddUpsertMetadataNodes(pageNode, "PAGE_METADATA", md);
                        }
                    }
                    else
                    {
                        // A new page always gets a PAGE_METADATA node, with an empty list when no
                        // metadata was supplied; nextIdx++ gives each file in turn the next
                        // consecutive page index.
                        var md = file.PageMetadataToSet ?? new List<BatchMetadataParameterValue>();
                        op.AddMetadataNodes(op.AddPageOperations(
                            documentId,
                            pageId,
                            nextIdx++,
                            file.Info.FileNameHint),
                            pageId,
                            "PAGE_METADATA",
                            md);
                    }

                    // Path.GetExtension keeps the leading dot, so "scan.pdf" gives ".pdf".
                    var extension = Path.GetExtension(file.Info.FileNameHint);
                    // load binary info in order to store it in the node graph for future access
                    // by everything (it's basically caching remote binaries)
                    var bi = await system.BinarySystem.StoreBinaryInfoAsync(new BinaryInfo
                    {
                        Created = DateTime.UtcNow,
                        FetchBinaryStrategyId = file.Info.FetchBinaryStrategyId,
                        FetchBinaryStrategyParameters = JsonConvert.SerializeObject(
                            new BlobStorageFetchBinaryStrategy.BlobStorageFetchBinaryStrategyParameters
                            {
                                BlobId = file.Info.BlobId,
                                BlobStorageSystemId = file.Info.BlobStorageSystemId,
                                ConnectionStringName = file.Info.ConnectionStringName,
                                ContainerName = file.Info.ContainerName
                            }),
                        FileNameHint = file.Info.FileNameHint,
                        GroupEventType = "",
                        GroupingEventId = groupEventId,
                        Hash = file.Info.Hash,
                        HashStrategyId = _binaryStrategy.HashBinaryStrategyId,
                        Identifier = Guid.NewGuid(),
                        LengthHint = file.Info.Length,
                        MimeTypeHint = file.Info.MimeType
                    });

                    // The page file node references the binary info just stored, and the
                    // batch-level file node is then upserted against the batch node state loaded
                    // before the operation.
                    op.AddPageFileOperations(
                        pageId,
                        bi,
                        extension,
                        file.PageFileType).UpsertBatchFileNodes(
                                 state.Node,
                                 bi,
                                 extension
                                 );
                }
            }, batchKey);
        }

        public async Task AddPageFileToBatchLastItemAsync(
            Guid opId,
            string opName,
            IEnumerable<DocFileInput> files,
            IMAHContainer system)
        {
            // Works on the container's root batch projection, creating one if storage has none.
            var batchProj = system.LoadRootProjectionFromStorageOrCreate<BatchProjection>();
            var batchKey = await _getBatchKeyAsync(batchProj, system);
            var batchId = batchProj.Id;

            // get the nodestate 
            var state = await system.LoadState(batchKey);
            // The next document index comes from the batch node's child keys parsed as integers,
            // not from the projection: children "1", "2" and "4" give 5, no children give 1, and a
            // non-numeric key makes int.Parse throw.
            int nextIdx = (state.Node.Children.Any() ? state.Node.Children.Select(d => int.Parse(d.Key)).Max() : 0) + 1;

            await system.TerminalOperation(async builder =>
            {
                var op = builder.CreateNewOperation(opId, opName);
                foreach (var f in files)
                {
                    var extension = Path.GetExtension(f.FileNameHint);

                    // Existence is checked against the state loaded before the loop, so a document
                    // created earlier in this loop is not seen here.
                    bool docExists = NodeUtilities.NodeExists(state.Node, f.DocumentId);
                    var targetDocument = batchProj.Documents.FirstOrDefault(x => x.Id == f.DocumentId);
                    // A file whose binary identifier is already among the document's files stops
                    // the whole call with an exception, and no later files are processed.
                    if (docExists
                        && targetDocument != null
                        && targetDocument.Files != null && targetDocument.Files.Any(x => x.Id == f.Info.Identifier))
                    {
                        throw new Exception($"Binary not added to batch. The document {f.DocumentId} already has a document file with id {f.Info.Identifier}");
                    }
                    if (!docExists)
                    {
                        // Only documents missing from the node graph are created, each consuming
                        // the next index.
                        op.AddDocumentNodes(batchId, f.DocumentId, nextIdx++);
                    }

                    // Document metadata is added for every file, including files for documents
                    // that already exist.
                    op.AddMetadataNodes(f.DocumentId, "DOCUMENT_METADATA", f.MetadataToSet);

                    // The binary info must already be stored; First throws when the hash and
                    // identifier lookup returns nothing.
                    var bi = (await system.BinarySystem.GetBinaryInfoAsync(f.Info.Hash, f.Info.Identifier)).First();

                    op.AddDocumentFileNodes(
                        f.DocumentId,
                        bi,
                        extension,
                        f.DocFileType
                        );
                    // Each file also gets a batch-level file node, upserted against the batch
                    // state.
                    op.UpsertBatchFileNodes(
                             state.Node,
                             bi,
                             extension
                             );
                }
            }, batchKey);
        }

        public async Task MoveDocumentToBatchAsync(Guid operationId, string operationName, Guid documentId, Guid fromBatchId, Guid toBatchId, IMAHContainer system)
        {
            var toBatch = await system.GetBatchProjectionAsync(toBatchId);
            var toBatchKey = (await system.GetNodeKeysAsync(toBatchId, new[] { NodeTypeNames.BATCH })).Single();
            // The moved document is placed after the target batch's highest document index: 3
            // gives 4, and an empty batch gives 1.
            var nextIdx = (toBatch.Documents.Any() ? toBatch.Documents.Max(x => x.Index) : 0) + 1; // we'll set the index position to the end of all the things

            var toState = await system.LoadState(toBatchKey);
            // The source document's state is loaded with a key path of the batch followed by the
            // document, and the same path is used to find its node.
            var fromState = await system.LoadState(Node.CreateKeysFromProvidedKeysAdjusted(new[] { fromBatchId, documentId }, NodeTypeNames.BATCH, NodeTypeNames.DOCUMENT));
            var fromDocumentNode = NodeUtilities.FindNode(Node.CreateKeysFromProvidedKeysAdjusted(new[] { fromBatchId, documentId }, NodeTypeNames.BATCH, NodeTypeNames.DOCUMENT), fromState.Node);
            // These are the binary infos for the source document's files, and they drive both
            // operations below.
            var bis = (await _getBatchAllFilesBinaryInfoForDocument(system, fromBatchId, documentId)).ToList();


            // If the document has no file binaries, the method makes no changes.
            if (bis.Any())
            {
                // The id for the document in the target batch is read from the projection stored
                // in the source document node's state.
                var newDocId = fromDocumentNode.State.As<DocumentProjection>().ProjectionId;

                await system.TerminalOperation(builder =>
                {
                    // The document node is created in the target batch first, and the source
                    // subtree is then deep-copied under that id.
                    var op = builder.CreateNewOperation(operationId, operationName)
                        .AddDocumentNodes(toBatchId, newDocId, nextIdx)
                        .DeepCopyNodeSubtree(fromDocumentNode, newDocId);
                    foreach (var bi in bis)
                    {
                        // ext stays null when a binary has no file name hint.
                        string ext = null;
                        if (bi.FileNameHint != null)
                        {
                            ext = Path.GetExtension(bi.FileNameHint);
                        }

                        // Each binary is upserted as a batch file node against the target batch's
                        // state.
                        op = op.UpsertBatchFileNodes(
                            toState.Node,
                            bi,
                            ext);
                    }
                }, toBatchKey);

                // A separate operation, with a new id but the same name, runs after the terminal
                // operation and stores each binary as remote binary info.
                await system.ApplyOperationAsync(builder =>
                {
                    var op = builder.CreateNewOperation(Guid.NewGuid(), operationName);
                    foreach (var bi in bis)
                    {
                        op.StoreRemoteBinaryInfo(bi);
                    }
                });
            }
        }

        public async Task AddKeyedIdentifierToExternalMetadatAsync(List<PageToKeyInfo> lst, List<LinkedBinaryInfo> binaryInfoLst, string opName, IMAHContainer system)
        {
            var batchProject = system.LoadRootProjectionFromStorageOrCreate<BatchProjection>();
            var batchKeyByGraphPath = (await system.GetNodeKeysAsync(batchProject.Id));
            // Single requires exactly one node key for the root batch.
            var batchKey = batchKeyByGraphPath.Single();
            // This overload passes the current node state to the callback, so pages are looked up
            // from it rather than from a state loaded beforehand.
            await system.TerminalOperation(batchKey, (builder, state) =>
            {
                var op = builder.CreateNewOperation(Guid.NewGuid(), opName);
                // lst and binaryInfoLst are paired by position; binaryInfoLst needs at least
                // lst.Count entries or indexing throws.
                for (int i = 0; i < lst.Count; ++i)
                {
                    var keyinfo = lst[i];
                    // The page node is found by the batch key id, document id and page id of the
                    // pair.
                    var pageNode = state.GetPageNode(batchKey.Id, keyinfo.DocumentId, keyinfo.PageId);
                    // add external metadata to the page here for file identifier key 
                    op.AddUpsertMetadataNodes(pageNode, "PAGE_METADATA", new List<BatchMetadataParameterValue>
                    {
                        new BatchMetadataParameterValue
                        {
                            // The metadata entry goes in the ExternalMetadata bucket under the
                            // file record key, and its value is the paired binary info serialized
                            // to JSON.
                            Bucket = "ExternalMetadata",
                            Key = keyinfo.FileRecordKey,
                            Value = JsonConvert.SerializeObject(binaryInfoLst[i])
                        }
                    });
                    string extension = null;

                    if (binaryInfoLst[i].FileNameHint != null)
                    {
                        extension = Path.GetExtension(binaryInfoLst[i].FileNameHint);
                    }
                    // The binary is attached with AddBatchFileNodes, not the upsert used
                    // elsewhere, and with a null extension when it has no file name hint.
                    op.AddBatchFileNodes(state.Node, binaryInfoLst[i], extension);
                }
            });
        }
    }
}
