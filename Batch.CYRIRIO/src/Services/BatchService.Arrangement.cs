/*
 * Builds the arrangement steps of a batch: page additions are queued as document commands on a
 * node operation builder, and binaries are either referenced from blob storage or given a fresh
 * identifier by copying. The blob path commits to the binary system first, reads the committed
 * binary info back, and only then upserts the batch file nodes in the node system under the same
 * operation id, so the nodes refer to a binary that is already stored. Batch events find their
 * batch's container through the per-location area map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Batch.CYRIRIO.Domain.Common;
using Batch.CYRIRIO.Domain.Events;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Utilities.Projections;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Binary.Strategies;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Commands;
using CYRIRIO.Systems.Nodes.Domain.Services;

namespace Batch.CYRIRIO.Services
{
    public partial class BatchService : IBatchService
    {
        // page files of one document file get pages of their own, rather than joining the page at their index
        private readonly bool _combining = false;

        /// <summary>
        /// A new map is built on each read. It holds only this service, so each lookup goes back to
        /// the service's _getContainer.
        /// </summary>
        private LocationAreas _locationIdToRegionMap => new LocationAreas(this);

        /// <summary>
        /// The area of each location of this service: batch events reach their batch's container through it.
        /// </summary>
        private class LocationAreas
        {
            private readonly BatchService _service;

            public LocationAreas(BatchService service)
            {
                _service = service;
            }

            /// <summary>
            /// The area carries the location id and a lookup from batch id to that location's
            /// container; nothing is resolved until the area calls the lookup.
            /// </summary>
            public Area this[Guid locationId] => new Area(locationId, batchId => _service._getContainer(locationId, batchId));
        }

        /// <summary>
        /// Adds the page of a page file unless the document has it; returns the page the file goes to.
        /// </summary>
        private Guid AddMissingPagesAndArrangement(BatchProjection batchProj, Guid documentId, Guid documentFileId, Area area, Guid iterationEventId,
            INodeOperationBuilder builder, Guid pageId, Guid pageFileId, int pageIndex, PageFileType type, int version, bool combining, Guid opId)
        {
            // First throws when the projection has no document with this id.
            var pages = batchProj.Documents.First(d => d.Id == documentId).Pages;
            // A page the document already holds is reused as is, and no command is added.
            if (pages.Any(p => p.Id == pageId))
                return pageId;
            // Example: take pageIndex 2, an existing page X at index 2, and a new pageId. When
            // combining, X is returned and the file joins X; otherwise a DocumentPageAdded for
            // pageId at index 2 is queued and pageId is returned.
            var pageAtIndex = pages.FirstOrDefault(p => p.Index == pageIndex);
            if (combining && pageAtIndex != null)
                return pageAtIndex.Id;

            // The command is only added to the builder here; the page exists once the builder's
            // operations are committed.
            builder.AddCommand(new Command()
            {
                AggRootType = typeof(Domain.AggRoots.Document),
                Event = new DocumentPageAdded()
                {
                    Area = area,
                    BatchId = batchProj.Id,
                    DocumentId = documentId,
                    GroupEventType = GroupedEventType.CreateDocument,
                    IterationEventId = iterationEventId,
                    PageId = pageId,
                    Index = pageIndex
                },
                SourceNodeId = documentId,
                Version = 0,
                OperationId = opId,
                NodeId = documentId
            });
            return pageId;
        }

        /// <summary>
        /// Refers the batch to a blob that lies in a cluster folder, reached through the named blob connection (the proxy).
        /// </summary>
        private async Task<BinaryInfo> _storeBinary_byBlobAsync(INodeSystem ns, IBinarySystem binarySystem, string proxyFunction, string clusterFolder,
            Guid batchId, Guid binaryIdentifier, Stream str, IHashBinaryStrategy strat, bool shouldCloseStream, string fileNameHint, string mimeTypeHint,
            Guid opId, string operationName)
        {
            // The named connection picks both the blob storage system and the container name.
            var csm = _blobConnectionStringManager.GetConnectionString(proxyFunction);
            var bms = _blobStorageSystems[csm.BlobStorageSystemId];
            // Only the file name is kept, so the blob id is the cluster folder plus the name: "c1"
            // and "in/scan.tif" give "c1/scan.tif".
            fileNameHint = Path.GetFileName(fileNameHint);
            var blobIdentifier = new BlobIdentifier()
            {
                BlobId = clusterFolder + "/" + fileNameHint,
                BlobStorageSystemId = csm.BlobStorageSystemId,
                ConnectionStringName = proxyFunction,
                ContainerName = csm.ContainerName
            };

            string hash;
            long length;
            // A given stream is hashed as it is; without one, the blob is read from storage.
            // Either way the using block disposes the stream, and its Length is read after
            // hashing.
            using (var blob = str ?? await bms.GetStreamAsync(proxyFunction, blobIdentifier.BlobId))
            {
                hash = strat.ComputeHash(blob);
                length = blob.Length;
            }

            var saved = await binarySystem.CommitChangesAsync(builder =>
                builder.CreateNewOperation(opId, operationName)
                    .AddBlobStorageFetchBinary(binaryIdentifier, blobIdentifier, hash, mimeTypeHint, fileNameHint, length, strat.HashBinaryStrategyId));
            // A refused commit stops here, before any node refers to the binary.
            if (!saved)
                throw new Exception("BinaryInfo not Committed");
            // Single requires exactly one binary info for the identifier and throws otherwise.
            var binaryInfo = (await binarySystem.GetBinaryInfoAsync(null, binaryIdentifier)).Single();

            // The node commit is built on the current root node, and the extension of the file
            // name goes along with the binary info.
            var currentState = await ns.GetCurrentStateAsync();
            await ns.CommitChangesAsync(builder =>
                builder.CreateNewOperation(opId, operationName).UpsertBatchFileNodes(currentState.Node, binaryInfo, Path.GetExtension(fileNameHint)));
            return binaryInfo;
        }

        /// <summary>
        /// A binary info of its own for a copied file: a new identifier for the same binary.
        /// </summary>
        private static async Task<BinaryInfo> _copyBinaryInfoAsync(IBinarySystem bs, string locationHash, Guid fileId)
        {
            // The fetched info is changed in place and only its identifier is replaced, so the
            // stored copy points at the same binary under a new id.
            var binaryInfo = (await bs.GetBinaryInfoAsync(locationHash, fileId)).Single();
            binaryInfo.Identifier = Guid.NewGuid();
            return await bs.StoreBinaryInfoAsync(binaryInfo);
        }
    }

    internal static class KeyValuePairExtensions
    {
        /// <summary>
        /// Lets a dictionary be looped as foreach (var (key, value) in dict).
        /// </summary>
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
