/*
 * Implements a blob store over Azure Blob Storage containers, where each public operation resolves
 * a container by connection string name and runs through a shared wrapper. Containers are created
 * on first use and cached in a static dictionary, so every instance of the class shares them for
 * the life of the process. The wrapper can time and log each call with the batch trace value and
 * the calling method's name, and it logs failures with the exception before rethrowing. When a
 * lease id is passed, it is applied as an access condition to deletes, uploads and metadata
 * writes. Reads wait on a semaphore queue. Blob ids are formed from a grouping and a content hash.
 */
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CYRIRIO.Common;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Services;

namespace CYRIRIO.Systems.Binary.Stores.Azure.Services
{
    /// <summary>
    /// Cache entry pairing a container reference with its logging flag, both fixed when the entry
    /// is first built.
    /// </summary>
    class BlobContainerWithConfig
    {
        public CloudBlobContainer Container { get; set; }
        public bool LogAllOperations { get; set; }
    }

    /// <summary>
    /// Each public method wraps its storage calls in a lambda passed to DoBlobOperation, so
    /// container lookup and optional logging happen the same way for every operation.
    /// </summary>
    public class AzureBlobStorageSystem : IBlobStorageSystem
    {
        /// <summary>
        /// A connection string must carry exactly this system id, or getContainerClient throws
        /// instead of building a container.
        /// </summary>
        public const string SystemId = "AZURE_BLOB";
        /// <summary>
        /// Static, so the cache is shared by all instances and outlives any single one; after a
        /// name is resolved once, later changes to that connection string are not seen in this
        /// process.
        /// </summary>
        static readonly ConcurrentDictionary<string, BlobContainerWithConfig> _containers = new ConcurrentDictionary<string, BlobContainerWithConfig>();
        public string BlobStorageSystemId => SystemId;

        private readonly IBlobConnectionStringManager _connectionStringManager;
        private readonly ILogger logger;

        public AzureBlobStorageSystem(IBlobConnectionStringManager connectionStringManager, ILogger logger)
        {
            this._connectionStringManager = connectionStringManager;
            this.logger = logger;
            // The read queue is built with a count of 20 and is used only by GetStreamAsync.
            _readSemaphore = new SemaphoreQueue(20);
        }

        /// <summary>
        /// Looks up or builds the container for a connection string name. A null name is cached
        /// under the empty string key, but the factory still passes the original value to the
        /// connection string manager.
        /// </summary>
        BlobContainerWithConfig getContainerClient(string connectionStringName)
        {
            return _containers.GetOrAdd(connectionStringName ?? "", (b) =>
            {

                var cs = _connectionStringManager.GetConnectionString(connectionStringName);

                if (cs.BlobStorageSystemId != BlobStorageSystemId)
                    throw new Exception("Cannot use connection string for non AZURE_BLOB system " + cs.BlobStorageSystemId);

                var blobClient = CloudStorageAccount.Parse(cs.Value).CreateCloudBlobClient();

                CloudBlobContainer blobContainer = blobClient.GetContainerReference(cs.ContainerName);

                // Creates the container on the service if it is missing, so the first operation on
                // a new connection string name also provisions its container.
                blobContainer.CreateIfNotExists();

                var container = new BlobContainerWithConfig()
                {
                    Container = blobContainer,
                    LogAllOperations = cs.LogAllBlobOperations || Environment.GetEnvironmentVariable("logallblobops", EnvironmentVariableTarget.Process) == "true"
                };

                return container;
            });
        }

        /// <summary>
        /// CallerMemberName fills callingFunction with the public method that calls this one, for
        /// example "DeleteBlobAsync", because the call is made directly in that method's body.
        /// </summary>
        async Task DoBlobOperation(string connectionStringName, string blobId, Func<CloudBlobContainer, Task> func, [CallerMemberName] string callingFunction = null)
        {
            var batchOperation = BatchTrace.GetTrace();
            var cont = getContainerClient(connectionStringName);

            if (cont.LogAllOperations)
            {
                Stopwatch sw = Stopwatch.StartNew();
                try
                {
                    await func(cont.Container);
                    // Successful operations are written at Warning level, which keeps them visible
                    // when Information is filtered out.
                    logger.LogWarning($"BatchOp {batchOperation} BlobOp {callingFunction} ON {blobId} - elapsedMs {sw.ElapsedMilliseconds}");
                }
                catch(Exception ex)
                {
                    logger.LogError($"ERROR BatchOp {batchOperation} BlobOp {callingFunction} ON {blobId} - elapsedMs {sw.ElapsedMilliseconds}\n\n{ex.ToString()}");
                    // A bare throw rethrows the original exception with its stack trace after the
                    // failure is logged.
                    throw;
                }
            }
            else
            {
                await func(cont.Container);
            }
        }
        
        /// <summary>
        /// Same flow as the void overload, but it returns the lambda's result. When logging is off,
        /// the result is returned without timing.
        /// </summary>
        async Task<T> DoBlobOperation<T>(string connectionStringName, string blobId, Func<CloudBlobContainer, Task<T>> func, [CallerMemberName] string callingFunction = null)
        {
            var batchOperation = BatchTrace.GetTrace();
            var cont = getContainerClient(connectionStringName);
            T resp;
            if (cont.LogAllOperations)
            {
                Stopwatch sw = Stopwatch.StartNew();
                try
                {
                    resp = await func(cont.Container);
                    logger.LogWarning($"BatchOp {batchOperation} BlobOp {callingFunction} ON {blobId} - elapsedMs {sw.ElapsedMilliseconds}");
                    return resp;
                }
                catch(Exception ex)
                {
                    logger.LogError($"ERROR BatchOp {batchOperation} BlobOp {callingFunction} ON {blobId} - elapsedMs {sw.ElapsedMilliseconds}\n\n{ex.ToString()}");
                    throw;
                }
            }
            else
            {
                resp = await func(cont.Container);
            }
            return resp;
        }

        /// <summary>
        /// The result is never false: if the blob is missing, or the delete reports nothing
        /// deleted, an exception is thrown, so true means the blob was removed.
        /// </summary>
        public Task<bool> DeleteBlobAsync(string connectionStringName, string blobId, CancellationToken? ct = default, string leaseId = null)
        {
            return DoBlobOperation(connectionStringName, blobId, async (blobContainer) =>
            {

                CloudBlockBlob blockBlob = blobContainer.GetBlockBlobReference(blobId);
                if (leaseId != null)
                {
                    // With a lease id, snapshots are deleted too and the service only accepts the
                    // delete if the id matches the blob's active lease.
                    if (! await blockBlob.DeleteIfExistsAsync(DeleteSnapshotsOption.IncludeSnapshots, new AccessCondition() { LeaseId = leaseId }, null, null))
                    {
                        throw new Exception("Blob " + blobId + " does not exist in container " + blobContainer.Name);
                    }
                }
                else
                {
                    if (! await blockBlob.DeleteIfExistsAsync())
                    {
                        throw new Exception("Blob " + blobId + " does not exist in container " + blobContainer.Name);
                    }
                }

                return true;
            });
        }

        /// <summary>
        /// Deletes every block blob listed under the prefix in parallel and returns true once all
        /// deletes finish. Blobs that vanish before their delete are skipped quietly because
        /// DeleteIfExistsAsync is used.
        /// </summary>
        public Task<bool> DeleteBlobsByPrefixAsync(string connectionStringName, string prefix, CancellationToken? ct = default, string leaseId = null)
        {
            return DoBlobOperation(connectionStringName, prefix, async (blobContainer) =>
            {
                // ListBlobs(true) asks for a flat listing, so blobs in nested virtual folders
                // under the prefix are included.
                var list = blobContainer.GetDirectoryReference(prefix).ListBlobs(true).Where((IListBlobItem blob) =>
                {
                    // Keeps only items whose runtime type is CloudBlockBlob or a direct subclass
                    // of it, so the casts below do not fail on other blob kinds.
                    return blob.GetType() == typeof(CloudBlockBlob) || blob.GetType().BaseType == typeof(CloudBlockBlob);
                });
                // Task.WhenAll starts every delete at once and fails if any single delete throws.
                await Task.WhenAll(list.Select(async (blob) =>
                {
                    if (leaseId != null)
                    {
                        await ((CloudBlockBlob)blob).DeleteIfExistsAsync(DeleteSnapshotsOption.IncludeSnapshots, new AccessCondition() { LeaseId = leaseId }, null, null);
                    }
                    else
                    {
                        await ((CloudBlockBlob)blob).DeleteIfExistsAsync();
                    }
                }));
                return true;
            });
        }

        /// <summary>
        /// Opens a read stream for the blob. Storage errors pass through unchanged, and any other
        /// error is wrapped with the blob id and container name.
        /// </summary>
        public Task<Stream> GetStreamAsync(string connectionStringName, string blobId, CancellationToken? ct = default)
        {
            return DoBlobOperation(connectionStringName, blobId, async (blobContainer) =>
            {
                CloudBlockBlob blob = blobContainer.GetBlockBlobReference(blobId);
                // The queue is awaited before opening the stream and released in the finally
                // block, so it is freed whether the open succeeds or throws.
                await _readSemaphore.WaitAsync();
                try
                {
                    return await blob.OpenReadAsync(ct ?? CancellationToken.None).ConfigureAwait(false);
                    
                }
                catch (Microsoft.Azure.Storage.StorageException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new AggregateException("Error in GetStream for " + blobId + " in container " + blobContainer.Name, ex);
                }
                finally
                {
                    _readSemaphore.Release();
                }

            });
        }

        /// <summary>
        /// Copies a blob within the same container and returns the identifier of the destination.
        /// The combined "from-&gt;to" text is only the label used in log lines.
        /// </summary>
        public Task<BlobIdentifier> CopyFileAsync(string connectionStringName, string fromBlobId, string toBlobId, string mimeType = null, CancellationToken? ct = default)
        {
            return DoBlobOperation(connectionStringName, fromBlobId+"->"+toBlobId, async (blobContainer) =>
            {

                var fromBlob = blobContainer.GetBlockBlobReference(fromBlobId);
                // The source must exist before the copy starts; otherwise the copy is never begun.
                if (!fromBlob.Exists())
                {
                    throw new Exception("Blob " + fromBlobId + " does not exist in container " + blobContainer.Name);
                }
                var toBlob = blobContainer.GetBlockBlobReference(toBlobId);
                var t = await toBlob.StartCopyAsync(fromBlob);

                // A server-side copy can finish later, so the destination's attributes are
                // refreshed every 100 ms until the status leaves Pending.
                while (toBlob.CopyState.Status == CopyStatus.Pending)
                {
                    await Task.Delay(100);
                    await toBlob.FetchAttributesAsync();
                }

                // Any final status other than Success, such as Failed or Aborted, is raised as an
                // exception naming that status.
                if (toBlob.CopyState.Status != CopyStatus.Success)
                {
                    throw new Exception("Copy failed: " + toBlob.CopyState.Status);
                }

                var bi = new BlobIdentifier
                {
                    BlobStorageSystemId = BlobStorageSystemId,
                    BlobId = toBlobId,
                    ContainerName = blobContainer.Name,
                    ConnectionStringName = connectionStringName
                };

                // A last existence check on the destination; the identifier is returned only if
                // the copied blob is present.
                if (await toBlob.ExistsAsync())
                {
                    return bi;
                }

                throw new Exception("Copy failed File does not exist: " + toBlob.CopyState?.Status);
            });
        }

        /// <summary>
        /// Writes the hash into the blob's metadata under the key "hash".
        /// </summary>
        public Task SetBlobHash(string connectionStringName, string blobId, string hash, string leaseId)
        {
            return DoBlobOperation(connectionStringName, blobId, async (blobContainer) =>
            {

                var blob = blobContainer.GetBlockBlobReference(blobId);
                blob.Metadata["hash"] = hash;
                if (leaseId != null)
                {
                    await blob.SetMetadataAsync(new AccessCondition() { LeaseId = leaseId }, null, null);
                    // After the lease-conditioned write, the lease is acquired again under the
                    // same id for another 60 seconds.
                    await getLease(leaseId, blob);
                }
                else
                {
                    await blob.SetMetadataAsync();
                }
            });
        }

        /// <summary>
        /// Acquires a 60-second lease and proposes leaseId as its id, so callers can go on using an
        /// id they already hold.
        /// </summary>
        private static async Task<string> getLease(string leaseId, CloudBlockBlob blob)
        {
            return await blob.AcquireLeaseAsync(TimeSpan.FromSeconds(60), leaseId);
        }

        private static async Task setMetadata(string leaseId, CloudBlockBlob blob)
        {
            await blob.SetMetadataAsync(new AccessCondition() { LeaseId = leaseId }, null, null);
        }

        /// <summary>
        /// Uploads the stream to the given blob id, with the content type and hash metadata set on
        /// the reference before upload so they are sent with it. The identifier is built first but
        /// returned only after the upload succeeds.
        /// </summary>
        public Task<BlobIdentifier> StoreStreamAsync(string connectionStringName, Stream stream, string blobId, string mimeType = null, string hash = null, CancellationToken? ct = default, string leaseId = null)
        {
            return DoBlobOperation(connectionStringName, blobId, async (blobContainer) =>
            {
                var blob = blobContainer.GetBlockBlobReference(blobId);

                var bi = new BlobIdentifier
                {
                    BlobStorageSystemId = BlobStorageSystemId,
                    BlobId = blobId,
                    ContainerName = blobContainer.Name,
                    ConnectionStringName = connectionStringName
                };

                // Blank or whitespace mime types and hashes are ignored rather than written as
                // empty values.
                if (!string.IsNullOrWhiteSpace(mimeType))
                {
                    blob.Properties.ContentType = mimeType;
                }

                if (leaseId != null)
                {
                    if (!string.IsNullOrWhiteSpace(hash))
                    {
                        blob.Metadata["hash"] = hash;
                    }

                    // With a lease id, the upload is accepted only if the id matches the blob's
                    // active lease, and the lease is then acquired again for 60 seconds.
                    await blob.UploadFromStreamAsync(stream, new AccessCondition()
                    {
                        LeaseId = leaseId
                    }, null, null, ct ?? CancellationToken.None);
                    await getLease(leaseId, blob);
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(hash))
                    {
                        blob.Metadata["hash"] = hash;
                    }
                    await blob.UploadFromStreamAsync(stream, ct ?? CancellationToken.None);
                }

                return bi;
            });
        }

        /// <summary>
        /// Only grouping and hash shape the id; size, mime type and file name hint are not used.
        /// Example: grouping "docs" and hash "ab12" give "docs/ab12", so equal content in the same
        /// grouping maps to the same blob.
        /// </summary>
        public string GetBlobId(string hash, string grouping, long size, string mimetype = null, string fileNameHint = null)
        {
            return grouping + "/" + hash;
        }

        /// <summary>
        /// Returns the names of the block blobs under the prefix. The filtered query is handed back
        /// without being enumerated, so the listing runs when the caller iterates, outside the
        /// wrapper's timing.
        /// </summary>
        public Task<IEnumerable<string>> ListBlobsByPrefixAsync(string connectionStringName, string prefix, CancellationToken? ct = default)
        {
            return DoBlobOperation(connectionStringName, prefix, (blobContainer) =>
            {
                return Task.FromResult(blobContainer.GetDirectoryReference(prefix).ListBlobs(true).Where((IListBlobItem blob) =>
                {
                    return blob.GetType() == typeof(CloudBlockBlob) || blob.GetType().BaseType == typeof(CloudBlockBlob);
                }).Select((blob) => ((CloudBlockBlob)blob).Name));

            });
        }

        public Task<bool> ExistsAsync(string connectionStringName, string blobId)
        {
            return DoBlobOperation(connectionStringName, blobId, async (blobContainer) =>
            {
                var blockBlob = blobContainer.GetBlockBlobReference(blobId);
                return await blockBlob.ExistsAsync();
            });
        }
        /// <summary>
        /// FetchAttributesAsync loads the blob's metadata from the service. Without that call the
        /// dictionary would be empty. Returns null when no "hash" entry exists.
        /// </summary>
        public Task<string> GetBlobHashAsync(string connectionStringName, string blobId, CancellationToken? ct = default)
        {
            return DoBlobOperation(connectionStringName, blobId, async (blobContainer) =>
            {
                var blob = blobContainer.GetBlockBlobReference(blobId);
                await blob.FetchAttributesAsync();
                if (blob.Metadata.TryGetValue("hash", out var hash))
                    return hash;
                return null;
            });
        }

        /// <summary>
        /// Shared by all GetStreamAsync calls on this instance.
        /// </summary>
        private SemaphoreQueue _readSemaphore;

        /// <summary>
        /// Takes a 60-second lease with the caller's id, using the same call as the upload and
        /// metadata paths.
        /// </summary>
        public Task AquireLeaseAsync(string connectionStringName, string blobId, string leaseId)
        {
            return DoBlobOperation(connectionStringName, blobId, async (blobContainer) =>
            {
                var blob = blobContainer.GetBlockBlobReference(blobId);
                await getLease(leaseId, blob);
            });
        }

        public Task BreakLeaseAsync(string connectionStringName, string blobId)
        {
            return DoBlobOperation(connectionStringName, blobId, async (blobContainer) =>
            {
                var blob = blobContainer.GetBlockBlobReference(blobId);
                // A zero break period ends the lease at once and needs no lease id, so any caller
                // can break it.
                await blob.BreakLeaseAsync(TimeSpan.Zero);
            });
        }

        /// <summary>
        /// Does nothing unless the blob is currently leased. Without a lease id the lease is broken
        /// at once; with one, it is released, which the service allows only for the matching id.
        /// </summary>
        public Task ReleaseLeaseAsync(string connectionStringName, string blobId, string leaseId = null)
        {
            return DoBlobOperation(connectionStringName, blobId, async (blobContainer) =>
            {
                var blob = blobContainer.GetBlockBlobReference(blobId);
                await blob.FetchAttributesAsync();
                if (blob.Properties.LeaseState == LeaseState.Leased)
                {
                    if (leaseId == null)
                    {
                        await blob.BreakLeaseAsync(TimeSpan.Zero);
                    }
                    else
                    {
                        await blob.ReleaseLeaseAsync(new AccessCondition() { LeaseId = leaseId });
                    }
                }
            });
        }

        public Task RenewLeaseAsync(string connectionStringName, string blobId, string leaseId)
        {
            return DoBlobOperation(connectionStringName, blobId, async (blobContainer) =>
            {
                var blob = blobContainer.GetBlockBlobReference(blobId);
                await blob.RenewLeaseAsync(new AccessCondition() { LeaseId = leaseId });
            });
        }

        /// <summary>
        /// Returns true when the blob is missing, not leased, or its lease was broken. Returns
        /// false only when the break call throws.
        /// </summary>
        public Task<bool> TryBreakLeaseIfExistsAsync(string connectionStringName, string blobId)
        {
            return DoBlobOperation(connectionStringName, blobId, async (blobContainer) =>
            {
                var blob = blobContainer.GetBlockBlobReference(blobId);
                if (!await blob.ExistsAsync())
                {
                    return true;
                }
                await blob.FetchAttributesAsync();
                if (blob.Properties.LeaseState == LeaseState.Leased)
                {
                    try
                    {
                        await blob.BreakLeaseAsync(TimeSpan.Zero);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            });
        }
    }
}
