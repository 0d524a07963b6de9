/*
 * Routes batch operations either to the batch service in the current session or to a remote
 * consumer service, depending on whether the token's location is available on this node. Most
 * public methods build a pair of lambdas, one for each side, and hand them to one of two
 * _runLocalOrRemote overloads. On the batch service host, those overloads check write
 * preconditions and copy a missing container from authority into the cache. Local work is
 * serialized per batch id through the injected named reader/writer locker: writes take the write
 * lock, reads take the read lock, and multi-batch calls take their locks in BatchId order.
 * RemoveBatch, AbortBatch and ForceDeleteBatch take the write lock themselves and then drop the
 * named lock entry. Streams cross between callers as tokens registered with the stream management
 * service, not as raw streams.
 */
using Batch.CYRIRIO.Domain;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Services;
using DispatchLayer.Contracts;
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Services;
using DispatchLayer.Contracts.Services.Generated;
using DispatchLayer.Contracts.Utilities;
using DispatchLayer.DRAROLIO;
using DispatchLayer.Utilities;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.SystemsLayer;
using DRAROLIO.Communication.Contracts;
using DRAROLIO.Communication.Contracts.Exchange;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Batch.CYRIRIO;
using Audit.CYRIRIO.Domain.Services;
using Autofac;
using Audit.CYRIRIO.Services;


namespace DispatchLayer.Services
{
   // *************************************************************************************************
   // ** This service is a passthrough service to the CYRIRIO Batch.CYRIRIO
   // ** It will provide access to the Batch Service to the Local DispatchLayer Caller from
   // ** the Client Side or from the Dispatch Layer. Because these are the same, there is no need
   // ** to use a WCF setup there.  We are merely passing through the parameters and returned objects.
   // ** the CYRIRIO service objects MUST BE SERIALIZABLE for the DispatchLayer to use them.
   // *************************************************************************************************
   public class DispatchLayerBatchService : IDispatchLayerBatchService
   {

      /// <summary>
      /// Session that resolves every collaborator. The batch service, lock services and remote
      /// consumer proxies are fetched from it on each call, while settings, the container file
      /// service and the logger are fetched once in the constructor.
      /// </summary>
      DispatchLayerSession _session;
      IDispatchLayerSettings _settings;
      /// <summary>
      /// Container file service used for location checks, cache lookups and authority-to-cache
      /// copies. ForceDeleteBatch also uses it to remove cached containers.
      /// </summary>
      IBatchContainerFileService _batchContainerFileService;
	  Microsoft.Extensions.Logging.ILogger _logger;
      /// <summary>
      /// Named reader/writer locker keyed by the batch id's string form. Every local dispatch and
      /// every remove, abort or force-delete goes through it, so a write on one batch id excludes
      /// other reads and writes on that same id.
      /// </summary>
      CYRIRIO.SystemsLayer.INamedReaderWriterLocker _readWriteLock;
      /// <summary>
      /// Resolves settings, the container file service and a logger up front; the logger's category
      /// is this class's name. The locker comes from the caller rather than from the session.
      /// </summary>
      public DispatchLayerBatchService(DispatchLayerSession session, CYRIRIO.SystemsLayer.INamedReaderWriterLocker readWriteLock)
      {
         _session = session;
         _settings = session.GetService<IDispatchLayerSettings>();
		 _batchContainerFileService = session.GetService<IBatchContainerFileService>();
		 _logger = session.GetService<ILoggerProvider>().CreateLogger(typeof(DispatchLayerBatchService).Name);
         _readWriteLock = readWriteLock;
      }

      /// <summary>
      /// Reports whether the token's location is available on this node. On the batch service host
      /// a missing location is an error, so on the host this either returns true or throws.
      /// Elsewhere, false means the batch must be reached remotely.
      /// </summary>
      public bool BatchLocationExistsLocally(BatchToken token)
      {
         var res = _batchContainerFileService.IsLocationAvailable(token.LocationId);
         if(!res)
         {
            // Only the host treats an unavailable location as fatal. On other nodes false is
            // returned unchanged so the dispatchers can choose the remote path.
            if(_settings.IsBatchServiceHost)
               throw new Exception($"Location Not Found for token {token.LocationId}");
         }
         return res;
      }


      /// <summary>
      /// Looks up the batch container in the cache by batch id. The dispatchers use it to decide
      /// whether an authority-to-cache copy is needed before running locally.
      /// </summary>
      async Task<bool> batchFileExists(BatchToken token) => await _batchContainerFileService.IsBatchInCache(token.BatchId);

      /// <summary>
      /// Single-batch dispatcher used by most public methods. It checks write preconditions on the
      /// host, runs localServiceHandler under a per-batch lock when the location is local, and
      /// otherwise passes the remote consumer service to remoteServiceHandler. The compiler fills
      /// caller with the calling member's name; it is passed to the locker and appears in
      /// slow-operation logs.
      /// </summary>
      async Task<TResult> _runLocalOrRemote<TResult>(
         bool writeOp,
         BatchToken token,
         Func<IBatchService, Task<TResult>> localServiceHandler,
         Func<IDispatchLayerBatchService_ConsumerService, Task<TResult>> remoteServiceHandler,
         [CallerMemberName]string caller = null)
		  {
			  // Write checks run only on the host; on other nodes these checks are skipped here.
			  // The order matters: the LockId presence check comes before ValidateLockToken reads
			  // LockId.Value.
			  if (writeOp && _settings.IsBatchServiceHost)
			  {
				  // A token without a LockId cannot modify state. The message points the caller to
				  // LockBatch, because a token obtained by reading carries no lock id.
				  if(!token.LockId.HasValue)
				  {
					throw new Exception("The provided batch token's LockId is null. To modify batch state LockBatch must be used. (Did you use ReadBatch?)");
				  }

				  IBatchLockService batchLockService = _session.GetService<IBatchLockService>();
				  // The lock service must accept this lock id for this batch id; otherwise the
				  // write is refused before any cache or lock work begins.
				  bool isLockValid = batchLockService.ValidateLockToken(token.BatchId, token.LockId.Value, "");
				  if (!isLockValid)
				  {
					  throw new Exception("Lock is not valid for this item");
				  }

				  // Even with a valid lock, a write whose token LocationId equals the authority
				  // location is rejected here.
				  Guid authorityLocationId = _batchContainerFileService.GetAuthorityLocationId();
				  if (token.LocationId == authorityLocationId) throw new Exception("A batch located in authority storage cannot be modified directly.");
			  }

			  // On the host this call throws if the location is missing. As a result, the remote
			  // branch at the bottom is reached only on non-host nodes.
			  if (BatchLocationExistsLocally(token))
         {
			// Only the host fills the cache from authority; non-host local locations go straight
			// to execution.
			if (_settings.IsBatchServiceHost)
			{
				var batchCacheLocationId = _batchContainerFileService.GetCacheLocationId();
				// The copy is needed only when the token points at the cache location and the
				// container is not already cached. Tokens for any other local location skip the
				// copy.
				bool amBatchCache = token.LocationId == batchCacheLocationId;

				if (amBatchCache && !await batchFileExists(token))
				{
					// The hash lookup starts before the authority stream is opened, so both
					// proceed together. The hash is awaited only when it is passed to
					// AddContainerToCache.
					var hashNameTask = _batchContainerFileService.GetAuthorityContainerHashAsync(token.BatchId);
					var sw = System.Diagnostics.Stopwatch.StartNew();
					// The authority stream is disposed as soon as the cache write finishes. This
					// whole copy happens before the per-batch lock below is acquired.
					using (Stream s = _batchContainerFileService.GetAuthorityContainerStream(token.BatchId))
					{
						// A false result from the cache write aborts the operation with an
						// exception before the handler ever runs.
						if (!await _batchContainerFileService.AddContainerToCache(token.BatchId, s, await hashNameTask))
						{
							throw new Exception("Failed to write to cache");
						}
					}
					sw.Stop();
					// Copies taking over 10 seconds are logged at debug level. For example, a 12.4
					// second copy is logged and a 9.9 second one is not.
					if (sw.Elapsed.TotalSeconds > 10)
					_logger.LogDebug($"DispatchLayerBatchService: {token.BatchId} authority->cache took {sw.Elapsed.TotalSeconds} seconds");
				}
			}

			// The local batch service is resolved from the session on each call and handed to the
			// handler.
			var svc = _session.GetService<IBatchService>();

			if (writeOp) {
				// The lock is looked up by the batch id string, so every method operating on the
				// same batch id contends for the same named lock.
				var rwLock = _readWriteLock.GetLock(token.BatchId.ToString());
				try {
					// The write lock is awaited before the handler starts; caller names the
					// requester to the locker.
					await _readWriteLock.GetWriteLock(rwLock, caller);

					var sw = System.Diagnostics.Stopwatch.StartNew();
					var result = await localServiceHandler(svc);
					// Handler runs longer than 60 seconds are logged at debug level, tagged
					// WriteOp with the calling member and batch id.
					if (sw.Elapsed.TotalSeconds > 60)
						_logger.LogDebug($"(WriteOp)DispatchLayerBatchService.{caller}: {token.BatchId} took {sw.Elapsed.TotalSeconds} seconds");

					return result;
				}
				finally {
					// The release sits in finally, so a handler that throws still frees the batch
					// for other callers.
					_readWriteLock.ReleaseWriteLock(rwLock);
				}
			}
			else {
				// Reads take the read side of the same named lock. They can overlap with other
				// reads of the batch but not with a write on it.
				var rwLock = _readWriteLock.GetLock(token.BatchId.ToString());
				try {
					await _readWriteLock.GetReadLock(rwLock, caller);
					
					var sw = System.Diagnostics.Stopwatch.StartNew();
					var res = await localServiceHandler(svc);
					if(sw.Elapsed.TotalSeconds > 60)
						_logger.LogDebug($"(ReadOp)DispatchLayerBatchService.{caller}: { token.BatchId} took {sw.Elapsed.TotalSeconds} seconds");
					
					return res;
				}
				finally {
					_readWriteLock.ReleaseReadLock(rwLock);
				}
			}
		 }
		 else // Remote execution Portion
		 {
            // Remote path: the token and the original arguments go to the remote consumer service
            // through remoteServiceHandler, and no local lock is taken.
            var remoteBatchService = _session.GetService<IDispatchLayerBatchService_ConsumerService>();
            var remoteResult = await remoteServiceHandler(remoteBatchService);
            return remoteResult;
          }
      }

      /// <summary>
      /// Multi-batch dispatcher, used here by CopyDocumentFromBatchToBatch. The tokens must name
      /// distinct batch ids and must be all local or all remote. When local, one lock is taken per
      /// batch before the single handler runs once for all of them.
      /// </summary>
      async Task<TResult> _runLocalOrRemote<TResult>(
         bool writeOp,
         BatchToken[] tokens,
         Func<IBatchService, Task<TResult>> localServiceHandler,
         Func<IDispatchLayerBatchService_ConsumerService, Task<TResult>> remoteServiceHandler,
         [CallerMemberName]string caller = null)
      {
         // Duplicate batch ids are rejected before anything else; with duplicates, the lock loops
         // below would request the same named lock twice. Example: tokens for batches A and A form
         // one group of count 2, so the call throws and lists both ids.
         if (tokens.GroupBy(x => x.BatchId).Any(x => x.Count() > 1)) throw new Exception("Error, using multiple same batch id " +  string.Join(", ",tokens.Select(x => x.BatchId)));

			// Each token is validated in turn. The first failure throws before any cache copy or
			// lock acquisition has started.
			foreach (var token in tokens) {

				// These are the same write checks as the single-batch overload, applied to each
				// token: LockId present, lock valid, and not the authority location.
				if (writeOp && _settings.IsBatchServiceHost) {
					IBatchLockService batchLockService = _session.GetService<IBatchLockService>();
					if (!token.LockId.HasValue) {
						// The failing token is serialized to JSON into the message so it can be
						// identified.
						throw new Exception("Error, no lock id in token. " + Newtonsoft.Json.JsonConvert.SerializeObject(token));
					}

					bool isLockValid = batchLockService.ValidateLockToken(token.BatchId, token.LockId.Value, "");
					if (!isLockValid) {
						throw new Exception("Lock is not valid for this item");
					}

					Guid authorityLocationId = _batchContainerFileService.GetAuthorityLocationId();
					if (token.LocationId == authorityLocationId) throw new Exception("Cannot Modify Authority batch directly");
				}
			}


			// On the host each location check either returns true or throws, so the remote branch
			// is reachable only on non-host nodes.
			if (tokens.All(token=> BatchLocationExistsLocally(token))) {
				// We have to copy the files from Authority to the cache here
				if (_settings.IsBatchServiceHost) {
					// Cache filling runs for each token in turn, and all of it finishes before any
					// per-batch lock is taken.
					foreach (var token in tokens) {
						var batchCacheLocationId = _batchContainerFileService.GetCacheLocationId();
						bool amBatchCache = token.LocationId == batchCacheLocationId;

						if (amBatchCache && !await batchFileExists(token)) {
							var hashNameTask = _batchContainerFileService.GetAuthorityContainerHashAsync(token.BatchId);
							var sw = System.Diagnostics.Stopwatch.StartNew();
							using (Stream s = _batchContainerFileService.GetAuthorityContainerStream(token.BatchId)) {
								if (!await _batchContainerFileService.AddContainerToCache(token.BatchId, s, await hashNameTask)) {
									throw new Exception("Failed to write to cache");
								}
							}
							sw.Stop();
							if (sw.Elapsed.TotalSeconds > 10)
								_logger.LogDebug($"DispatchLayerBatchService: {token.BatchId} authority->cache took {sw.Elapsed.TotalSeconds} seconds");
						}
					}
				}


				var svc = _session.GetService<IBatchService>();

				// Locks are ordered by BatchId, so two multi-batch calls on the same batches
				// request their locks in the same order. The query is deferred, which means each
				// loop below evaluates GetLock again for every token.
				IEnumerable<CYRIRIO.SystemsLayer.Lock> rwLocks = tokens.OrderBy(token => token.BatchId).Select(token=> _readWriteLock.GetLock(token.BatchId.ToString()));

				if (writeOp) {
					try {
						// Write locks are taken one at a time in BatchId order. The name given to
						// the locker is the caller's name prefixed with multibatch.
						foreach(var rwLock in rwLocks)
							await _readWriteLock.GetWriteLock(rwLock, "multibatch" + caller);

						var sw = System.Diagnostics.Stopwatch.StartNew();
						var res = await localServiceHandler(svc);
						if(sw.Elapsed.TotalSeconds > 60)
							_logger.LogDebug($"(WriteOp)DispatchLayerBatchService.{caller}: {string.Join(", ", tokens.Select(t=>t.BatchId))} took {sw.Elapsed.TotalSeconds} seconds");
						return res;
					}
					finally {
						// Every lock from the ordered query is released in finally, whether the
						// handler returned or threw.
						foreach(var rwLock in rwLocks)
							_readWriteLock.ReleaseWriteLock(rwLock);
					}
				}
				else {
					try {
						// Read locks follow the same BatchId order and naming as the write path.
						foreach (var rwLock in rwLocks)
							await _readWriteLock.GetReadLock(rwLock, "multibatch" + caller);

						var sw = System.Diagnostics.Stopwatch.StartNew();
						var res = await localServiceHandler(svc);
						if(sw.Elapsed.TotalSeconds > 60)
							_logger.LogDebug($"(ReadOp)DispatchLayerBatchService.{caller}: {string.Join(", ", tokens.Select(t=>t.BatchId))} took {sw.Elapsed.TotalSeconds} seconds");
						return res;
					}
					finally {
						foreach (var rwLock in rwLocks)
							_readWriteLock.ReleaseReadLock(rwLock);
					}
				}
			}
			else // if (run remote)
			{ 

				// The All check returned false, but if any single token is still local, the set
				// spans locations and is rejected. Example: first token local and second not gives
				// All false and Any true, so this throws.
				if (tokens.Any(token => BatchLocationExistsLocally(token))) throw new Exception("On operations affecting multiple batches, they must all exist in the same location.");

				// The whole call goes to the remote consumer service only when no token is local.
				var remoteBatchService = _session.GetService<IDispatchLayerBatchService_ConsumerService>();
				var remoteResult = await remoteServiceHandler(remoteBatchService);
				return remoteResult;
			}
		}

      /// <summary>
      /// Read operation: when local, it runs under the batch's read lock and returns the current
      /// projection from the batch service.
      /// </summary>
      public async Task<BatchProjection> GetBatch(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: false,
             token: token,
             localServiceHandler: localService => localService.GetBatchAsync(token.LocationId, token.BatchId),
             remoteServiceHandler: (remoteService) => remoteService.GetBatchAsync(token, requestSettings));
         return result;
      }

      /// <summary>
      /// Write operation. On the host the token must carry a valid LockId and must not point at the
      /// authority location; locally it runs under the batch's write lock.
      /// </summary>
      public async Task<BatchProjection> AddDocument(BatchToken token, Guid documentId, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
                 writeOp: true,
                 token: token,
                 localServiceHandler: localService => localService.AddDocumentAsync(token.LocationId, token.BatchId, documentId),
                 remoteServiceHandler: (remoteService) => remoteService.AddDocumentAsync(token, documentId, requestSettings));
         return result;
      }

      /// <summary>
      /// Write operation with optional deleteSource and connectionStringName, both forwarded to
      /// either side.
      /// </summary>
      public async Task<BatchProjection> MigrateLocationHash(BatchToken token, Guid id, bool deleteSource = false, string connectionStringName = null, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: async localService => (BatchProjection)await localService.MigrateLocationHash(token.LocationId, token.BatchId, id, deleteSource, connectionStringName, true),
             remoteServiceHandler: (remoteService) => remoteService.MigrateLocationHashAsync(token, id, deleteSource, connectionStringName, requestSettings));
         return result;
      }
      /// <summary>
      /// Write operation forwarding the document and page ids. The same host checks and write lock
      /// apply as for AddDocument.
      /// </summary>
      public async Task<BatchProjection> AddPage(BatchToken token, Guid documentId, Guid pageId, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.AddPageAsync(token.LocationId, token.BatchId, documentId, pageId),
             remoteServiceHandler: (remoteService) => remoteService.AddPageAsync(token, documentId, pageId, requestSettings));
         return result;
      }

      //Is Process
      public async Task<OptionalBatchProjection> CopyDocument(BatchToken token, Guid documentId, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.CopyDocumentAsync(token.LocationId, token.BatchId, documentId, returnBatchProjection),
             remoteServiceHandler: (remoteService) => remoteService.CopyDocumentAsync(token, documentId, returnBatchProjection, requestSettings));
         return result;
      }
      //Is Process
      public async Task<OptionalBatchProjection> CopyDocumentWithIndex(BatchToken token, Guid documentId, int newIndex, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.CopyDocumentAsync(token.LocationId, token.BatchId, documentId, newIndex, returnBatchProjection),
             remoteServiceHandler: (remoteService) => remoteService.CopyDocumentWithIndexAsync(token, documentId, newIndex, returnBatchProjection, requestSettings));
         return result;
      }
      //Is Process
      public async Task<OptionalBatchProjection> CopyPage(BatchToken token, Guid originalDocumentId, Guid targetDocumentId, Guid pageId, Guid newPageId, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.CopyPageAsync(token.LocationId, token.BatchId, originalDocumentId, targetDocumentId, pageId, newPageId, returnBatchProjection),
             remoteServiceHandler: (remoteService) => remoteService.CopyPageAsync(token, originalDocumentId, targetDocumentId, pageId, newPageId, returnBatchProjection, requestSettings));
         return result;
      }
      //Is Process
      public async Task<OptionalBatchProjection> CopyPageWithIndex(BatchToken token, Guid originalDocumentId, Guid targetDocumentId, Guid pageId, Guid newPageId, int newIndex, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.CopyPageAsync(token.LocationId, token.BatchId, originalDocumentId, targetDocumentId, pageId, newPageId, newIndex, returnBatchProjection),
             remoteServiceHandler: (remoteService) => remoteService.CopyPageWithIndexAsync(token, originalDocumentId, targetDocumentId, pageId, newPageId, newIndex, returnBatchProjection, requestSettings));
         return result;
      }
      //Is Process
      public async Task<BatchProjection> MoveDocumentFile(BatchToken token, Guid documentFileId, Guid targetDocumentId, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.MoveDocumentFileAsync(token.LocationId, token.BatchId, documentFileId, targetDocumentId),
             remoteServiceHandler: (remoteService) => remoteService.MoveDocumentFileAsync(token, documentFileId, targetDocumentId, requestSettings));
         return result;

      }

      /// <summary>
      /// Not async: the task from the multi-batch dispatcher is returned directly. Both tokens go
      /// through that dispatcher, so the two batch ids must differ and, on the host, both need
      /// valid lock ids. Locally both batches are write-locked in BatchId order.
      /// </summary>
      public Task<BatchProjection> CopyDocumentFromBatchToBatch(BatchToken FromBatchToken, BatchToken ToBatchToken, Guid DocumentId, bool Remove = false, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = _runLocalOrRemote(
             writeOp: true,
             tokens: new BatchToken[] { FromBatchToken, ToBatchToken },
             localServiceHandler: localService => localService.CopyDocumentFromBatchToBatch(
                FromBatchToken.LocationId, 
                FromBatchToken.BatchId,
                ToBatchToken.BatchId, DocumentId, Remove),
             remoteServiceHandler: (remoteService) => remoteService.CopyDocumentFromBatchToBatchAsync(
                FromBatchToken,
                ToBatchToken,
                DocumentId,
                Remove,
                requestSettings));
         return result;
      }
      //Is Process
      public async Task<OptionalBatchProjection> MovePage(BatchToken token, Guid documentId, Guid targetDocumentId, Guid pageId, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.MovePageAsync(token.LocationId, token.BatchId, documentId, targetDocumentId, pageId, returnBatchProjection),
             remoteServiceHandler: (remoteService) => remoteService.MovePageAsync(token, documentId, targetDocumentId, pageId, returnBatchProjection, requestSettings));
         return result;
      }
      //Is Process
      public async Task<OptionalBatchProjection> MovePages(BatchToken token, Guid documentId, Guid targetDocumentId, Guid[] pageIds, int? targetIndex = null, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.MovePagesAsync(token.LocationId, token.BatchId, documentId, targetDocumentId, pageIds, targetIndex, returnBatchProjection),
             remoteServiceHandler: (remoteService) => remoteService.MovePagesAsync(token, documentId, targetDocumentId, pageIds, targetIndex, returnBatchProjection, requestSettings));
         return result;
      }

      /// <summary>
      /// Does its own locking instead of using a dispatcher. It takes the write lock on the batch
      /// id, then either removes the batch through the local batch service on the host or cleans up
      /// locally and forwards the removal.
      /// </summary>
      public async Task<bool> RemoveBatch(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null, bool localOnlyBatch = false)
      {
         // This code is determined by the type of token, and its location. 
         var rwLock = _readWriteLock.GetLock(token.BatchId.ToString());
         try {
            // The write lock is held across both branches, so no local operation on this batch
            // runs during removal.
            await _readWriteLock.GetWriteLock(rwLock, "RemoveBatch");

            if (_settings.IsBatchServiceHost) // this must be the authority, cause cache cannot do authority
            {
               var batchService = _session.GetService<IBatchService>();
               // remote is true only for Process tokens. force is false here, unlike in
               // ForceDeleteBatch.
               var res = await batchService.RemoveBatchAsync(token.LocationId, token.BatchId, remote: token.TokenType == BatchTokenType.Process, force: false);
               return res;
            }
            else // This must be the cache, delete from the batch service
            {
               var svc = _session.GetService<IDispatchLayerLockService>();
               if (token.TokenType == BatchTokenType.Authority) // We aren't the authority so we need to delete the batch contents. Authority deletes them for us
               {
                  var batchService = _session.GetService<IBatchService>();
                  await batchService.DeleteBlobsAsync(token.LocationId, token.BatchId);
               }

               // Both results start as true, so a skipped step counts as success. Example:
               // localOnlyBatch true with a Process token makes no delete, remote or cache call
               // and returns true.
               bool batchResult = true;
               if (!localOnlyBatch) {
                  var remoteBatchService = _session.GetService<IDispatchLayerBatchService_ConsumerService>();
                  // The token is forwarded with null request settings and localOnlyBatch false.
                  batchResult = await remoteBatchService.RemoveBatchAsync(token, null, false);
               }
               bool cacheResult = true;
               // The cached container is removed only for Authority tokens.
               if (token.TokenType == BatchTokenType.Authority)
               {
                  var batchCacheFilingService = _session.GetService<IBatchContainerFileService>();
                  cacheResult = batchCacheFilingService.RemoveContainerFromCache(token.BatchId);
               }

               // The result is true only if the remote removal and the cache removal each
               // succeeded or were skipped.
               return batchResult && cacheResult;
            }
         }
         finally {
            // The lock is released first and then the named lock entry for the batch id is
            // dropped, whichever branch ran or threw.
            _readWriteLock.ReleaseWriteLock(rwLock);
			_readWriteLock.RemoveLock(token.BatchId.ToString());
         }
      }

      /// <summary>
      /// Also takes the batch write lock itself. On the host it deletes blobs only for a Process
      /// token whose batch is not in authority, then removes the cache container. Elsewhere it may
      /// delete local blobs for an Authority token, forwards the abort, and removes the cache
      /// container for Authority tokens.
      /// </summary>
      public async Task<bool> AbortBatch(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null)
      {
		var rwLock = _readWriteLock.GetLock(token.BatchId.ToString());
	  try {
			  await _readWriteLock.GetWriteLock(rwLock, "AbortBatch");

			  if (_settings.IsBatchServiceHost) // this must be the authority, cause cache cannot do authority
			  {
					  var batchService = _session.GetService<IBatchService>();

					  var containerSvc = _session.GetService<IBatchContainerFileService>();
					  // Blobs are deleted only when IsBatchInAuthority reports the batch absent; a
					  // Process token for a batch found in authority keeps its blobs.
					  if (token.TokenType == BatchTokenType.Process && !await containerSvc.IsBatchInAuthority(token.BatchId))
					  {
						  await batchService.DeleteBlobsAsync(token.LocationId, token.BatchId);
					  }

					  // On the host, the cache removal result is the method's whole result.
					  return containerSvc.RemoveContainerFromCache(token.BatchId);
			  }
			  else // This must be the cache, delete from the batch service
			  {
					  var svc = _session.GetService<IDispatchLayerLockService_ConsumerService>();

					  var cont = _session.GetService<IDispatchLayerContainerService_ConsumerService>();
					  // Authority presence is asked of the remote container service, and local
					  // blobs are deleted only when it reports the batch absent.
					  if (token.TokenType == BatchTokenType.Authority && !_settings.IsBatchServiceHost && !cont.IsBatchInAuthority(token.BatchId))
					  {
						  var batchService = _session.GetService<IBatchService>();
						  await batchService.DeleteBlobsAsync(token.LocationId, token.BatchId);
					  }

					  var remoteBatchService = _session.GetService<IDispatchLayerBatchService_ConsumerService>();
					  // Unlike RemoveBatch, the abort is always forwarded, and its result is what
					  // this branch returns; the cache removal below does not change it.
					  var result = await remoteBatchService.AbortBatchAsync(token);
					  if (token.TokenType == BatchTokenType.Authority)
					  {
						  var batchCacheFilingService = _session.GetService<IBatchContainerFileService>();
						  var res = batchCacheFilingService.RemoveContainerFromCache(token.BatchId);
					  }
					  return result;
			  }
		  }
		  finally {
			  // As in RemoveBatch, the write lock is released and then the named lock entry is
			  // removed, even if the abort threw.
			  _readWriteLock.ReleaseWriteLock(rwLock);
			  _readWriteLock.RemoveLock(token.BatchId.ToString());
		  }
      }
      //Is Process
      public async Task<BatchProjection> RemoveDocument(BatchToken token, Guid documentId, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.RemoveDocumentAsync(token.LocationId, token.BatchId, documentId),
             remoteServiceHandler: (remoteService) => remoteService.RemoveDocumentAsync(token, documentId, requestSettings));
         return result;
      }
      //Is Process
      public async Task<BatchProjection> RemovePage(BatchToken token, Guid documentId, Guid pageId, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.RemovePageAsync(token.LocationId, token.BatchId, documentId, pageId),
             remoteServiceHandler: (remoteService) => remoteService.RemovePageAsync(token, documentId, pageId, requestSettings));
         return result;
      }
      //Is Process
      public async Task<OptionalBatchProjection> RemoveAllPages(BatchToken token, Guid documentId, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.RemoveAllPagesAsync(token.LocationId, token.BatchId, documentId, returnBatchProjection),
             remoteServiceHandler: (remoteService) => remoteService.RemoveAllPagesAsync(token, documentId, returnBatchProjection, requestSettings));
         return result;
      }
      //Is Process
      public async Task<BatchProjection> RemovePageFile(BatchToken token, Guid documentId, Guid pageId, Guid pageFileId, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.RemovePageFileAsync(token.LocationId, token.BatchId, documentId, pageId, pageFileId),
             remoteServiceHandler: (remoteService) => remoteService.RemovePageFileAsync(token, documentId, pageId, pageFileId, requestSettings));
         return result;
      }

      //Is Process
      public async Task<BatchProjection> RemoveDocumentFile(BatchToken token, Guid documentId, Guid documentFileId, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.RemoveDocumentFileAsync(token.LocationId, token.BatchId, documentId, documentFileId),
             remoteServiceHandler: (remoteService) => remoteService.RemoveDocumentFileAsync(token, documentId, documentFileId, requestSettings));
         return result;
      }

      //Is Process
      public async Task<BatchProjection> RemoveBatchMetadata(BatchToken token, IEnumerable<BatchMetadataParameter> metadataToRemove, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.RemoveBatchMetadataAsync(token.LocationId, token.BatchId, metadataToRemove),
             remoteServiceHandler: (remoteService) => remoteService.RemoveBatchMetadataAsync(token, metadataToRemove, requestSettings));
         return result;
      }

      //Is Process
      public async Task<BatchProjection> RemoveDocumentMetadata(BatchToken token, Guid documentId, IEnumerable<BatchMetadataParameter> metadataToRemove, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.RemoveDocumentMetadataAsync(token.LocationId, token.BatchId, documentId, metadataToRemove),
             remoteServiceHandler: (remoteService) => remoteService.RemoveDocumentMetadataAsync(token, documentId, metadataToRemove, requestSettings));
         return result;
      }

      //Is Process
      public async Task<BatchProjection> RemovePageFileMetadata(BatchToken token, Guid documentId, Guid pageId, Guid pageFileId, IEnumerable<BatchMetadataParameter> metadataToRemove, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.RemovePageFileMetadataAsync(token.LocationId, token.BatchId, documentId, pageId, pageFileId, metadataToRemove),
             remoteServiceHandler: (remoteService) => remoteService.RemovePageFileMetadataAsync(token, documentId, pageId, pageFileId, metadataToRemove, requestSettings));
         return result;
      }

      //Is Process
      public async Task<BatchProjection> RemovePageMetadata(BatchToken token, Guid documentId, Guid pageId, IEnumerable<BatchMetadataParameter> metadataToRemove, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.RemovePageMetadataAsync(token.LocationId, token.BatchId, documentId, pageId, metadataToRemove),
             remoteServiceHandler: (remoteService) => remoteService.RemovePageMetadataAsync(token, documentId, pageId, metadataToRemove, requestSettings));
         return result;
      }



      //Is Process
      public async Task<OptionalBatchProjection> ReorderDocument(BatchToken token, Guid documentId, int newIndex, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.ReorderDocumentAsync(token.LocationId, token.BatchId, documentId, newIndex, returnBatchProjection),
             remoteServiceHandler: (remoteService) => remoteService.ReorderDocumentAsync(token, documentId, newIndex, returnBatchProjection, requestSettings));
         return result;
      }
      //Is Process
      public async Task<OptionalBatchProjection> ReorderPage(BatchToken token, Guid documentId, Guid pageId, int newIndex, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.ReorderPageAsync(token.LocationId, token.BatchId, documentId, pageId, newIndex, returnBatchProjection),
             remoteServiceHandler: (remoteService) => remoteService.ReorderPageAsync(token, documentId, pageId, newIndex, returnBatchProjection, requestSettings));
         return result;
      }
      //Is Process
      public async Task<OptionalBatchProjection> SliceDocument(BatchToken token, Guid documentId, int startIndex, int endIndex, int? newDocumentIndex, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.SplitDocumentAsync(token.LocationId, token.BatchId, documentId, startIndex, endIndex, newDocumentIndex, returnBatchProjection),
             remoteServiceHandler: (remoteService) => remoteService.SliceDocumentAsync(token, documentId, startIndex, endIndex, newDocumentIndex, returnBatchProjection, requestSettings));
         return result;
      }
      //Is Process
      public async Task<OptionalBatchProjection> SplitDocument(BatchToken token, Guid documentId, int splitIndex, int? newDocumentIndex, bool returnBatchProjection = true, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.SplitDocumentAsync(token.LocationId, token.BatchId, documentId, splitIndex, newDocumentIndex, returnBatchProjection),
             remoteServiceHandler: (remoteService) => remoteService.SplitDocumentAsync(token, documentId, splitIndex, newDocumentIndex, returnBatchProjection, requestSettings));
         return result;
      }
      //Is Process
      public async Task<BatchProjection> UpdateBatchName(BatchToken token, string batchName, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.UpdateBatchNameAsync(token.LocationId, token.BatchId, batchName),
             remoteServiceHandler: (remoteService) => remoteService.UpdateBatchNameAsync(token, batchName, requestSettings));
         return result;
      }

      //Is Process
      public async Task<BatchProjection> UpsertBatchMetadata(BatchToken token, IEnumerable<BatchMetadataParameterValue> metadataToSet, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.UpsertBatchMetadataAsync(token.LocationId, token.BatchId, metadataToSet),
             remoteServiceHandler: (remoteService) => remoteService.UpsertBatchMetadataAsync(token, metadataToSet, requestSettings));
         return result;
      }

      //Is Process
      public async Task<BatchProjection> UpsertDocumentMetadata(BatchToken token, Guid documentId, IEnumerable<BatchMetadataParameterValue> metadataToSet, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.UpsertDocumentMetadataAsync(token.LocationId, token.BatchId, documentId, metadataToSet),
             remoteServiceHandler: (remoteService) => remoteService.UpsertDocumentMetadataAsync(token, documentId, metadataToSet, requestSettings));
         return result;
      }

      //Is Process
      public async Task<BatchProjection> UpsertPageFileMetadata(BatchToken token, Guid documentId, Guid pageId, Guid pageFileId, IEnumerable<BatchMetadataParameterValue> metadataToSet, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.UpsertPageFileMetadataAsync(token.LocationId, token.BatchId, documentId, pageId, pageFileId, metadataToSet),
             remoteServiceHandler: (remoteService) => remoteService.UpsertPageFileMetadataAsync(token, documentId, pageId, pageFileId, metadataToSet, requestSettings));
         return result;
      }


      //Is Process
      public async Task<BatchProjection> UpsertPageMetadata(BatchToken token, Guid documentId, Guid pageId, IEnumerable<BatchMetadataParameterValue> metadataToSet, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.UpsertPageMetadataAsync(token.LocationId, token.BatchId, documentId, pageId, metadataToSet),
             remoteServiceHandler: (remoteService) => remoteService.UpsertPageMetadataAsync(token, documentId, pageId, metadataToSet, requestSettings));
         return result;
      }

      //Is Process
      public async Task<StreamToken> MakeStreamAvailableToBatch(BatchToken token, Stream s, bool closeStream = true, IConsumerServiceInstanceSettings requestSettings = null)
      {
         // In either case, we need the Stream to be PUSHED to the batch authority.  How we do that is dependent on this
         // But structurally, it should be the same.
         if (BatchLocationExistsLocally(token))
         {
            var sts = _session.GetService<IStreamManagementService>();
            // The local stream stays open because the stream management service now holds it, and
            // closeStream is set to false for that branch.
            closeStream = false;
            return sts.AddStream(s);
         }
         else
         {
            try
            {
               var svc = _session.GetService<IDispatchLayerStreamService>();


               // The remote upload goes through RemoteStreamUtilities, and the returned token
               // identifies the pushed stream.
               StreamToken info = await RemoteStreamUtilities.PushFileToRemoteStream(s, svc);
               return info;
            }
            finally
            {
               // After a push that succeeds or throws, the caller's stream is disposed unless
               // closeStream was false.
               if (closeStream)
                  s.Dispose();
            }
         }
      }


      //Is Process
      public async Task<BatchProjection> AddDocumentFile_ByStream(BatchToken token, Guid streamId, Guid documentId, Guid documentFileId, Batch.CYRIRIO.Domain.Projections.DocumentFileType docFileType,
         string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: async localService =>
             {
                var sts = _session.GetService<IStreamManagementService>();
                // The using block disposes the taken stream whether the batch service call returns
                // or throws.
                using (var stream = sts.TakeStreamOwnership(streamId))
                {
                   // Rewinding to 0 makes the whole content be read from the start, whatever
                   // position an earlier writer or reader left it at.
                   stream.Position = 0;
                   return await localService.AddDocumentFile_ByStreamAsync(token.LocationId, token.BatchId, stream, documentId, documentFileId, docFileType, true, fileNameHint, mimeTypeHint, connectionStringName);
                }
             },
             remoteServiceHandler: (remoteService) => remoteService.AddDocumentFile_ByStreamAsync(token, streamId, documentId, documentFileId, docFileType, fileNameHint, mimeTypeHint, connectionStringName, requestSettings));
         return result;
      }

      //Is Process
      public async Task<BatchProjection> AddPageFile_ByStream(BatchToken token, Guid documentId, Guid pageId, Guid streamId, Guid pageFileId, int version, Batch.CYRIRIO.Domain.Projections.PageFileType pageFileType,
         string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: async localService =>
             {
                var sts = _session.GetService<IStreamManagementService>();
                using (var stream = sts.TakeStreamOwnership(streamId))
                {
                   stream.Position = 0;
                   return await localService.AddPageFile_ByStreamAsync(token.LocationId, token.BatchId, documentId, pageId, stream, pageFileId, version, pageFileType, true, fileNameHint, mimeTypeHint, connectionStringName);
                }
             },
             remoteServiceHandler: (remoteService) => remoteService.AddPageFile_ByStreamAsync(token, documentId, pageId, streamId, pageFileId, version, pageFileType, fileNameHint, mimeTypeHint, connectionStringName, requestSettings));
         return result;
      }

      //Is Process
      public async Task<BatchProjection> AddPageFileWithMetadata_ByStream(BatchToken token,
         Guid documentId, Guid pageId, Guid streamId, Guid pageFileId, int version,
         Batch.CYRIRIO.Domain.Projections.PageFileType pageFileType,
         IEnumerable<BatchMetadataParameterValue> metadataToSet,
         string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null,
         IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: async localService => {
                var sts = _session.GetService<IStreamManagementService>();
                using (var stream = sts.TakeStreamOwnership(streamId)) {
                   stream.Position = 0;
                   return await localService.AddPageFileWithMetadata_ByStreamAsync(token.LocationId, token.BatchId, documentId, pageId, stream, pageFileId, version, pageFileType, metadataToSet, true, fileNameHint, mimeTypeHint, connectionStringName);
                }
             },
             remoteServiceHandler: (remoteService) => remoteService.AddPageFileWithMetadata_ByStreamAsync(token, documentId, pageId, streamId, pageFileId, version, pageFileType, metadataToSet, fileNameHint, mimeTypeHint, connectionStringName, requestSettings));
         return result;
      }


      /// <summary>
      /// Each entry is converted using the stream management service, and ToList forces every
      /// conversion to run before the batch service is called. This method takes no
      /// requestSettings.
      /// </summary>
      public async Task<BatchProjection> AddPageFileWithMetadataBatch_ByStream(BatchToken token,
         Guid documentId, IEnumerable<AddPageFileWithMetadataBatch> batch, string connectionStringName = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: async localService => {
                var sts = _session.GetService<IStreamManagementService>();
                var lst = batch.Select(addPageFileWithMetadataBatch => addPageFileWithMetadataBatch.ToAddPageFileWithMetadataBatchCYRIRIO(sts)).ToList();
                return await localService.AddPageFileWithMetadataBatch_ByStreamAsync(token.LocationId, token.BatchId, documentId, lst, connectionStringName);
             },
             remoteServiceHandler: (remoteService) => remoteService.AddPageFileWithMetadataBatch_ByStreamAsync(token, documentId, batch, connectionStringName));
         return result;
      }

      /// <summary>
      /// Same pattern as AddPageFileWithMetadataBatch_ByStream for external page files, returning
      /// the stored binary identifiers instead of a projection.
      /// </summary>
      public async Task<List<BinaryInfoIdentifier>> AddExternalPageFileWithMetadataBatch_ByStream(BatchToken token,
         Guid documentId, IEnumerable<AddExternalPageFileWithMetadataBatch> batch, string connectionStringName)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: async localService => {
                var sts = _session.GetService<IStreamManagementService>();
                var lst = batch.Select(addPageFileWithMetadataBatch => addPageFileWithMetadataBatch.ToAddExternalPageFileWithMetadataBatchCYRIRIO(sts)).ToList();
                return await localService.AddExternalPageFileWithMetadataBatch_ByStreamAsync(token.LocationId, token.BatchId, documentId, lst, connectionStringName);
             },
             remoteServiceHandler: (remoteService) => remoteService.AddExternalPageFileWithMetadataBatch_ByStreamAsync(token, documentId, batch, connectionStringName));
         return result;
      }

      //Is Process
      public async Task<bool> DeleteBlobs(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.DeleteBlobsAsync(token.LocationId, token.BatchId),
             remoteServiceHandler: (remoteService) => remoteService.DeleteBlobsAsync(token, requestSettings));
         return result;
      }

      //Is Process
      public async Task<BinaryWrapper> GetDocumentFile(BatchToken token, Guid documentId, Guid documentFileId, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: false,
             token: token,
             localServiceHandler: async localService => {
                var sts = _session.GetService<IStreamManagementService>();
                var res = await localService.GetDocumentFileAsync(token.LocationId, token.BatchId, documentId, documentFileId);

                // The stream is opened while the read lock is held but outlives it; holders of the
                // returned token read it after this method has released the lock.
                var s = await res.Wrapper.GetStreamAsync();

                var streamToken = sts.AddStream(s, token.BatchId);
                if (_settings.IsBatchServiceHost)
                   streamToken.Metadata.Add("host", "true");

                return new BinaryWrapper() { BinaryInfo = res.Information, StreamToken = streamToken };
             },
             remoteServiceHandler: (remoteService) => remoteService.GetDocumentFileAsync(token, documentId, documentFileId, requestSettings));
         return result;
      }

      /// <summary>
      /// Same pattern as GetDocumentFile, addressing a page file by document, page and page file
      /// ids.
      /// </summary>
      public async Task<BinaryWrapper> GetPageFile(BatchToken token, Guid documentId, Guid pageId, Guid pageFileId, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: false,
             token: token,
             localServiceHandler: async localService => {
                var sts = _session.GetService<IStreamManagementService>();
                var res = await localService.GetPageFileAsync(token.LocationId, token.BatchId, documentId, pageId, pageFileId);

                var s = await res.Wrapper.GetStreamAsync();

                var streamToken = sts.AddStream(s, token.BatchId);
                if (_settings.IsBatchServiceHost)
                   streamToken.Metadata.Add("host", "true");

                return new BinaryWrapper() { BinaryInfo = res.Information, StreamToken = streamToken };
             },
             remoteServiceHandler: (remoteService) => remoteService.GetPageFileAsync(token, documentId, pageId, pageFileId, requestSettings));
         return result;
      }


      //Is Process
      public async Task<BinaryWrapper> GetPageFileWithType(BatchToken token, Guid documentId, Guid pageId, Batch.CYRIRIO.Domain.Projections.PageFileType type, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: false,
             token: token,
             localServiceHandler: async localService => {
                var sts = _session.GetService<IStreamManagementService>();
                var res = await localService.GetPageFileAsync(token.LocationId, token.BatchId, documentId, pageId, type);

                var s = await res.Wrapper.GetStreamAsync();

                var streamToken = sts.AddStream(s, token.BatchId);
                if (_settings.IsBatchServiceHost)
                   streamToken.Metadata.Add("host", "true");

                return new BinaryWrapper() { BinaryInfo = res.Information, StreamToken = streamToken };
             },
             remoteServiceHandler: (remoteService) => remoteService.GetPageFileWithTypeAsync(token, documentId, pageId, type, requestSettings));
         return result;
      }

      /// <summary>
      /// The local handler resolves IBatchService from the session again instead of using its
      /// parameter. files is copied to a list before the call.
      /// </summary>
      public async Task<BatchProjection> AddDocumentFiles_ByBatchBlob(BatchToken token, IEnumerable<DocFileInput> files)
      {
         var result = await _runLocalOrRemote(
            writeOp: true,
            token: token,
            localServiceHandler: async localService =>
            {
               var svc = _session.GetService<IBatchService>();

               return await svc.AddDocumentFiles_ByBatchBlob_Async(token.LocationId, token.BatchId, files.ToList());
            },
            remoteServiceHandler: (remoteService) => remoteService.AddDocumentFiles_ByBatchBlobAsync(token, files));
         return result;
      }

      /// <summary>
      /// Same pattern as AddDocumentFiles_ByBatchBlob for page files of one document.
      /// </summary>
      public async Task<BatchProjection> AddPageFiles_ByBatchBlob(BatchToken token, Guid documentId, IEnumerable<PageFileInput> files)
      {
         var result = await _runLocalOrRemote(
            writeOp: true,
            token: token,
            localServiceHandler: async localService =>
            {
               var svc = _session.GetService<IBatchService>();

               return await svc.AddPageFiles_ByBatchBlobAsync(token.LocationId, token.BatchId, documentId, files.ToList());
            },
            remoteServiceHandler: (remoteService) => remoteService.AddPageFiles_ByBatchBlobAsync(token, documentId, files));
         return result;
      }

      /// <summary>
      /// Takes the registered stream by id, rewinds it, and passes shouldCloseStream true; the
      /// using block also disposes it.
      /// </summary>
      public async Task<BinaryInfoIdentifier> AddBatchBlob(BatchToken token, Guid identifier, Guid streamId, string connectionStringName, string fileNameHint = null, string mimeTypeHint = null)
      {
         var result = await _runLocalOrRemote(
            writeOp: true,
            token: token,
            localServiceHandler: async localService =>
            {
               var svc = _session.GetService<IBatchService>();
               var sms = _session.GetService<IStreamManagementService>();
               using (var s = sms.TakeStreamOwnership(streamId))
               {
                  s.Position = 0;
                  return await svc.AddBatchBlobAsync(token.LocationId, token.BatchId, identifier, s, connectionStringName, shouldCloseStream: true, fileNameHint: fileNameHint, mimeTypeHint: mimeTypeHint);
               }
            },
            remoteServiceHandler: (remoteService) => remoteService.AddBatchBlobAsync(token, identifier, streamId, connectionStringName, fileNameHint, mimeTypeHint));
         return result;
      }

      /// <summary>
      /// Unlike the page and document file readers, the stream is registered here without the batch
      /// id.
      /// </summary>
      public async Task<BinaryWrapper> GetBatchFile(BatchToken token, BinaryInfoIdentifier binaryInfoIdentifier, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: false,
             token: token,
             localServiceHandler: async localService => {
                var sts = _session.GetService<IStreamManagementService>();
                var res = await localService.GetBatchBlobAsync(token.LocationId, token.BatchId, binaryInfoIdentifier);

                var s = await res.Wrapper.GetStreamAsync();

                var streamToken = sts.AddStream(s);
                if (_settings.IsBatchServiceHost)
                   streamToken.Metadata.Add("host", "true");

                return new BinaryWrapper() { BinaryInfo = res.Information, StreamToken = streamToken };
             },
             remoteServiceHandler: (remoteService) => remoteService.GetBatchFileAsync(token, binaryInfoIdentifier, requestSettings));
         return result;
      }

      /// <summary>
      /// Batch, document and page metadata all default to null and go through together as one
      /// write. returnBatchProjection defaults to false here, unlike the other methods.
      /// </summary>
      public async Task<OptionalBatchProjection> UpsertAllMetadata(
         BatchToken token,
         IEnumerable<BatchMetadataParameterValue> batchMetadata = null,
         Dictionary<Guid, IEnumerable<BatchMetadataParameterValue>> documentsMetadata = null,
         Dictionary<PageIdentifier, IEnumerable<BatchMetadataParameterValue>> pagesMetadata = null,
         bool returnBatchProjection = false,
         IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.UpsertAllMetadataAsync(token.LocationId, token.BatchId, batchMetadata, documentsMetadata, pagesMetadata, returnBatchProjection),
             remoteServiceHandler: (remoteService) => remoteService.UpsertAllMetadataAsync(token, batchMetadata, documentsMetadata, pagesMetadata, returnBatchProjection));
         return result;
      }

      /// <summary>
      /// Read operation; a null fromUtcDate is forwarded as null to both sides.
      /// </summary>
      public async Task<List<StoredNodeEvent>> GetEvents(BatchToken token, DateTime? fromUtcDate = null, IConsumerServiceInstanceSettings requestSettings = null)
      {
         var result = await _runLocalOrRemote(
             writeOp: false,
             token: token,
             localServiceHandler: localService => localService.GetEvents(token.LocationId, token.BatchId, fromUtcDate),
             remoteServiceHandler: (remoteService) => remoteService.GetEventsAsync(token, fromUtcDate, requestSettings));
         return result;
      }

      /// <summary>
      /// The remote handler throws NotSupportedException, so this succeeds only where the token's
      /// location is local; on a non-host node with a remote location it fails after the dispatcher
      /// picks the remote branch.
      /// </summary>
      public Task<List<Guid>> AddPageFiles_ByBatchAzureBlobAsync(BatchToken token, Guid documentId, IEnumerable<BlobPageFileInput> files)
      {
         return _runLocalOrRemote(
             writeOp: true,
             token: token,
             localServiceHandler: localService => localService.AddPageFiles_ByBatchAzureBlobAsync(token.LocationId, token.BatchId, documentId, files),
             remoteServiceHandler: remoteService => throw new NotSupportedException("AddPageFiles_ByBatchAzureBlobAsync runs only where the batch is"));
      }

      /// <summary>
      /// Bypasses the dispatchers: no location check, no lock-id validation and no per-batch lock.
      /// The call goes straight to the local batch service with the batch id.
      /// </summary>
      public Task<BlobIdentifierWithInfo> StoreStreamForUnlockedBatch(Guid batchId, Stream stream, string connectionStringName, string fileNameHint, string mimeTypeHint, bool shouldCloseStream)
      {
         return _session.GetService<IBatchService>().StoreStreamForUnlockedBatch(batchId, stream, connectionStringName, fileNameHint, mimeTypeHint, shouldCloseStream);
      }

      // Removes the batch here whatever its lock: its lock, and its containers in the cache (and, on the host, in the authority)
      public async Task<bool> ForceDeleteBatch(Guid batchId)
      {
         // The write lock is taken first, so no local dispatch on this batch runs while its lock
         // token and containers are removed.
         var rwLock = _readWriteLock.GetLock(batchId.ToString());
         try {
            await _readWriteLock.GetWriteLock(rwLock, "ForceDeleteBatch");
            // The batch lock token is removed with force and no lock id before any container is
            // touched.
            _session.GetService<IBatchLockService>().RemoveLockToken(batchId, null, "", force: true);
            // The host removes the batch through the batch service at the cache location with
            // force; other nodes only drop the cached container.
            if (_settings.IsBatchServiceHost)
               return await _session.GetService<IBatchService>().RemoveBatchAsync(_batchContainerFileService.GetCacheLocationId(), batchId, force: true);
            return _batchContainerFileService.RemoveContainerFromCache(batchId);
         }
         finally {
            // As in RemoveBatch, the write lock is released and the named lock entry is removed
            // even if a removal step threw.
            _readWriteLock.ReleaseWriteLock(rwLock);
            _readWriteLock.RemoveLock(batchId.ToString());
         }
      }
   }
}
