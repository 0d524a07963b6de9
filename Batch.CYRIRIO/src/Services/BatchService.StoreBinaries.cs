/*
 * Changes and stores the contents of a batch: removing pages and page files, copying and splitting
 * documents, storing binaries, and setting or removing metadata. Most public methods pick the
 * batch container with _getContainer, commit one operation through its node system, throw if the
 * commit reports failure, and then read the state again to build a fresh BatchProjection. Binaries
 * are stored in one of three ways: as a local binary, in blob storage through a registered blob
 * storage system, or as a file-system path. The blob and path routes also upsert batch file nodes
 * in the node system under the same operation id.
 */
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Utilities.Projections;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Systems.Binary;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Builders;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Binary.Strategies;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using CYRIRIO.Systems.Nodes.Domain.Services;
using CYRIRIO.SystemsLayer.Domain;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Batch.CYRIRIO.Services
{
    public partial class BatchService : IBatchService
    {
        /// <summary>
        /// Deletes a page and, in the same operation, lowers the Key_Index of the pages that follow
        /// it. The loop treats each page's Index as its position in the projected Pages list.
        /// </summary>
        public async Task<BatchProjection> RemovePageAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId)
        {
            // CallerMemberName makes this "RemovePageAsync", which becomes the name of the
            // committed operation.
            var opName = _getOperationName();

            var system = _getContainer(locationId, batchId, true);
            var state = await system.NodeSystem.GetCurrentStateAsync();

            // The page list is read before the commit, so the index updates below are based on the
            // pre-delete order.
            var Pages = state
                .GetDocumentNode(batchId, documentId)
                .ToDocumentProjection(state)
                .Pages.ToList();

            // First throws if pageId is not among the document's pages, before anything is
            // committed.
            var targetPage = Pages.First(x => x.Id == pageId);

            //we need to set all the later ones down by one
            var opid = Guid.NewGuid();
            // The delete and every index update share one operation, so they are committed
            // together or not at all.
            var saved = await system.NodeSystem.CommitChangesAsync(builder =>
            {
                var op = builder.CreateNewOperation(opid, opName);

                op.DeleteNode(pageId);
                for (var i = targetPage.Index; i < Pages.Count; i++)
                    op.SetupUpdateNodeProperties(Pages[i].Id, new PropertyList().SetIntegerProperty("Key_Index", Pages[i].Index - 1));
            });

            // CommitChangesAsync reports failure by returning false rather than throwing, so the
            // method turns it into an exception.
            if (!saved)
                throw new Exception("Page not removed");

            // The state read earlier predates the commit, so it is read again to project the
            // result.
            state = await system.NodeSystem.GetCurrentStateAsync();

            return state.ToBatchProjection(batchId);
        }

        public async Task<OptionalBatchProjection> CopyDocumentAsync(Guid locationId, Guid batchId, Guid documentId, bool returnBatchProjection = true)
        {
            var opName = _getOperationName();
            // Passing null as the target index is the only difference from the overload below.
            return await _copyDocumentAsync(opName, locationId, batchId, documentId, null, returnBatchProjection);
        }

        public async Task<OptionalBatchProjection> CopyDocumentAsync(Guid locationId, Guid batchId, Guid documentId, int targetIndex, bool returnBatchProjection = true)
        {
            var opName = _getOperationName();
            return await _copyDocumentAsync(opName, locationId, batchId, documentId, targetIndex, returnBatchProjection);
        }

        public async Task<OptionalBatchProjection> CopyPageAsync(Guid locationId, Guid batchId, Guid documentId, Guid targetDocumentId, Guid pageId, Guid newPageId, bool returnBatchProjection = true)
        {
            var opName = _getOperationName();
            var system = _getContainer(locationId, batchId, true);
            // Passing null as the new index is the only difference from the overload below.
            return await _copyPageAsync(system.NodeSystem, system.BinarySystem, batchId, documentId, targetDocumentId, pageId, newPageId, opName, null, returnBatchProjection);
        }

        /// <summary>
        /// This overload is not async, so an exception from _getContainer is thrown directly to the
        /// caller instead of being stored in the returned task.
        /// </summary>
        public Task<OptionalBatchProjection> CopyPageAsync(Guid locationId, Guid batchId, Guid documentId, Guid targetDocumentId, Guid pageId, Guid newPageId, int newIndex, bool returnBatchProjection = true)
        {
            var opName = _getOperationName();
            var system = _getContainer(locationId, batchId, true);
            return _copyPageAsync(system.NodeSystem, system.BinarySystem, batchId, documentId, targetDocumentId, pageId, newPageId, opName, newIndex, returnBatchProjection);
        }

        public async Task<BatchProjection> RemovePageFileAsync(Guid locationId, Guid batchId, Guid documentId, Guid pageId, Guid pageFileId)
        {
            // This uses a fixed operation name rather than _getOperationName, so renaming the
            // method does not change the recorded name.
            const string operationName = "RemovePageFileAsync";

            var system = _getContainer(locationId, batchId, true);
            var state = await system.NodeSystem.GetCurrentStateAsync();

            var node = state.GetPageFileNode(batchId, documentId, pageId, pageFileId);

            var completed = await system.NodeSystem.CommitChangesAsync(builder =>
            {
                var op = builder
                    .CreateNewOperation(Guid.NewGuid(), operationName);

                // Only the page file node is deleted, and it is addressed by pageFileId alone.
                op.DeleteNode(pageFileId);
            });
            
            if(!completed)
                throw new Exception("PageFile document operation failed");

            state = await system.NodeSystem.GetCurrentStateAsync();
            return state.ToBatchProjection(batchId);
        }


        public async Task<OptionalBatchProjection> SplitDocumentAsync(Guid locationId, Guid batchId, Guid documentId, int beginIndex, int? newDocumentIndex, bool returnBatchProjection = true)
        {
            var opName = _getOperationName();
            // Passing null as endIndex leaves the end of the range for _splitDocumentAsync to
            // decide.
            return await _splitDocumentAsync(opName, locationId, batchId, documentId, beginIndex, null, newDocumentIndex, returnBatchProjection);
        }

        public async Task<OptionalBatchProjection> SplitDocumentAsync(Guid locationId, Guid batchId, Guid documentId, int beginIndex, int endIndex, int? newDocumentIndex, bool returnBatchProjection = true)
        {
            var opName = _getOperationName();
            return await _splitDocumentAsync(opName, locationId, batchId, documentId, beginIndex, endIndex, newDocumentIndex, returnBatchProjection);
        }


        /// <summary>
        /// Stores the stream as a local binary in the binary system and returns the BinaryInfo
        /// committed for binaryIdentifier. It does not touch the node system.
        /// </summary>
        private static async Task<BinaryInfo> _storeBinary_byLocalAsync(
            Stream fileStream, Guid binaryIdentifier,
            bool shouldCloseStream,
            string fileNameHint,
            string mimeTypeHint,
            IBinarySystem system,
            Guid opId,
            [CallerMemberName] string operationName = "UNKNOWN")
        {
            // A null or whitespace hint is kept as it is. Any other hint is reduced to its file
            // name, for example "incoming/scan.tif" becomes "scan.tif".
            fileNameHint = string.IsNullOrWhiteSpace(fileNameHint) ? fileNameHint : System.IO.Path.GetFileName(fileNameHint);

            var saved = await system.CommitChangesAsync(builder =>
            {
                builder.CreateNewOperation(opId, operationName)
                    .StoreLocalBinary(binaryIdentifier, fileStream, shouldCloseStream, fileNameHint, mimeTypeHint);
            });

            // A false result from the commit is turned into an exception before the info lookup.
            if (!saved)
                throw new Exception("Binary not saved");

            // The lookup uses a null hash and the identifier only. Single throws unless exactly
            // one info matches.
            var infoList = await system.GetBinaryInfoAsync(null, binaryIdentifier);
            var binaryInfo = infoList.Single();
            return binaryInfo;
        }

        /// <summary>
        /// Copies a blob between two batches. The source and target blob ids come from the same
        /// hash, length, MIME type and file name hint, and differ only in the batch id string
        /// passed to GetBlobId.
        /// </summary>
        private async Task<BlobIdentifier> _copyBlobAsync(string connectionStringName, Guid fromBatchId, Guid toBatchId, string streamHash, long streamLength, string fileNameHint, string mimeTypeHint)
        {
            // The connection string name resolves to a blob storage system id, which must be a key
            // in _blobStorageSystems, or the indexer throws.
            var csm = _blobConnectionStringManager.GetConnectionString(connectionStringName);
            var bms = _blobStorageSystems[csm.BlobStorageSystemId];

            var fromBlobID = bms.GetBlobId(streamHash, fromBatchId.ToString(), streamLength, mimeTypeHint, fileNameHint);
            var toBlobID = bms.GetBlobId(streamHash, toBatchId.ToString(), streamLength, mimeTypeHint, fileNameHint);

            var result = await bms
                .CopyFileAsync(connectionStringName, fromBlobID, toBlobID, mimeTypeHint)
                .ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Hashes the stream, uploads it under a blob id derived from that hash, and returns the
        /// stored location together with its hash, length and hints.
        /// </summary>
        private async Task<BlobIdentifierWithInfo> _storeBatchBlobAsync(Stream str,
            string connectionStringName,
            Guid batchId, string fileNameHint, string mimeTypeHint,
            IHashBinaryStrategy strat,
            bool shouldCloseStream
        )
        {
            try
            {
                var csm = _blobConnectionStringManager.GetConnectionString(connectionStringName);
                var bms = _blobStorageSystems[csm.BlobStorageSystemId];

                // Computing the hash reads the stream, so the position is reset to 0 before the
                // upload. This requires a seekable stream.
                var streamHash = strat.ComputeHash(str);
                str.Position = 0;

                // The length is taken before the upload and stored in the returned info as Length.
                var len = str.Length;
                var blobID = bms.GetBlobId(streamHash, batchId.ToString(), str.Length, mimeTypeHint, fileNameHint);

                var result = await bms.StoreStreamAsync(connectionStringName, str, blobID, mimeType: mimeTypeHint, hash: streamHash).ConfigureAwait(false);

                // The strategy id marks this binary as one fetched back from blob storage.
                var blobIdentifiedWithHash = new BlobIdentifierWithInfo
                {
                    FetchBinaryStrategyId = BlobStorageFetchBinaryStrategy.StrategyId,
                    
                    BlobId = result.BlobId,
                    BlobStorageSystemId = result.BlobStorageSystemId,
                    ConnectionStringName = result.ConnectionStringName,
                    ContainerName = result.ContainerName,
                    
                    Hash = streamHash,
                    Length = len,
                    FileNameHint = fileNameHint,
                    MimeType = mimeTypeHint
                };

                return blobIdentifiedWithHash;
            }
            finally
            {
                // The stream is disposed only when the caller hands over ownership with
                // shouldCloseStream, and this happens whether the upload succeeds or throws.
                if (shouldCloseStream)
                {
                    // ReSharper disable once ConstantConditionalAccessQualifier
                    // ReSharper disable once ConstantNullCoalescingCondition
                    str?.Dispose();
                }
            }
        }

        /// <summary>
        /// Uploads the stream to blob storage and registers it in the binary system through
        /// __store_binary_internal. A second commit on the node system, under the same opId, then
        /// upserts the batch file nodes for the new info.
        /// </summary>
        private async Task<BinaryInfo> _storeBinary_byBlobAsync(INodeSystem ns, IBinarySystem binarySystem, string connectionStringName, Guid batchId, Guid binaryIdentifier,
            Stream str,
            IHashBinaryStrategy strat,
            bool shouldCloseStream,
            string fileNameHint,
            string mimeTypeHint,
            Guid opId,
            [CallerMemberName] string operationName = "UNKNOWN")
        {
            var binaryInfo = await __store_binary_internal(binarySystem, connectionStringName, batchId, shouldCloseStream, opId, operationName, binaryIdentifier,
                str,
                strat,
                fileNameHint,
                mimeTypeHint);


            // The state is read after the binary commit, and its root Node is the parent passed to
            // UpsertBatchFileNodes.
            var currentState = await ns.GetCurrentStateAsync();
            var success = await ns.CommitChangesAsync(asm =>
            {
                var atBuilder = asm.CreateNewOperation(opId, operationName);
                // The extension comes from the stored hint, for example ".tif" for "scan.tif", and
                // is null when the hint is null.
                atBuilder.UpsertBatchFileNodes(currentState.Node, binaryInfo, Path.GetExtension(binaryInfo.FileNameHint));
            });
            if (!success)
                throw new Exception("Batch file nodes not committed");
            return binaryInfo;
        }

        /// <summary>
        /// Stores several binaries one by one, optionally deletes their sources, and then records
        /// every stored binary in a single node commit. If a source deletion throws, no batch file
        /// nodes are committed.
        /// </summary>
        private async Task _storeBinaries_byBlobAsync(IMAHContainer system,
            string connectionStringName,
            Guid batchId,
            IEnumerable<Task<(BinaryInfo, IBinaryStreamWrapper, IHashBinaryStrategy, bool)?>> binaries,
            bool shouldCloseStream,
            bool deleteSource,
            Guid opId,
            [CallerMemberName] string operationName = "UNKNOWN")
        {
            var binaryInfos = new List<BinaryInfo>();

            var toDelete = new List<(BinaryInfo inputBinaryInfo, bool noduplicates)>();

            // Each task is awaited before the next is taken. With a lazily projected sequence,
            // each task is therefore started only when the previous one has finished.
            foreach (var b in binaries)
            {
                var binaryNullable = await b;
                // A null result, such as GetStreamWrapper returns when no connection string is
                // given, is skipped and is not stored or deleted.
                if (binaryNullable == null)
                    continue;
                var (inputBinaryInfo, strWrapper, strat, noduplicates) = binaryNullable.Value;
                // The wrapper is disposed once its stream has been stored, before the next binary
                // is fetched.
                using (strWrapper)
                {
                    var binaryIdentifier = inputBinaryInfo.Identifier;
                    var fileNameHint = inputBinaryInfo.FileNameHint;
                    var mimeTypeHint = inputBinaryInfo.MimeTypeHint;

                    // A null connection string name stores locally. Any other value goes to blob
                    // storage.
                    if (connectionStringName == null)
                    {
                        // The local route records this method's own name as the operation name
                        // instead of operationName.
                        var binaryInfo = await _storeBinary_byLocalAsync(await strWrapper.GetStreamAsync(), binaryIdentifier,
                            shouldCloseStream,
                            fileNameHint,
                            mimeTypeHint,
                            system.BinarySystem,
                            opId,
                            nameof(_storeBinaries_byBlobAsync));
                        binaryInfos.Add(binaryInfo);
                    }
                    else
                    {
                        var binaryInfo = await __store_binary_internal(system.BinarySystem, connectionStringName, batchId, shouldCloseStream, opId, operationName, binaryIdentifier,
                            await strWrapper.GetStreamAsync(),
                            strat,
                            fileNameHint,
                            mimeTypeHint);
                        binaryInfos.Add(binaryInfo);
                    }

                    // Sources are queued rather than deleted here, so that no source is removed
                    // before every copy has been stored.
                    toDelete.Add((inputBinaryInfo, noduplicates));
                }
            }

            // delete source binaries after all binaries have been added to target batch
            if (deleteSource)
            {
                foreach (var (inputBinaryInfo, noduplicates) in toDelete)
                {
                    // An SQLITE source is deleted by hash only when noduplicates says it is the
                    // sole SQLITE info with that hash, so a shared hash keeps its data.
                    if (inputBinaryInfo.FetchBinaryStrategyId == "SQLITE")
                    {
                        if(noduplicates)
                            await system.BinarySystem.DeleteBinaryAsync(inputBinaryInfo.Hash);
                    }
                    else
                    {
                        // Any source that is not SQLITE is read as blob storage parameters, and
                        // its blob is deleted from the system and connection recorded there.
                        var sourceParams = JsonConvert.DeserializeObject<BlobStorageFetchBinaryStrategy.BlobStorageFetchBinaryStrategyParameters>(inputBinaryInfo.FetchBinaryStrategyParameters);

                        var bms = _blobStorageSystems[sourceParams.BlobStorageSystemId];
                        var sourceBlobId = sourceParams.BlobId;
                        await bms.DeleteBlobAsync(sourceParams.ConnectionStringName, sourceBlobId);
                    }
                }
            }

            // One commit adds an operation with the shared opId for each stored binary, all
            // parented under the root node read just before.
            var currentState = await system.NodeSystem.GetCurrentStateAsync();
            var success = await system.NodeSystem.CommitChangesAsync(atsm =>
            {
                foreach (var binaryInfo in binaryInfos)
                {
                    var atBuilder = atsm.CreateNewOperation(opId, operationName);
                    atBuilder.UpsertBatchFileNodes(currentState.Node, binaryInfo, Path.GetExtension(binaryInfo.FileNameHint));
                }
            });
            if (!success)
                throw new Exception("Batch file nodes not committed");
        }


        /// <summary>
        /// Uploads the stream to blob storage only, hashing it with _binaryStrategy. Neither the
        /// node system nor the binary system of any container is touched.
        /// </summary>
        public async Task<BlobIdentifierWithInfo> StoreStreamForUnlockedBatch(Guid batchId, Stream stream, string connectionStringName, string fileNameHint, string mimeTypeHint, bool shouldCloseStream)
        {
            var blobStorageSystem = _blobStorageSystems["AZURE_BLOB"];

            var blobIdentifier = await _storeBatchBlobAsync(stream, connectionStringName, batchId,
                fileNameHint,
                mimeTypeHint,
                _binaryStrategy,
                shouldCloseStream);
            return blobIdentifier;
        }


        /// <summary>
        /// Uploads the stream to blob storage and then commits a blob-fetch BinaryInfo under
        /// binaryIdentifier, carrying the blob's hash, length and the strategy's hash id.
        /// </summary>
        private async Task<BinaryInfo> __store_binary_internal(
            IBinarySystem binarySystem,
            string connectionStringName, Guid batchId, bool shouldCloseStream,
            Guid opId, string operationName,
            Guid binaryIdentifier, Stream str, IHashBinaryStrategy strat,
            string fileNameHint, string mimeTypeHint
        )
        {
            var blobIdentifier = await _storeBatchBlobAsync(str, connectionStringName, batchId,
                fileNameHint,
                mimeTypeHint,
                strat,
                shouldCloseStream);

            // The hint is reduced to a file name only after the upload, so the blob id is built
            // from the hint as given while the BinaryInfo keeps the shortened name.
            fileNameHint = string.IsNullOrWhiteSpace(fileNameHint) ? fileNameHint : Path.GetFileName(fileNameHint);


            var saved = await binarySystem.CommitChangesAsync(builder =>
            {
                builder.CreateNewOperation(opId, operationName)
                    .AddBlobStorageFetchBinary(binaryIdentifier, blobIdentifier, blobIdentifier.Hash, mimeTypeHint, fileNameHint, blobIdentifier.Length, strat.HashBinaryStrategyId);
            });

            if (!saved)
                throw new Exception("BinaryInfo not Committed");


            // The info is read back by identifier. Single throws if the commit left zero or
            // several infos for it.
            var infoList = await binarySystem.GetBinaryInfoAsync(null, binaryIdentifier);
            var binaryInfo = infoList.Single();
            return binaryInfo;
        }

        /// <summary>
        /// Registers a binary that is fetched from accessiblePath, and reads no file itself. It
        /// then upserts the batch file nodes under the same opId.
        /// </summary>
        private static async Task<BinaryInfo> _storeBinary_byLocationAsync(INodeSystem ns, string accessiblePath, Guid binaryIdentifier, IBinarySystem system, Guid opId, Guid batchId, [CallerMemberName] string operationName = "UNKNOWN")
        {
            var saved = await system.CommitChangesAsync(builder =>
            {
                builder.CreateNewOperation(opId, operationName)
                    .AddFileSystemFetchBinary(binaryIdentifier, accessiblePath);
            });

            if (!saved)
                throw new Exception("Binary not saved");


            var infoList = await system.GetBinaryInfoAsync(null, binaryIdentifier);
            var binaryInfo = infoList.Single();

            var currentState = await ns.GetCurrentStateAsync();
            var success = await ns.CommitChangesAsync(asm =>
            {
                var atBuilder = asm.CreateNewOperation(opId, operationName);
                atBuilder.UpsertBatchFileNodes(currentState.Node, binaryInfo, Path.GetExtension(binaryInfo.FileNameHint));
            });

            if (!success)
                throw new Exception("Batch file nodes not committed");

            return binaryInfo;
        }

        /// <summary>
        /// Returns the calling member's name unless one is passed explicitly, for example
        /// _getOperationName(nameof(CreateBatchAsync)).
        /// </summary>
        private static string _getOperationName([CallerMemberName] string opname = "Unknown")
        {
            return opname;
        }

        /// <summary>
        /// Upserts metadata nodes of the given node type under node in one operation, throws if the
        /// commit fails, and projects the batch from the new state.
        /// </summary>
        private async Task<BatchProjection> _upsertMetadataAsync(
            INodeSystem ns,
            Guid batchId, Node node, string NodeType_Metadata,
            IEnumerable<BatchMetadataParameterValue> metadataToSet,
            [CallerMemberName] string operationName = "UNKNOWN"
        )
        {
            var success = await ns.CommitChangesAsync(builder =>
            {
                var op = builder
                    .CreateNewOperation(Guid.NewGuid(), operationName)
                    .AddUpsertMetadataNodes(node, NodeType_Metadata, metadataToSet);
            });
            if (!success) throw new Exception("Metadata not set");


            var state = await ns.GetCurrentStateAsync();
            return state.ToBatchProjection(batchId);
        }

        /// <summary>
        /// Removes the given metadata of the given node type from under node in one operation,
        /// throws if the commit fails, and projects the batch from the new state.
        /// </summary>
        private async Task<BatchProjection> _removeMetadataAsync(
            INodeSystem ns,
            Guid batchId, Node node, string NodeType_Metadata,
            IEnumerable<BatchMetadataParameter> metadataToRemove,
            [CallerMemberName] string operationName = "UNKNOWN"
        )
        {
            var completed = await ns.CommitChangesAsync(builder =>
            {
                var op = builder
                    .CreateNewOperation(Guid.NewGuid(), operationName)
                    .RemoveMetadata(node, NodeType_Metadata, metadataToRemove);
            });
            if (!completed) throw new Exception("Metadata not removed");

            var state = await ns.GetCurrentStateAsync();
            return state.ToBatchProjection(batchId);
        }
    }
}
