/*
 * Serves batch container operations (streaming, hashing, creating, uploading, removing and
 * querying) through IBatchContainerFileService on the batch service host, or forwards the same
 * call to the consumer service from a non-host. Most methods branch only on IsBatchServiceHost;
 * the stream and hash reads first check whether the token's location is available locally. On the
 * host, reads from the cache location demand a valid lock id on the token, while other local
 * locations are read as the authority container without one. Uploads take either a stream
 * registered earlier with IStreamManagementService (by stream id) or raw bytes. They cache the
 * container with the supplied hash and return a BatchToken naming the cache location.
 */
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Services;
using DispatchLayer.Contracts;
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Domain.Exceptions;
using DispatchLayer.Contracts.Services;
using DispatchLayer.Contracts.Services.Generated;
using CYRIRIO.Systems.Nodes.Services;
using CYRIRIO.SystemsLayer.Domain;
using DRAROLIO.Communication.Contracts.Exchange;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace DispatchLayer.Services
{
    /// <summary>
    /// Every collaborator is resolved from the session on each call; the instance keeps no
    /// container state of its own.
    /// </summary>
    public class DispatchLayerContainerService : IDispatchLayerContainerService
    {
        private DispatchLayerSession _session;
        /// <summary>
        /// Captured once at construction; IsBatchServiceHost is read on each call to pick between
        /// local work and forwarding.
        /// </summary>
        private IDispatchLayerSettings _settings;
        public DispatchLayerContainerService(DispatchLayerSession session)
        {
            _session = session;
            _settings = session.GetService<IDispatchLayerSettings>();
        }

        #region IDispatchLayerContainerService Implementation

        /// <summary>
        /// Returns a StreamToken registered with the stream management service, with metadata
        /// "host" set to "true" when the host served it and "false" otherwise. If the token's
        /// location is not available here, the token and requestSettings go to the consumer service
        /// and its token is returned as is.
        /// </summary>
        public async Task<StreamToken> GetBatchStream(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null)
        {
            IBatchContainerFileService bfs = _session.GetService<IBatchContainerFileService>();

            if (bfs.IsLocationAvailable(token.LocationId))
            {
                // local; we have it
                // get stream of file; if not in authority then cache
                IStreamManagementService sts = _session.GetService<IStreamManagementService>();

                Stream stream = null;
                StreamToken streamToken = null;
                // On the host the token's location picks the source: the cache location requires a
                // lock check, and any other local location is read as the authority container.
                if (_settings.IsBatchServiceHost)
                {

                    IBatchLockService bls = _session.GetService<IBatchLockService>();
                    Guid cacheLocationId = bfs.GetCacheLocationId();

                    // if the token indicates it is in cache then get from cache using guid
                    if (token.LocationId == cacheLocationId)
                    {
                        // A missing LockId fails without attempting validation; a present one must
                        // validate for this batch, with an empty string as the third argument, or
                        // InvalidBatchLockTokenException is thrown.
                        if (!token.LockId.HasValue
                            || !bls.ValidateLockToken(token.BatchId, token.LockId, string.Empty))
                        {
                            throw new InvalidBatchLockTokenException();
                        }

                        stream = bfs.GetCacheContainerStream(token.BatchId);

                        // Registering the stream yields the token the caller uses to reach it;
                        // this method does not dispose the stream.
                        streamToken = sts.AddStream(stream, token.BatchId);
                        streamToken.Metadata.Add("host", "true");

                        return streamToken;
                    }
                    else
                    {
                        stream = bfs.GetAuthorityContainerStream(token.BatchId);
                        streamToken = sts.AddStream(stream, token.BatchId);
                        streamToken.Metadata.Add("host", "true");

                        return streamToken;
                    }
                }
                else
                {
                    // A non-host serves only from its cache container on this path and does no
                    // lock check.
                    stream = bfs.GetCacheContainerStream(token.BatchId);
                    streamToken = sts.AddStream(stream, token.BatchId);
                    streamToken.Metadata.Add("host", "false");

                    return streamToken;
                }
            }
            else
            {
                // need to fetch them from whatever host has the container (local or authority)
                // we need to find the file location
                IDispatchLayerContainerService_ConsumerService svc = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                StreamToken res = await svc.GetBatchStreamAsync(token, requestSettings);
                return res;
            }
        }

        /// <summary>
        /// Applies the same location and lock rules as GetBatchStream but returns the container's
        /// hash string. Unavailable locations are forwarded to the consumer service.
        /// </summary>
        public async Task<string> GetBatchFileHash(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null)
        {
            IBatchContainerFileService bfs = _session.GetService<IBatchContainerFileService>();

            if (bfs.IsLocationAvailable(token.LocationId))
            {
                // local; we have it
                if (_settings.IsBatchServiceHost)
                {
                    IBatchLockService bls = _session.GetService<IBatchLockService>();
                    Guid cacheLocationId = bfs.GetCacheLocationId();

                    // if the token indicates it is in cache then get from cache using guid
                    if (token.LocationId == cacheLocationId)
                    {
                        if (!token.LockId.HasValue
                            || !bls.ValidateLockToken(token.BatchId, token.LockId, string.Empty))
                        {
                            throw new InvalidBatchLockTokenException();
                        }

                        return await bfs.GetCacheContainerHashAsync(token.BatchId);
                    }
                    else
                    {
                        return await bfs.GetAuthorityContainerHashAsync(token.BatchId);
                    }
                }
                else
                {
                    return await bfs.GetCacheContainerHashAsync(token.BatchId);
                }
            }
            else
            {
                // we need to find the file location
                IDispatchLayerContainerService_ConsumerService svc = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                string res = await svc.GetBatchFileHashAsync(token, requestSettings);
                return res;
            }
        }

        /// <summary>
        /// On the host, takes ownership of the registered stream and caches it under batchId with
        /// newFileHash. It then acquires a new lock, refreshes the container's node state table
        /// and, when a destination name is given, migrates the batch. The returned Cache token
        /// carries the new lock id. A non-host forwards every argument to the consumer service.
        /// </summary>
        public async Task<BatchToken> CreateBatchFromStream(Guid batchId, Guid streamId, string newFileHash, string fileDestinationConnectionStringName, IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                IBatchContainerFileService fileService = _session.GetService<IBatchContainerFileService>();
                IBatchLockService lockService = _session.GetService<IBatchLockService>();
                IStreamManagementService streamManagementService = _session.GetService<IStreamManagementService>();

                // get cache container stream
                using (var stream = streamManagementService.TakeStreamOwnership(streamId))
                {
                    // Rewinding makes AddContainerToCache read from the first byte wherever the
                    // stream was left.
                    stream.Position = 0;
                    // A false result throws before any lock is taken, so a failed cache write
                    // acquires no lock.
                    bool success = await fileService.AddContainerToCache(batchId, stream, newFileHash);

                    if (!success)
                    {
                        throw new Exception(string.Format("Failed to add container with batchId '{0}' to cache.", batchId));
                    }
                }

                // aquire lock ownership
                Guid lockId = lockService.AquireLockToken(batchId, string.Empty);

                // GetBatchStream and GetBatchFileHash compare against this cache location id to
                // demand a lock, which is why the lock id just acquired goes into the returned
                // token.
                Guid locationId = fileService.GetCacheLocationId();

                IBatchService batchService = _session.GetService<IBatchService>();

                // The container is looked up at the cache location and its node state table is
                // refreshed after the new content was cached.
                IMAHContainer container = fileService.GetContainerByLocationId(locationId, batchId, true);
                await (container.NodeSystem as NodeSystem).UpdateNodeStateTable();

                // migrate files from cache to authority container
                if (!string.IsNullOrWhiteSpace(fileDestinationConnectionStringName))
                {
                    // A null, empty or whitespace-only name skips migration.
                    await migrateUploadedBatchFiles(fileDestinationConnectionStringName, batchId, locationId);
                }

                // return the batch token for this file's locale
                return new BatchToken()
                {
                    BatchId = batchId,
                    LocationId = locationId,
                    LockId = lockId,
                    TokenType = BatchTokenType.Cache
                };
            }
            else
            {
                // we need to find the file location
                IDispatchLayerContainerService_ConsumerService consumerService = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                BatchToken batchToken = await consumerService.CreateBatchFromStreamAsync(batchId, streamId, newFileHash, fileDestinationConnectionStringName, requestSettings);

                return batchToken;
            }
        }

        /// <summary>
        /// For non-hosts only: caches the caller's own stream rather than a registered stream id,
        /// acquires a lock and returns a token of type Authority. The stream is rewound but not
        /// disposed here, so the caller keeps ownership of it.
        /// </summary>
        public async Task<BatchToken> CreateLocalBatchFromStream(Guid batchId, Stream stream, string newFileHash)
        {
            if (_settings.IsBatchServiceHost)
            {
                // The host rejects this call outright; there is no forwarding branch.
                throw new Exception("Operation not supported remotely.");
            }

            IBatchContainerFileService fileService = _session.GetService<IBatchContainerFileService>();
            IBatchLockService lockService = _session.GetService<IBatchLockService>();

            // get cache container stream            
            stream.Position = 0;
            // As in CreateBatchFromStream, a failed cache write throws before the lock is
            // acquired.
            bool success = await fileService.AddContainerToCache(batchId, stream, newFileHash);
            if (!success)
            {
                throw new Exception(string.Format("Failed to add container with batchId '{0}' to cache.", batchId));
            }

            // do not need to have an actual transfer of container to authority since its a local container and we do not do work on it; it must be requested by a remote host

            // aquire lock ownership
            Guid lockId = lockService.AquireLockToken(batchId, string.Empty);

            Guid locationId = fileService.GetCacheLocationId();

            IBatchService batchService = _session.GetService<IBatchService>();

            IMAHContainer container = fileService.GetContainerByLocationId(locationId, batchId, true);
            await (container.NodeSystem as NodeSystem).UpdateNodeStateTable();

            // No migration runs. The token type is Authority while LocationId is the local cache
            // location id.
            return new BatchToken()
            {
                BatchId = batchId,
                LocationId = locationId,
                LockId = lockId,
                TokenType = BatchTokenType.Authority
            };
        }

        /// <summary>
        /// On the host, checks the lock, caches the registered stream under batchId and returns a
        /// Cache token that echoes the caller's lockId, which may be null. Unlike
        /// CreateBatchFromStream, it acquires no new lock and runs no migration. A non-host
        /// forwards to the consumer service.
        /// </summary>
        public async Task<BatchToken> UploadBatchFromStream(Guid batchId, Guid? lockId, Guid streamId, string newFileHash, IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                IBatchContainerFileService fileService = _session.GetService<IBatchContainerFileService>();
                IBatchLockService lockService = _session.GetService<IBatchLockService>();
                IStreamManagementService streamManagementService = _session.GetService<IStreamManagementService>();

                // if pass a lock token; validate that lock token otherwise if it is locked then fail the upload
                if (lockId != null)
                {
                    // A supplied lock id must validate for this batch. Without one, the upload is
                    // refused whenever the batch is currently locked, and an unlocked batch
                    // proceeds.
                    if (!lockService.ValidateLockToken(batchId, lockId, string.Empty))
                    {
                        throw new InvalidBatchLockTokenException(string.Format("A lock id of '{0}' was provided, but the batch with id '{1}' failed lock validation using that lock id.", lockId.Value, batchId));
                    }
                }
                else
                {
                    if (lockService.IsLocked(batchId))
                    {
                        throw new InvalidBatchLockTokenException(string.Format("The batch with id '{0}' is currently locked; unlock it or provide the lockId with your request before attempting to upload a batch from stream.", batchId));
                    }
                }

                // get cache container stream
                using (var stream = streamManagementService.TakeStreamOwnership(streamId))
                {
                    // Rewound so caching starts at the first byte; the using block disposes the
                    // stream, since ownership was taken from the stream management service.
                    stream.Position = 0;
                    bool success = await fileService.AddContainerToCache(batchId, stream, newFileHash);
                    if (!success)
                    {
                        throw new Exception(string.Format("Failed to add container with batchId '{0}' to cache.", batchId));
                    }
                }

                // The token points at the cache location even if the batch was previously read
                // from the authority.
                Guid locationId = fileService.GetCacheLocationId();

                // return the batch token for this file's locale
                return new BatchToken()
                {
                    BatchId = batchId,
                    LocationId = locationId,
                    LockId = lockId,
                    TokenType = BatchTokenType.Cache
                };
            }
            else
            {
                // we need to find the file location
                IDispatchLayerContainerService_ConsumerService consumerService = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                BatchToken batchToken = await consumerService.UploadBatchFromStreamAsync(batchId, lockId, streamId, newFileHash, requestSettings);

                return batchToken;
            }
        }

        /// <summary>
        /// Uses the same lock rules and Cache token as UploadBatchFromStream, but the content
        /// arrives as a byte array. It is wrapped in a MemoryStream, which starts at position 0, so
        /// no rewind is done.
        /// </summary>
        public async Task<BatchToken> UploadBatchFromBytes(Guid batchId, Guid? lockId, byte[] bytes, string newFileHash, IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                IBatchContainerFileService fileService = _session.GetService<IBatchContainerFileService>();
                IBatchLockService lockService = _session.GetService<IBatchLockService>();

                // if pass a lock token; validate that lock token otherwise if it is locked then fail the upload
                if (lockId != null)
                {
                    if (!lockService.ValidateLockToken(batchId, lockId, string.Empty))
                    {
                        throw new InvalidBatchLockTokenException(string.Format("A lock id of '{0}' was provided, but the batch with id '{1}' failed lock validation using that lock id.", lockId.Value, batchId));
                    }
                }
                else
                {
                    if (lockService.IsLocked(batchId))
                    {
                        throw new InvalidBatchLockTokenException(string.Format("The batch with id '{0}' is currently locked; unlock it or provide the lockId with your request before attempting to upload a batch from stream.", batchId));
                    }
                }

                // get cache container stream
                using (var stream = new MemoryStream(bytes))
                {
                    // A false result throws; this method leaves the lock state unchanged either
                    // way.
                    bool success = await fileService.AddContainerToCache(batchId, stream, newFileHash);
                    if (!success)
                    {
                        throw new Exception(string.Format("Failed to add container with batchId '{0}' to cache.", batchId));
                    }
                }

                Guid locationId = fileService.GetCacheLocationId();

                // return the batch token for this file's locale
                return new BatchToken()
                {
                    BatchId = batchId,
                    LocationId = fileService.GetCacheLocationId(),
                    LockId = lockId,
                    TokenType = BatchTokenType.Cache
                };
            }
            else
            {
                // we need to find the file location
                IDispatchLayerContainerService_ConsumerService svc = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                BatchToken res = await svc.UploadBatchFromBytesAsync(batchId, lockId, bytes, newFileHash, requestSettings);
                return res;
            }
        }

        /// <summary>
        /// Logs a warning with the batch id and host flag, then removes the local cache copy in
        /// both branches. The host also removes the authority container and returns true. A
        /// non-host returns whatever the consumer service reports for the authority removal.
        /// </summary>
        public async Task<bool> RemoveBatchFromAuthority(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
        {
            ILogger<DispatchLayerSession> logger = _session.GetService<ILoggerFactory>().CreateLogger<DispatchLayerSession>();
            logger.LogWarning($"RemoveBatchFromAutority BatchId={batchId} IsHost={_settings.IsBatchServiceHost}");

            IBatchContainerFileService bfs = _session.GetService<IBatchContainerFileService>();

            if (_settings.IsBatchServiceHost)
            {
                bfs.RemoveContainerFromCache(batchId);
                // The second argument is passed as false, and true is returned once the awaited
                // removal completes without an exception.
                await bfs.RemoveContainerFromAuthorityAsync(batchId, false);
                return true;
            }
            else
            {
                bfs.RemoveContainerFromCache(batchId);
                // we need to find the file location
                IDispatchLayerContainerService_ConsumerService svc = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                bool res = await svc.RemoveBatchFromAuthorityAsync(batchId, requestSettings);
                return res;
            }
        }

        /// <summary>
        /// This and the following query methods share one pattern: the host answers from its own
        /// IBatchContainerFileService, and a non-host forwards the call with requestSettings and
        /// returns the consumer service's answer unchanged.
        /// </summary>
        public async Task<DateTime?> GetAuthorityContainerLastAccessTime(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                IBatchContainerFileService bfs = _session.GetService<IBatchContainerFileService>();
                return bfs.GetAuthorityContainerLastAccessTime(batchId);
            }
            else
            {
                IDispatchLayerContainerService_ConsumerService svc = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                DateTime? res = await svc.GetAuthorityContainerLastAccessTimeAsync(batchId, requestSettings);
                return res;
            }
        }

        /// <summary>
        /// On the host the ids come straight from the file service's list of authority containers.
        /// </summary>
        public async Task<IList<string>> GetAllAuthorityContainerIds(IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                IBatchContainerFileService bfs = _session.GetService<IBatchContainerFileService>();
                return bfs.GetAllAuthorityContainerIds();
            }
            else
            {
                IDispatchLayerContainerService_ConsumerService svc = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                IList<string> res = await svc.GetAllAuthorityContainerIdsAsync(requestSettings);
                return res;
            }
        }

        /// <summary>
        /// Reports the length of the cache copy held by whichever side answers, so a non-host
        /// receives the host's cache length, not its own.
        /// </summary>
        public async Task<long> GetCacheContainerLength(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                IBatchContainerFileService bfs = _session.GetService<IBatchContainerFileService>();
                return bfs.GetCacheContainerLength(batchId);
            }
            else
            {
                IDispatchLayerContainerService_ConsumerService svc = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                long res = await svc.GetCacheContainerLengthAsync(batchId, requestSettings);
                return res;
            }
        }

        /// <summary>
        /// Same routing as GetCacheContainerLength, but for the authority copy.
        /// </summary>
        public async Task<long> GetAuthorityContainerLength(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                IBatchContainerFileService bfs = _session.GetService<IBatchContainerFileService>();
                return bfs.GetAuthorityContainerLength(batchId);
            }
            else
            {
                IDispatchLayerContainerService_ConsumerService svc = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                long res = await svc.GetAuthorityContainerLengthAsync(batchId, requestSettings);
                return res;
            }
        }

        /// <summary>
        /// The host awaits its own file service check; no lock is consulted.
        /// </summary>
        public async Task<bool> IsBatchInAuthority(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                IBatchContainerFileService bfs = _session.GetService<IBatchContainerFileService>();
                return await bfs.IsBatchInAuthority(batchId);
            }
            else
            {
                IDispatchLayerContainerService_ConsumerService svc = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                bool res = await svc.IsBatchInAuthorityAsync(batchId, requestSettings);
                return res;
            }
        }
        #endregion

        #region Private Helpers
        /// <summary>
        /// Called only from the host branch of CreateBatchFromStream, after the container is cached
        /// and locked. It passes the cache location, batch id and destination connection string
        /// name to IBatchService.MigrateAllLocationsHash, with the two flags as given.
        /// </summary>
        private async Task migrateUploadedBatchFiles(string fileDestinationConnectionStringName, Guid batchId, Guid locationId)
        {
            IBatchService batchService = _session.GetService<IBatchService>();

            await batchService.MigrateAllLocationsHash(locationId, batchId, true, fileDestinationConnectionStringName, false);
        }
        #endregion

        /// <summary>
        /// The host replies with its current UTC time as an already completed task. A non-host
        /// returns the consumer service's task without awaiting it, so any failure surfaces when
        /// the caller awaits.
        /// </summary>
        public Task<DateTime> Ping(IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
                return Task.FromResult<DateTime>(DateTime.UtcNow);
            else
            {
                IDispatchLayerContainerService_ConsumerService c = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                return c.PingAsync(requestSettings);
            }
        }
    }
}
