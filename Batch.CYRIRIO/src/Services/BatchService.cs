using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Batch.CYRIRIO.Domain;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Utilities.Projections;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Systems.Binary;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using CYRIRIO.SystemsLayer.Domain;
using Newtonsoft.Json;

namespace Batch.CYRIRIO.Services
{
    public partial class BatchService : IBatchService
    {
        private readonly IBatchContainerFileService _fileService;
        private readonly IHashBinaryStrategy _binaryStrategy;
        private Dictionary<string, IBlobStorageSystem> _blobStorageSystems;
        private readonly IBlobConnectionStringManager _blobConnectionStringManager;

        public BatchService(
            IBatchContainerFileService fileService
            ,IHashBinaryStrategy binaryStrategy
            ,IBlobConnectionStringManager blobConnectionStringManager = null
            ,IBlobStorageSystem[] blobStorageSystems = null)
        {
            _fileService = fileService;
            _binaryStrategy = binaryStrategy;
            _blobStorageSystems = (blobStorageSystems ?? new IBlobStorageSystem[0])
                .ToDictionary(s => s.BlobStorageSystemId, s => s);
            _blobConnectionStringManager = blobConnectionStringManager;
        }

        private IMAHContainer _getContainer(Guid locationId, Guid batchId, bool createIfNotExists = true)
        {
            if (!_fileService.IsLocationAvailable(locationId))
            {
                throw new Exception("Location is not available here");
            }

            return _fileService.GetContainerByLocationId(locationId, batchId, createIfNotExists);
        }

        public async Task<StreamContainer> GetDocumentFileAsync(Guid locationId, 
            Guid batchId, 
            Guid documentId,
            Guid documentFileId)
        {
            var system = _getContainer(locationId, batchId);
            // Notice that some methods don't just blindly fetch the binaryInfo on a given locationHash, but also filters
            // for a given identifier. This is because the hash is actually the *location* hash and not the hash of the actual binary, these two
            // have to be separate or the SQLite fetcher will have issues when dealing with two containers holding identical binaries.
            // To put it plainly, we use the hash as the *location* hash if all we have is the hash, but if we have the identifier we can
            // then also use that, in scenarios where we're deemed to actually use the hash of the binary and not the location this will blow, but that's an unlikely
            // and premature optimization
            var state = await system.NodeSystem.GetCurrentStateAsync();
            var fileNode = state.GetDocumentFileNode(batchId, documentId, documentFileId);
            var proj = fileNode.ToDocumentFileProjection(state);
            var binaryInfos = await system.BinarySystem.GetBinaryInfoAsync(proj.LocationHash, documentFileId);
            var binaryInfo = binaryInfos.Single();
            var wrapper = await system.BinarySystem.GetStreamWrapper(binaryInfo);
            return new StreamContainer()
            {
                Information = binaryInfo,
                Wrapper = wrapper
            };
        }

        public async Task<StreamContainer> GetBatchBlobAsync(Guid locationId, 
            Guid batchId, 
            BinaryInfoIdentifier infoIdentifier)
        {
            var system = _getContainer(locationId, batchId);
            var binaryInfos = await system.BinarySystem.GetBinaryInfoAsync(infoIdentifier.Hash, infoIdentifier.Identifier);
            var binaryInfo = binaryInfos.Single();
            var wrapper = await system.BinarySystem.GetStreamWrapper(binaryInfo);
            return new StreamContainer()
            {
                Information = binaryInfo,
                Wrapper = wrapper
            };
        }

        public async Task<OptionalBatchProjection> MigrateLocationHash(Guid locationId,
            Guid batchId,
            Guid id,
            bool deleteSource = false,
            string connectionStringName = null,
            bool returnProjection = true)
        {
            var system = _getContainer(locationId, batchId);
            BatchProjection p = null;
            var state = await system.NodeSystem.GetCurrentStateAsync();
            if (returnProjection)
            {
                p = state.ToBatchProjection(batchId);
            }

            state = await ensureBatchFilesNode(system, state);
            
            var lst = await system.BinarySystem.GetBinaryInfoAsync(identifier:id);
            var bi = lst.Single();
            var dup = await system.BinarySystem.GetBinaryInfoAsync(bi.Hash, strategy:"SQLITE");
            var opId = Guid.NewGuid();
            if (bi.FetchBinaryStrategyId == "SQLITE" && connectionStringName != null)
            {
                using (var sw = await system.BinarySystem.GetStreamWrapper(bi))
                {
                    var stream = await sw.GetStreamAsync();
                    // The only way to dedup into block storage is to store the file once into blob storage do we only need to store once
                    // that is all we need.
                    var binaryInfo = await _storeBinary_byBlobAsync(
                        system.NodeSystem,
                        system.BinarySystem,
                        connectionStringName,
                        batchId,
                        bi.Identifier,
                        stream,
                        _binaryStrategy,
                        false,
                        bi.FileNameHint,
                        bi.MimeTypeHint,
                        opId,
                        "MigrateLocationHash");
                    if (deleteSource)
                    {
                        if (dup.Count() == 1)
                            await system.BinarySystem.DeleteBinaryAsync(bi.Hash, true);
                        // the binaryInfo.Hash == the identifier.Hash, so deleting that will still not work 
                        // as the same info is used as a pointer to that blob.
                    }
                }
                return p;
            }

            if (connectionStringName == null)
            {
                using (var sw = await system.BinarySystem.GetStreamWrapper(bi))
                {
                    var stream = await sw.GetStreamAsync();
                    // If connectionStringName is null, we're going to store locally instead
                    var binaryInfo = await _storeBinary_byLocalAsync(
                        stream,
                        bi.Identifier,
                        false,
                        bi.FileNameHint,
                        bi.MimeTypeHint,
                        system.BinarySystem,
                        opId,
                        "MigrateLocationHash");
                }
            }
            else
            {
                using (var sw = await system.BinarySystem.GetStreamWrapper(bi))
                {
                    var stream = await sw.GetStreamAsync();
                    // notice that the binaryInfo info will keep its identifier.
                    // if any binaries or documents or any other object currently references the identifier, they will now
                    // automatically refer to the new binary place, this is no different than if a new version is stored for a document etc.
                    var binaryInfo = await _storeBinary_byBlobAsync(
                        system.NodeSystem, 
                        system.BinarySystem, 
                        connectionStringName, 
                        batchId, 
                        bi.Identifier,
                        stream, 
                        _binaryStrategy, 
                        false,
                        bi.FileNameHint,
                        bi.MimeTypeHint,
                        opId,
                        "MigrateLocationHash");
                }
            }

            if (deleteSource && bi.FetchBinaryStrategyId == BlobStorageFetchBinaryStrategy.StrategyId)
            {
                var sourceParams = JsonConvert.DeserializeObject<BlobStorageFetchBinaryStrategy.BlobStorageFetchBinaryStrategyParameters>(
                    bi.FetchBinaryStrategyParameters
                );
                var bms = _blobStorageSystems[sourceParams.BlobStorageSystemId];
                var sourceBlobId = sourceParams.BlobId;
                await bms.DeleteBlobAsync(sourceParams.ConnectionStringName, sourceBlobId);
                // delete the source blob only after the info was re-stored to the new ID
            }
            
            return p;
        }

        private async Task<(BinaryInfo info, IBinaryStreamWrapper wrapper, IHashBinaryStrategy strategy, bool nodup)?> GetStreamWrapper(
            Guid fileId, IMAHContainer system, string connectionStringName)
        {
            var lst = await system.BinarySystem.GetBinaryInfoAsync(identifier: fileId);
            var bi = lst.Single();
            var sameHashFiles = await system.BinarySystem.GetBinaryInfoAsync(bi.Hash, strategy: "SQLITE");
            var nodup = sameHashFiles.Count() == 1;
            if (connectionStringName != null)
            {
                return (bi, await system.BinarySystem.GetStreamWrapper(bi), _binaryStrategy, nodup);
            }

            return null;
        }
        
        public async Task<OptionalBatchProjection> MigrateAllLocationsHash(Guid locationId,
            Guid batchId,
            bool deleteSource = false,
            string connectionStringName = null,
            bool returnProjection = true)
        {
            var system = _getContainer(locationId, batchId);
            var state = await system.NodeSystem.GetCurrentStateAsync();
            state = await ensureBatchFilesNode(system, state);
            var p = state.ToBatchProjection(batchId);
            var fileIds = new List<Guid>();
            foreach (var batchProjectionDocument in p.Documents)
            {
                foreach (var documentFileProjection in batchProjectionDocument.Files)
                {
                    fileIds.Add(documentFileProjection.Id);
                }

                foreach (var pageProjection in batchProjectionDocument.Pages)
                {
                    foreach (var pageProjectionPageFile in pageProjection.PageFiles)
                    { 
                        fileIds.Add(pageProjectionPageFile.Id);
                    }
                }
            }

            var opId = Guid.NewGuid();
            await _storeBinaries_byBlobAsync(system,
                connectionStringName,
                batchId,
                fileIds.Select(fileId => GetStreamWrapper(fileId, system, connectionStringName)), 
                true,
                deleteSource,
                opId,
                "MigrateAllLocationsHash");
            return p;
        }

        public async Task<bool> DeleteBlobsAsync(Guid locationId, Guid batchId)
        {
            var system = _getContainer(locationId, batchId);
            var lst = await system.BinarySystem.GetBinaryInfoAsync(strategy:BlobStorageFetchBinaryStrategy.StrategyId);
            // group by the connection string name
            var tuples = new List<Tuple<string,string>>();
            foreach (var bi in lst)
            {
                var sourceParams = JsonConvert.DeserializeObject<BlobStorageFetchBinaryStrategy.BlobStorageFetchBinaryStrategyParameters>(
                    bi.FetchBinaryStrategyParameters
                );
                tuples.Add(new Tuple<string, string>(sourceParams.BlobStorageSystemId, sourceParams.ConnectionStringName));
            }
            var res = tuples.GroupBy(x => x.Item2).Select(g => g.First());
            foreach (var tuple in res)
            {
                var bms = _blobStorageSystems[tuple.Item1];
                await bms.DeleteBlobsByPrefixAsync(tuple.Item2, batchId.ToString());
            }

            return true;
        }

        public async Task<StreamContainer> GetPageFileAsync(Guid locationId, 
            Guid batchId, 
            Guid documentId,
            Guid pageId,
            PageFileType fileType)
        {
            var system = _getContainer(locationId, batchId);
            var state = await system.NodeSystem.GetCurrentStateAsync();
            var pageNodes = state.GetPageNode(batchId, documentId, pageId);
            var pageNode = pageNodes.ToPageProjection(state);
            var pageFileId = pageNode.PageFiles.First(x => x.Type == fileType);
            var fileNode = state.GetPageFileNode(batchId, documentId, pageId, pageFileId.Id);
            var proj = fileNode.ToPageFileProjection(state);
            
            var binaryInfos = await system.BinarySystem.GetBinaryInfoAsync(proj.LocationHash, pageFileId.Id);
            var binaryInfo = binaryInfos.Single();
            var wrapper = await system.BinarySystem.GetStreamWrapper(binaryInfo);
            return new StreamContainer()
            {
                Information = binaryInfo,
                Wrapper = wrapper
            };
        }
        
        public async Task<StreamContainer> GetPageFileAsync(Guid locationId, 
            Guid batchId, 
            Guid documentId,
            Guid pageId,
            Guid pageFileId)
        {
            var system = _getContainer(locationId, batchId);
            // Notice that some methods don't just blindly fetch the binaryInfo on a given locationHash, but also filters
            // for a given identifier. This is because the hash is actually the *location* hash and not the hash of the actual binary, these two
            // have to be separate or the SQLite fetcher will have issues when dealing with two containers holding identical binaries.
            // To put it plainly, we use the hash as the *location* hash if all we have is the hash, but if we have the identifier we can
            // then also use that, in scenarios where we're deemed to actually use the hash of the binary and not the location this will blow, but that's an unlikely
            // and premature optimization
            var state = await system.NodeSystem.GetCurrentStateAsync();
            var fileNode = state.GetPageFileNode(batchId, documentId, pageId, pageFileId);
            var proj = fileNode.ToPageFileProjection(state);
            var binaryInfos = await system.BinarySystem.GetBinaryInfoAsync(proj.LocationHash, pageFileId);
            var binaryInfo = binaryInfos.Single();
            var wrapper = await system.BinarySystem.GetStreamWrapper(binaryInfo);
            return new StreamContainer()
            {
                Information = binaryInfo,
                Wrapper = wrapper
            };
        }

        public async Task<BatchProjection> GetBatchAsync(Guid locationId, Guid batchId)
        {
            var system = _getContainer(locationId, batchId, false);
            var state = await system.NodeSystem.GetCurrentStateAsync();
            return state.ToBatchProjection(batchId);
        }

        public async Task<NodeState> GetNodeStateAsync(Guid locationId, Guid batchId)
        {
            if (!await _fileService.DoesBatchExist(locationId, batchId)) 
                throw new Exception($"Batch {batchId} does not exist in location {locationId}, to create a batch CreateBatchAsync");
            var system = _getContainer(locationId, batchId);
            var state = await system.NodeSystem.GetCurrentStateAsync();
            return state;
        }
        
        public async Task<BatchProjection> CreateBatchAsync(Guid locationId, Guid batchId, string batchName)
        {
            var opName = _getOperationName(nameof(CreateBatchAsync));

            var system = _getContainer(locationId, batchId);
            await system.NodeSystem.CommitChangesAsync(builder =>
                builder.CreateNewOperation(Guid.NewGuid(), opName)
                    .AddBatchNodes(batchId, batchName)
            );
            var state = await system.NodeSystem.GetCurrentStateAsync();
            return state.ToBatchProjection(batchId);
        }

        public async Task<BatchProjection> CreateBatchFromExistingAsync(Guid locationId, Guid batchId, string batchName,
            IEnumerable<StoredNodeEvent> events, IEnumerable<BinaryInfo> binaryInfos)
        {
            var opName = _getOperationName(nameof(CreateBatchFromExistingAsync));
            var system = _getContainer(locationId, batchId);
            // at first we want to restore the events to re-hydrate all the projections there might (and WILL have) been generated by the system
            await system.NodeSystem.StoreEvents(events);
            var state = await system.NodeSystem.GetCurrentStateAsync();
            state = await ensureBatchFilesNode(system, state);

            /*
             * The WAY this works is that the binary system already has restored the blob and binary info records
             * that points to blobs that lies with the uploaded events, all we need to to now is to
             * transfer the blobs into the new scheme.
             *
             * given binaryinfos are the as those uploaded events and they were the ones referenced by those events, we will find the same binaries and upload them in the new format.
             */

            foreach (var bi in binaryInfos)
                await system.BinarySystem.StoreBinaryInfoAsync(bi);
            await system.NodeSystem.CommitChangesAsync(tc =>
            {
                // the binaryInfo.Hash is used as the key, so to properly reference it from a document, we use the serialized
                // Binaryinfo to update a document
                foreach (var bi in binaryInfos)
                {
                    // the file node that refers to the binary now points at the binary's location
                    var file = state.Node.FindNode(bi.Identifier);
                    var op = tc.CreateNewOperation(Guid.NewGuid(), "AddFileToDocument")
                        .UpsertBatchFileNodes(state.Node, bi, Path.GetExtension(bi.FileNameHint));
                    if (file != null && file.Properties.GetStringPropertyValue("Key_LocationHash") != bi.Hash)
                        op.SetupUpdateNodeProperties(file.NodeId, new PropertyList().SetStringProperty("Key_LocationHash", bi.Hash));
                }
                
            });

            
            // do the second round to properly fetch out the combined state of the different operations.
            var finalState = await system.NodeSystem.GetCurrentStateAsync();
            
            return finalState.ToBatchProjection(batchId);
        }

        private static async Task<NodeState> ensureBatchFilesNode(IMAHContainer system, NodeState state)
        {
            if (state.NeedsBatchFilesNode()) 
            {
                await system.NodeSystem.CommitChangesAsync(builder =>
                {
                    var op = builder.CreateNewOperation(Guid.NewGuid(), "EnsureBinaryInfoParentNode");
                    op.UpsertBatchFilesNode(state.Node);
                });
                return await system.NodeSystem.GetCurrentStateAsync();
            }

            return state;
        }

        public async Task<BatchProjection> UpdateBatchNameAsync(Guid locationId, Guid batchId, string batchName)
        {
            var opName = _getOperationName(nameof(UpdateBatchNameAsync));
            var system = _getContainer(locationId, batchId);
            await system.NodeSystem.CommitChangesAsync(builder =>
                builder.CreateNewOperation(Guid.NewGuid(), opName)
                    .UpdateBatchNodes(batchId, batchName)
            );
            var state = await system.NodeSystem.GetCurrentStateAsync();
            return state.ToBatchProjection(batchId);
        }

        public async Task<BinaryInfoIdentifier> AddBatchBlobAsync(Guid locationId, 
            Guid batchId,
            Guid identifier,
            Stream stream,
            string connectionStringName,
            bool shouldCloseStream = true,
            string fileNameHint = null,
            string mimeTypeHint = null)
        {
            var system = _getContainer(locationId, batchId);
            var state = await system.NodeSystem.GetCurrentStateAsync();
            state = await ensureBatchFilesNode(system, state);

            if (string.IsNullOrWhiteSpace(connectionStringName)) 
                throw new Exception("connectionStringName cannot be null or empty");

            var opId = Guid.NewGuid();
            var bi = await _storeBinary_byBlobAsync(system.NodeSystem, system.BinarySystem, connectionStringName, batchId, identifier, stream, _binaryStrategy, shouldCloseStream, fileNameHint, mimeTypeHint, 
                opId,
                $"{nameof(AddBatchBlobAsync)}");
            return new BinaryInfoIdentifier()
            {
                Hash = bi.Hash, Identifier = identifier
            };
        }
    }
}
