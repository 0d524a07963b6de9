/*
 * Locks, creates, commits and unlocks batches, and reads batch data from the authority store,
 * moving containers between an authority store and a local cache. When the process is configured
 * as the batch service host, most operations run against local services; otherwise they go to a
 * remote consumer service. Content hashes are compared so that a container is not copied again
 * when the destination already holds the same bytes. A named reader/writer lock keyed by the batch
 * id serializes the operations: lock, create, commit and unlock take the write lock, the authority
 * reads take the read lock, and each releases it in a finally block. A host commit also routes the
 * events added since the authority copy as audit events.
 */
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Services;
using Batch.CYRIRIO.Utilities;
using Batch.CYRIRIO.Utilities.Projections;
using DispatchLayer.Contracts;
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Services;
using DispatchLayer.Contracts.Services.Generated;
using DispatchLayer.Utilities;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.SystemsLayer;
using CYRIRIO.SystemsLayer.Domain;
using DRAROLIO.Communication.Contracts.Exchange;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DispatchLayer.Services
{
    /// <summary>
    /// Implements IDispatchLayerLockService. It holds no per-batch state of its own: batch locks,
    /// containers and streams are all reached through services resolved from the session.
    /// </summary>
    public class DispatchLayerLockService : IDispatchLayerLockService
    {
        private DispatchLayerSession _session;
        private ILogger _logger;
        private IDispatchLayerSettings _settings;
        private IDispatchLayerAuditService _auditService;
        private IDispatchLayerEventRouter _eventService;
        /// <summary>
        /// Supplies one lock per batch id string. Callers fetch it with GetLock and then acquire
        /// read or write access on it, so operations on different batches do not block each other.
        /// </summary>
        private INamedReaderWriterLocker _readWriteLock;
        /// <summary>
        /// Group event types whose events are not forwarded to the event router when a commit
        /// writes its audit events; see the filter in writeNewBatchEventsAsync.
        /// </summary>
        private readonly List<string> _eventExcludedGroupEventTypes = new List<string> { "EnableAuditAsync", "AddAuditEntryAsync" };

        /// <summary>
        /// Resolves the logger, settings, audit service and event router from the session once, at
        /// construction. The reader/writer locker is injected separately, so service instances that
        /// share one locker also share the per-batch locks.
        /// </summary>
        public DispatchLayerLockService(DispatchLayerSession session, INamedReaderWriterLocker namedReaderWriterLocker)
        {
            _session = session;
            _logger = session.GetService<ILoggerProvider>().CreateLogger(typeof(DispatchLayerLockService).Name);
            _settings = session.GetService<IDispatchLayerSettings>();
            _auditService = session.GetService<IDispatchLayerAuditService>();
            _eventService = session.GetService<IDispatchLayerEventRouter>();
            _readWriteLock = namedReaderWriterLocker;
        }

        /// <summary>
        /// Holds the batch's write lock for the whole operation, so a lock cannot overlap a create,
        /// commit or unlock of the same batch in this process. The work is handed to the host or
        /// client variant according to IsBatchServiceHost. bringLocal, preventPurge and the user
        /// token are passed through unchanged; requestSettings is used only by the client variant.
        /// </summary>
        public async Task<BatchToken> LockBatch(Guid batchId, bool bringLocal, string userToken = "", bool preventPurge = false, IConsumerServiceInstanceSettings requestSettings = null)
        {
            var rwLock = _readWriteLock.GetLock(batchId.ToString());
            try
            {
                await _readWriteLock.GetWriteLock(rwLock, "LockBatch");

                if (_settings.IsBatchServiceHost)
                {
                    return await _LockBatch_Host_Internal(batchId, bringLocal, userToken, preventPurge);
                }
                else
                {
                    return await _LockBatch_Client_Internal(batchId, bringLocal, userToken, preventPurge, requestSettings);
                }
            }
            finally
            {
                _readWriteLock.ReleaseWriteLock(rwLock);
            }
        }

        /// <summary>
        /// Asks the remote lock service for the lock. When bringLocal is set, it also makes sure
        /// the local cache holds the same container bytes as the remote batch. In that case the
        /// returned token is rewritten to point at the local cache. A MissingBatchException from
        /// any step falls back to a cached copy with a locally acquired lock token.
        /// </summary>
        private async Task<BatchToken> _LockBatch_Client_Internal(Guid batchId, bool bringLocal, string userToken, bool preventPurge, IConsumerServiceInstanceSettings requestSettings)
        {
            var batchLockService = _session.GetService<IBatchLockService>();
            var containerService = _session.GetService<IBatchContainerFileService>();
            var lockService = _session.GetService<IDispatchLayerLockService_ConsumerService>();
            var containerSvc = _session.GetService<IDispatchLayerContainerService_ConsumerService>();

            // Created before the try so the MissingBatchException handler can fill in a fresh
            // token when the remote lock call itself fails.
            BatchToken tok = new BatchToken();
            try
            {
                tok = await lockService.LockBatchAsync(batchId, bringLocal, userToken, preventPurge);
                if (bringLocal)
                {
                    // The remote hash is fetched first because it serves twice: once for
                    // comparison with the cached copy, and again as the hash stored with a freshly
                    // downloaded container.
                    string remoteFileHash = await containerSvc.GetBatchFileHashAsync(tok);
                    bool alreadyInCache = false;
                    if (await containerService.IsBatchInCache(batchId))
                    {
                        string existHash = await containerService.GetCacheContainerHashAsync(batchId);
                        // Equal hashes mean the cached container already matches the remote one.
                        // The download is skipped, but purge prevention and the token rewrite
                        // below still run.
                        if (remoteFileHash == existHash)
                        {
                            _logger.LogDebug("Cache already contains the source bytes");
                            alreadyInCache = true;
                        }
                    }

                    if (!alreadyInCache)
                    {
                        var sts = _session.GetService<IDispatchLayerStreamService_ConsumerService>();
                        var info = await containerSvc.GetBatchStreamAsync(tok, requestSettings);
                        // The remote stream is pulled into a local stream and disposed once
                        // AddContainerToCache returns, whether or not the add succeeded.
                        using (Stream fs = await RemoteStreamUtilities.PullStreamFromRemote(info, sts, requestSettings))
                        {
                            bool success = await containerService.AddContainerToCache(tok.BatchId, fs, remoteFileHash);
                            if (!success)
                            {
                                string errorMsg = "Could not bring batch local";
                                _logger.LogError(errorMsg);
                                throw new Exception(errorMsg);
                            }
                        }
                    }

                    // Purge prevention
                    containerService.SetPurgePreventionForCacheContainer(batchId, preventPurge);

                    // Good to update result
                    tok.TokenType = BatchTokenType.CACHE;
                    // From here on the token names the local cache as a CACHE location. This is
                    // what makes the client branch of CommitBatch upload the cached container
                    // before committing.
                    tok.LocationId = containerService.GetCacheLocationId();
                }
            }
            catch (MissingBatchException)
            {
                // Only a batch already present in the local cache can be recovered: the token is
                // rebuilt around the cached copy and a local lock token. Without a cached copy the
                // original exception is rethrown unchanged.
                if (await containerService.IsBatchInCache(batchId))
                {
                    tok.TokenType = BatchTokenType.CACHE;
                    tok.LocationId = containerService.GetCacheLocationId();
                    tok.BatchId = batchId;
                    tok.LockId = batchLockService.AquireLockToken(batchId, userToken);
                }
                else
                {
                    throw;
                }
            }

            return tok;
        }

        /// <summary>
        /// Acquires the lock token first, then checks where the batch exists. A batch found in both
        /// stores, or only in the authority store, is copied into the cache when bringLocal is
        /// false. The returned token is always of type HOST and carries the acquired lock id.
        /// </summary>
        private async Task<BatchToken> _LockBatch_Host_Internal(Guid batchId, bool bringLocal, string userToken, bool preventPurge)
        {
            var batchLockService = _session.GetService<IBatchLockService>();
            _logger.LogDebug($"LockBatch: {batchId} bringlocal:{bringLocal}");

            Guid lockId = batchLockService.AquireLockToken(batchId, userToken);
            var containerService = _session.GetService<IBatchContainerFileService>();

            if (!(await containerService.IsBatchInAuthority(batchId)) && !(await containerService.IsBatchInCache(batchId)))
            {
                // Thrown only when the batch is in neither store. The client path's catch block
                // looks for this exception type.
                throw new MissingBatchException($"LockBatch: Missing Batch in authority and batch service cache {batchId}");
            }

            // close all streams
            var sms = _session.GetService<IStreamManagementService>();
            // Open streams for the batch are closed only after the existence check has passed, so
            // a missing batch leaves its streams open.
            sms.CloseBatchStream(batchId);

            // If Already In Cache
            if (!(await containerService.IsBatchInAuthority(batchId)) && await containerService.IsBatchInCache(batchId))
            {
                containerService.SetPurgePreventionForCacheContainer(batchId, preventPurge);
                return new BatchToken() { BatchId = batchId, LocationId = containerService.GetCacheLocationId(), LockId = lockId, TokenType = BatchTokenType.HOST };
            }

            if (!bringLocal)
            {
                // First check for a copy of the container in the cache already...
                var hash = containerService.GetAuthorityContainerHashAsync(batchId);
                bool alreadyInCache = false;
                if (await containerService.IsBatchInCache(batchId))
                {
                    string existHash = await containerService.GetCacheContainerHashAsync(batchId);
                    if ((await hash) == existHash)
                    {
                        _logger.LogDebug("Cache already contains the source bytes");
                        alreadyInCache = true;
                    }
                }

                if (!alreadyInCache)
                {
                    // Times the authority-to-cache copy. A copy longer than 10 seconds is only
                    // logged as a warning; the lock still succeeds.
                    Stopwatch sw = Stopwatch.StartNew();
                    using (var stream = containerService.GetAuthorityContainerStream(batchId))
                    {
                        var success = await containerService.AddContainerToCache(batchId, stream, await hash);
                        if (!success)
                        {
                            _logger.LogError("Failed to write to cache");
                            throw new Exception("Failed to write to cache");
                        }
                    }

                    sw.Stop();
                    if (sw.Elapsed.TotalSeconds > 10)
                        _logger.LogWarning($"LockBatch bringing batch {batchId} authority->cache took {sw.Elapsed.TotalSeconds} seconds");
                }
            }

            // Purge prevention
            if (bringLocal)
            {
                containerService.SetPurgePreventionForCacheContainer(batchId, preventPurge);
            }

            return new BatchToken() { BatchId = batchId, LocationId = bringLocal ? containerService.GetAuthorityLocationId() : containerService.GetCacheLocationId(), LockId = lockId, TokenType = BatchTokenType.HOST };
        }

        /// <summary>
        /// Creates the batch in the local cache when locally is true or the process is the host;
        /// otherwise the whole request is forwarded to the remote service. Only the host acquires a
        /// lock token, so a client that creates locally gets a CACHE token whose LockId is null.
        /// Audit is enabled on the new token before it is returned.
        /// </summary>
        public async Task<BatchToken> CreateBatch(Guid batchId, string batchName, bool locally, string userToken = "", bool preventPurge = false, IConsumerServiceInstanceSettings requestSettings = null)
        {
            var rwLock = _readWriteLock.GetLock(batchId.ToString());
            try
            {
                await _readWriteLock.GetWriteLock(rwLock, $"CreateBatch");

                if (locally || _settings.IsBatchServiceHost)
                {
                    var batchContainerService = _session.GetService<IBatchContainerFileService>();
                    Guid? lockId = null;
                    if (_settings.IsBatchServiceHost)
                    {
                        var batchLockService = _session.GetService<IBatchLockService>();
                        lockId = batchLockService.AquireLockToken(batchId, userToken);
                    }
                    _logger.LogDebug($"CreateBatch: {batchId}");
                    Guid cacheLocation = batchContainerService.GetCacheLocationId();
                    var batchService = _session.GetService<IBatchService>();
                    var proj = await batchService.CreateBatchAsync(cacheLocation, batchId, batchName);

                    // The token type follows the process role, not the locally flag: a host always
                    // issues HOST tokens, even though the batch was created at the cache location.
                    var tt = _settings.IsBatchServiceHost ? BatchTokenType.HOST : BatchTokenType.CACHE;
                    var token = new BatchToken()
                    {
                        BatchId = batchId,
                        LockId = lockId,
                        LocationId = cacheLocation,
                        TokenType = tt
                    };

                    // Purge prevention is written only when requested, so the cache container's
                    // default setting is left alone for ordinary creates.
                    if (preventPurge)
                    {
                        batchContainerService.SetPurgePreventionForCacheContainer(batchId, preventPurge);
                    }
                        
                    var auditService = _session.GetService<IDispatchLayerAuditService>();
                    await auditService.EnableAudit(token);
                    return token;
                }
                else
                {
                    var remoteLockService = _session.GetService<IDispatchLayerLockService_ConsumerService>();
                    var res = await remoteLockService.CreateBatchAsync(batchId, batchName, locally, userToken, preventPurge, requestSettings);
                    return res;
                }
            }
            finally
            {
                _readWriteLock.ReleaseWriteLock(rwLock);
            }
        }

        /// <summary>
        /// On the host, publishes the cached container to the authority store and returns a HOST
        /// token pointing at the cache. The lock is validated first, or acquired when the token
        /// carries no LockId. A client first uploads its cached container when the token refers to
        /// local data, then asks the remote service to commit.
        /// </summary>
        public async Task<BatchToken> CommitBatch(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null)
        {
            Stopwatch sw = Stopwatch.StartNew();
            var rwLock = _readWriteLock.GetLock(token.BatchId.ToString());
            try
            {
                // The stopwatch started before the write lock was acquired, so any time spent
                // waiting for the lock counts toward the first slow-step warning.
                await _readWriteLock.GetWriteLock(rwLock, "commitBatch");
                
                var containerService = _session.GetService<IBatchContainerFileService>();

                if (_settings.IsBatchServiceHost)
                {
                    _logger.LogDebug($"CommitBatch: {token.BatchId}");
                    if (!(await containerService.IsBatchInCache(token.BatchId)))
                    {
                        string txt = $"Batch {token.BatchId} is not in the host cache and could not be committed";
                        _logger.LogError(txt);
                        throw new Exception(txt);
                    }

                    // All events of the cached container are read up front. Their count feeds the
                    // overwrite check, and the list is sliced after the copy to find the events
                    // that are new.
                    var newContainerEvents = await containerService.GetContainerFromCache(token.BatchId).NodeSystem.GetEvents();
                    string cacheHash = await containerService.GetCacheContainerHashAsync(token.BatchId);

                    var batchLockService = _session.GetService<IBatchLockService>();
                    var lockId = token.LockId;
                    // A token with no LockId gets a fresh lock acquired with an empty user token.
                    // A token that carries a LockId must validate, or the commit stops before
                    // anything is copied.
                    if (!lockId.HasValue)
                    {
                        lockId = batchLockService.AquireLockToken(token.BatchId, "");
                    }
                    else if (!batchLockService.ValidateLockToken(token.BatchId, token.LockId.Value))
                    {
                        throw new Exception("Could not validiate Lock");
                    }

                    // Stays 0 when the authority store has no copy yet, so every cached event
                    // counts as new. For a batch already in the authority store, the overwrite
                    // check may throw before anything is copied.
                    int numEventsInAuthority = 0;
                    if (await containerService.IsBatchInAuthority(token.BatchId))
                    {
                        numEventsInAuthority = await _validateOverwriteShouldOccur_GetEventCountAsync(token, containerService, cacheHash, newContainerEvents.Count);
                        sw.Stop();
                        if (sw.Elapsed.TotalSeconds > 10)
                            _logger.LogWarning($"CommitBatch: validateOverwriteShouldOccur {token.BatchId} took {sw.Elapsed.TotalSeconds}s");
                        // Restarting here means the following warning measures only the
                        // cache-to-authority copy. Without an authority copy, that warning also
                        // covers the time spent reading events and validating the lock.
                        sw.Restart();
                    }

                    using (var fileStream = containerService.GetCacheContainerStream(token.BatchId))
                    {
                        await containerService.AddContainerToAuthority(token.BatchId, fileStream, cacheHash);
                    }

                    sw.Stop();
                    if (sw.Elapsed.TotalSeconds > 10)
                        _logger.LogWarning($"CommitBatch: {token.BatchId} Cache->Authority took {sw.Elapsed.TotalSeconds}s");

                    // After a successful commit the cached copy no longer needs protection from
                    // purging.
                    containerService.SetPurgePreventionForCacheContainer(token.BatchId, false);
                    
                    // Worked example: 12 cached events and 9 in the authority store gives 3 new
                    // events. When the hashes are identical, the count returned equals the cached
                    // event count, so the list is empty. If the authority store holds more events
                    // than the cache, Skip also yields an empty list.
                    var currentEvents = newContainerEvents.Skip(numEventsInAuthority).ToList();
                    var auditProjection = await _auditService.GetAudit(token);
                    // Called without awaiting because it returns void; all the event writes are
                    // issued before the token is built.
                    writeNewBatchEventsAsync(currentEvents, token.BatchId, auditProjection);

                    return new BatchToken() { LockId = lockId, BatchId = token.BatchId, LocationId = containerService.GetCacheLocationId(), TokenType = BatchTokenType.HOST };
                }
                else
                {
                    BatchToken tokenToCommit = token;
                    // An upload happens only when the token is CACHE typed or its location is
                    // reachable from this process. Otherwise the token is forwarded as-is and the
                    // remote side commits what it already holds.
                    if (token.TokenType == BatchTokenType.CACHE || containerService.IsLocationAvailable(token.LocationId))
                    {
                        var contSvc = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
                        
                        var binsvc = _session.GetService<IDispatchLayerStreamService>();

                        var hash = await containerService.GetCacheContainerHashAsync(token.BatchId);
                        Batch.CYRIRIO.Services.StreamToken info;
                        using (Stream stream = containerService.GetCacheContainerStream(token.BatchId))
                        {
                            info = await RemoteStreamUtilities.PushFileToRemoteStream(stream, binsvc, requestSettings, token.BatchId);
                        }
                        // The upload returns the token that is then committed remotely, replacing
                        // the caller's token for the final CommitBatchAsync call.
                        tokenToCommit = await contSvc.UploadBatchFromStreamAsync(token.BatchId, token.LockId, info.StreamId, hash);

                        containerService.SetPurgePreventionForCacheContainer(token.BatchId, false);
                    }

                    var svc = _session.GetService<IDispatchLayerLockService_ConsumerService>();
                    var res = await svc.CommitBatchAsync(tokenToCommit, requestSettings);
                    return res;
                }
            }
            finally
            {
                _readWriteLock.ReleaseWriteLock(rwLock);
            }
        }

        /// <summary>
        /// Returns how many authority events the cached container already contains, or throws when
        /// the two histories diverge. Equal container hashes short-circuit the check and return the
        /// cached event count. Otherwise the event groups are compared pairwise up to the shorter
        /// list, and the authority event total is returned.
        /// </summary>
        private async Task<int> _validateOverwriteShouldOccur_GetEventCountAsync(BatchToken token, IBatchContainerFileService containerService, string cacheHash, int countNewEvents)
        {
            Task<string> authorityHash = containerService.GetAuthorityContainerHashAsync(token.BatchId);

            // equal hashes imply identical batches
            if (cacheHash == await authorityHash)
            {
                _logger.LogWarning($"Commiting IDENTICAL batch.");
                return countNewEvents;
            }

            var cachedBatch = containerService.GetContainerFromCache(token.BatchId);
            var authorityBatch = containerService.GetContainerFromAuthority(token.BatchId);

            var cachedState = await cachedBatch.NodeSystem.GetCurrentStateAsync(false);
            var authorityState = await authorityBatch.NodeSystem.GetCurrentStateAsync(false);
            // The node-state hash comparison only produces a log entry; it does not change the
            // result or stop the commit.
            if (((HashOccrance)cachedState).Hash == ((HashOccrance)authorityState).Hash)
                _logger.LogWarning($"Nodes are in the same state");

            var cachedGroups = await cachedBatch.NodeSystem.GetEventGroups();
            var authorityGroups = await authorityBatch.NodeSystem.GetEventGroups();
            // Worked example: 5 cached groups and 3 authority groups compares indexes 0 to 2.
            // Extra groups on either side are not checked, so either history may extend the other.
            var len = Math.Min(cachedGroups.Count, authorityGroups.Count);
            for (var i = 0; i < len; i++)
            {
                var cachedEvent = cachedGroups[i];
                var authorityEvent = authorityGroups[i];

                if (!cachedEvent.SameEvents(authorityEvent))
                {
                    // something weird going on, can't commit
                    var msg = "While Attempting to commit batch, Commiting batch not a superset/subset of AuthorityBatch";
                    _logger.LogError(msg);
                    throw new Exception(msg);
                }
            }

            int numEventsInAuthority = (await authorityBatch.NodeSystem.GetEvents()).Count;
            return numEventsInAuthority;
        }

        /// <summary>
        /// Releases the batch lock and points the token back at the authority location with no
        /// LockId. On the host this is done through the batch lock service; a client forwards the
        /// request to the remote service. Purge prevention of the cached container is set to the
        /// given value in both cases, though a client sets it only for CACHE tokens.
        /// </summary>
        public async Task<BatchToken> UnlockBatch(BatchToken token, bool force = false, bool preventPurge = false, IConsumerServiceInstanceSettings requestSettings = null)
        {
            var rwLock = _readWriteLock.GetLock(token.BatchId.ToString());
            try
            {
                // Force will entirely bypass the lock mechanism here out of desperation when you can't unlock a batch any other way...
                // This will/should probably cause failures in checked out batches somewhere else
                if (force)
                {
                    _readWriteLock.ReleaseWriteLock(rwLock);
                }

                await _readWriteLock.GetWriteLock(rwLock, $"unlockBatch");

                var containerService = _session.GetService<IBatchContainerFileService>();
                if (_settings.IsBatchServiceHost)
                {
                    var batchLockService = _session.GetService<IBatchLockService>();
                    // With force set, validation is skipped entirely. A failed validation throws
                    // only when lockState.Item1 is true and Item2 is false; any other failed
                    // outcome falls through to removal.
                    if (!force && !batchLockService.ValidateLockToken(token.BatchId, token.LockId, out Tuple<bool, bool> lockState, ""))
                    {
                        if (lockState.Item1 && !lockState.Item2)
                            throw new Exception("Lock is not valid for this item");
                    }

                    // A failed removal is only logged at debug level. The token is still cleared
                    // and returned, so UnlockBatch on the host does not report it to the caller.
                    var removedLock = batchLockService.RemoveLockToken(token.BatchId, token.LockId, "", force);
                    if (!removedLock)
                    {
                        _logger.LogDebug($"Could not remove Lock Token for batch {token.BatchId}");
                    }

                    containerService.SetPurgePreventionForCacheContainer(token.BatchId, preventPurge);

                    token.LockId = null;
                    token.LocationId = containerService.GetAuthorityLocationId();
                    token.TokenType = BatchTokenType.HOST;

                    return token;
                }
                else
                {
                    if (token.TokenType == BatchTokenType.CACHE)
                        containerService.SetPurgePreventionForCacheContainer(token.BatchId, preventPurge);

                    var remoteLockService = _session.GetService<IDispatchLayerLockService_ConsumerService>();
                    var res = await remoteLockService.UnlockBatchAsync(token, force, preventPurge, requestSettings);
                    return res;
                }
            }
            finally
            {
                _readWriteLock.ReleaseWriteLock(rwLock);
            }
        }

        /// <summary>
        /// Takes no reader/writer lock. On the host the token must carry a LockId, because
        /// LockId.Value throws InvalidOperationException when it is null.
        /// </summary>
        public Task<bool> ValidateLockToken(BatchToken token, string userToken = "", IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                var batchLockService = _session.GetService<IBatchLockService>();
                return Task.FromResult(batchLockService.ValidateLockToken(token.BatchId, token.LockId.Value, userToken));
            }
            else
            {
                var svc = _session.GetService<IDispatchLayerLockService_ConsumerService>();
                return svc.ValidateLockTokenAsync(token, userToken, requestSettings);
            }
        }

        /// <summary>
        /// On the host, only the authority store is checked; a batch that exists only in the cache
        /// reports false.
        /// </summary>
        public Task<bool> ValidateBatchExists(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                var containerService = _session.GetService<IBatchContainerFileService>();
                return containerService.IsBatchInAuthority(batchId);
            }
            else
            {
                var svc = _session.GetService<IDispatchLayerLockService_ConsumerService>();
                return svc.ValidateBatchExistsAsync(batchId, requestSettings);
            }
        }

        /// <summary>
        /// Builds the projection from the authority container's current node state under the
        /// batch's read lock, so it cannot overlap a lock, commit or unlock of that batch in this
        /// process. Cached, uncommitted changes are never reflected.
        /// </summary>
        public async Task<BatchProjection> ReadAuthorityBatchProjection(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
        {
            var rwLock = _readWriteLock.GetLock(batchId.ToString());
            try
            {
                await _readWriteLock.GetReadLock(rwLock, $"ReadAuthorityBatchProjection");

                if (_settings.IsBatchServiceHost)
                {
                    var containerService = _session.GetService<IBatchContainerFileService>();
                    if (!(await containerService.IsBatchInAuthority(batchId)))
                    {
                        throw new Exception($"Missing Batch in authority {batchId}");
                    }

                    var currentState = await containerService.GetContainerFromAuthority(batchId).NodeSystem.GetCurrentStateAsync(false);
                    return currentState.ToBatchProjection(batchId);
                }
                else
                {
                    var svc = _session.GetService<IDispatchLayerLockService_ConsumerService>();
                    return await svc.ReadAuthorityBatchProjectionAsync(batchId, requestSettings);
                }
            }
            finally
            {
                _readWriteLock.ReleaseReadLock(rwLock);
            }
        }

        /// <summary>
        /// Locates the page's first file of the requested type in the authority container. The
        /// file's binary is registered with the stream management service, and a stream token is
        /// returned in its place. The read lock is released when the method returns, before the
        /// caller reads the stream.
        /// </summary>
        public async Task<StreamToken> ReadAuthorityPageFileByType(Guid batchId, Guid documentId, Guid pageId, PageFileType pageFileType, IConsumerServiceInstanceSettings requestSettings = null)
        {
            var rwLock = _readWriteLock.GetLock(batchId.ToString());
            try
            {
                await _readWriteLock.GetReadLock(rwLock, $"ReadAuthorityPageFileByType");
                if (_settings.IsBatchServiceHost)
                {
                    var containerService = _session.GetService<IBatchContainerFileService>();
                    var sts = _session.GetService<IStreamManagementService>();

                    if (!(await containerService.IsBatchInAuthority(batchId)))
                    {
                        throw new Exception($"Missing Batch in authority {batchId}");
                    }

                    var system = containerService.GetContainerFromAuthority(batchId);
                    var state = await system.NodeSystem.GetCurrentStateAsync(false);

                    // hunt down the file
                    var pageNode = state.GetPageNode(batchId, documentId, pageId).ToPageProjection(state);
                    // First throws when the page has no file of the requested type.
                    var pageFileId = pageNode.PageFiles.First(x => x.Type == pageFileType);
                    var proj = state.GetPageFileNode(batchId, documentId, pageId, pageFileId.Id).ToPageFileProjection(state);

                    var binaryInfos = await system.BinarySystem.GetBinaryInfoAsync(proj.LocationHash, proj.Id);
                    // Single requires exactly one binary info entry; zero or several entries
                    // throw.
                    BinaryInfo binaryInfo = binaryInfos.Single();
                    var wrapper = await system.BinarySystem.GetStreamWrapper(binaryInfo);

                    var streamToken = sts.AddStream(await wrapper.GetStreamAsync(), batchId);
                    // Add throws if the key already exists in the token's metadata, while the
                    // indexer on the next line sets or overwrites FileNameHint.
                    streamToken.Metadata.Add("host", "true");
                    streamToken.Metadata["FileNameHint"] = binaryInfo.FileNameHint;

                    return streamToken;
                }
                else
                {
                    var svc = _session.GetService<IDispatchLayerLockService_ConsumerService>();
                    return await svc.ReadAuthorityPageFileByTypeAsync(batchId, documentId, pageId, pageFileType, requestSettings);
                }
            }
            finally
            {
                _readWriteLock.ReleaseReadLock(rwLock);
            }
        }

        /// <summary>
        /// Same flow as ReadAuthorityPageFileByType, except the page file is addressed by id. The
        /// binary lookup uses the pageFileId argument directly rather than the projection's Id.
        /// </summary>
        public async Task<StreamToken> ReadAuthorityPageFile(Guid batchId, Guid documentId, Guid pageId, Guid pageFileId, IConsumerServiceInstanceSettings requestSettings = null)
        {
            var rwLock = _readWriteLock.GetLock(batchId.ToString());
            try
            {
                await _readWriteLock.GetReadLock(rwLock, $"ReadAuthorityPageFile");

                if (_settings.IsBatchServiceHost)
                {
                    var containerService = _session.GetService<IBatchContainerFileService>();
                    var sts = _session.GetService<IStreamManagementService>();

                    if (!(await containerService.IsBatchInAuthority(batchId)))
                    {
                        throw new Exception($"Missing Batch in authority {batchId}");
                    }

                    var system = containerService.GetContainerFromAuthority(batchId);
                    var state = await system.NodeSystem.GetCurrentStateAsync(false);

                    // hunt down the file
                    Node fileNode = state.GetPageFileNode(batchId, documentId, pageId, pageFileId);
                    var proj = fileNode.ToPageFileProjection(state);
                    var binaryInfos = await system.BinarySystem.GetBinaryInfoAsync(proj.LocationHash, pageFileId);
                    BinaryInfo binaryInfo = binaryInfos.Single();
                    var wrapper = await system.BinarySystem.GetStreamWrapper(binaryInfo);

                    var streamToken = sts.AddStream(await wrapper.GetStreamAsync(), batchId);
                    streamToken.Metadata.Add("host", "true");
                    streamToken.Metadata["FileNameHint"] = binaryInfo.FileNameHint;

                    return streamToken;
                }
                else
                {
                    var svc = _session.GetService<IDispatchLayerLockService_ConsumerService>();
                    return await svc.ReadAuthorityPageFileAsync(batchId, documentId, pageId, pageFileId, requestSettings);
                }
            }
            finally
            {
                _readWriteLock.ReleaseReadLock(rwLock);
            }
        }

        /// <summary>
        /// Same stream-token flow as the page file reads, for a file attached at document level
        /// rather than page level. It also looks up the binary by the documentFileId argument and
        /// requires exactly one matching entry.
        /// </summary>
        public async Task<StreamToken> ReadAuthorityDocumentFile(Guid batchId, Guid documentId, Guid documentFileId, IConsumerServiceInstanceSettings requestSettings = null)
        {
            var rwLock = _readWriteLock.GetLock(batchId.ToString());
            try
            {
                await _readWriteLock.GetReadLock(rwLock, $"ReadAuthorityDocumentFile");

                if (_settings.IsBatchServiceHost)
                {
                    var containerService = _session.GetService<IBatchContainerFileService>();
                    var sts = _session.GetService<IStreamManagementService>();

                    if (!(await containerService.IsBatchInAuthority(batchId)))
                    {
                        throw new Exception($"Missing Batch in authority {batchId}");
                    }

                    var system = containerService.GetContainerFromAuthority(batchId);
                    var state = await system.NodeSystem.GetCurrentStateAsync(false);

                    // hunt down the file
                    Node fileNode = state.GetDocumentFileNode(batchId, documentId, documentFileId);
                    var proj = fileNode.ToDocumentFileProjection(state);
                    var binaryInfos = await system.BinarySystem.GetBinaryInfoAsync(proj.LocationHash, documentFileId);
                    BinaryInfo binaryInfo = binaryInfos.Single();
                    var wrapper = await system.BinarySystem.GetStreamWrapper(binaryInfo);

                    var streamToken = sts.AddStream(await wrapper.GetStreamAsync(), batchId);
                    streamToken.Metadata.Add("host", "true");
                    streamToken.Metadata["FileNameHint"] = binaryInfo.FileNameHint;

                    return streamToken;
                }
                else
                {
                    var svc = _session.GetService<IDispatchLayerLockService_ConsumerService>();
                    return await svc.ReadAuthorityDocumentFileAsync(batchId, documentId, documentFileId, requestSettings);
                }
            }
            finally
            {
                _readWriteLock.ReleaseReadLock(rwLock);
            }
        }

        /// <summary>
        /// Sends one event-router message for each new UpsertPropertiesNodeEvent whose group event
        /// type is not excluded. Every message carries the batch id, the event parameters and the
        /// workflow details. The workflow details come from the metadata of the latest audit entry,
        /// and each key falls back to its default when absent.
        /// </summary>
        private void writeNewBatchEventsAsync(List<StoredNodeEvent> events, Guid batchId, Audit.CYRIRIO.Domain.Projections.AuditProjection auditProjection)
        {
            // default values when not set
            string workflowId = "00000000-0000-0000-0000-000000000000";
            string workflowName = "N/A";
            string workflowVersion = "0";
            string workflowStepName = "N/A";

            // grab the workflowId from the audit projection
            if (auditProjection.AuditEntries.Count > 0)
            {
                // Only the last audit entry is consulted. Each of the four keys overrides its
                // default independently when that entry's metadata contains it.
                ReadOnlyDictionary<string, string> auditEntryMetadata = auditProjection.AuditEntries.Last().Metadata;
                if (auditEntryMetadata.ContainsKey("workflowId"))
                {
                    workflowId = auditEntryMetadata["workflowId"];
                }
                if (auditEntryMetadata.ContainsKey("workflowName"))
                {
                    workflowName = auditEntryMetadata["workflowName"];
                }
                if (auditEntryMetadata.ContainsKey("workflowVersion"))
                {
                    workflowVersion = auditEntryMetadata["workflowVersion"];
                }
                if (auditEntryMetadata.ContainsKey("workflowStepName"))
                {
                    workflowStepName = auditEntryMetadata["workflowStepName"];
                }
            }

            // Extract only upsert properties events for audit level events
            List<StoredNodeEvent> auditEvents = events.Where(e => e.EventType.Equals("UpsertPropertiesNodeEvent") && !_eventExcludedGroupEventTypes.Contains(e.GroupEventType)).ToList();

            for (int i = 0; i < auditEvents.Count; i++)
            {
                var auditMeta = new Dictionary<string, string>
                {
                    { "batchId", batchId.ToString() },
                    { "workflowId", workflowId },
                    { "workflowName", workflowName },
                    { "workflowVersion", workflowVersion },
                    { "workflowStepName", workflowStepName },
                    { "eventParameters", auditEvents[i].EventParameters}
                };

                // The third tag is the group event type with every "Async" substring removed, for
                // example "SetStatusAsync" becomes "SetStatus".
                _eventService.WriteEvent(auditMeta, new string[] { "batch", "workitem", auditEvents[i].GroupEventType.Replace("Async", "") });
            }
        }

        public Task<BatchToken> CreateBatchFromExisting(Guid batchId, string batchName, bool locally, IEnumerable<StoredNodeEvent> events, IEnumerable<BinaryInfo> binaryInfos, string userToken = "", bool preventPurge = false,
            IConsumerServiceInstanceSettings requestSettings = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes no reader/writer lock. The host reads the current locker from the local batch lock
        /// service and returns a HOST token; a client asks the remote service.
        /// </summary>
        public Task<BatchTokenWithLocker> GetLocker(Guid batchId)
        {
            if (_settings.IsBatchServiceHost)
            {
                var batchLockService = _session.GetService<IBatchLockService>();
                return Task.FromResult(new BatchTokenWithLocker() { BatchId = batchId, LockUser = batchLockService.GetLocker(batchId), TokenType = BatchTokenType.HOST });
            }

            var svc = _session.GetService<IDispatchLayerLockService_ConsumerService>();
            return svc.GetLockerAsync(batchId);
        }
    }
}
