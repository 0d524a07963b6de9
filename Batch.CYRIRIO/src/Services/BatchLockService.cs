  /*
   * Tracks a lock per batch: a lock id paired with the user token that took it, stored through the
   * storage service under the "BatchLock" scope and keyed by the batch id string. Every read goes
   * through tryGetEntry, which checks the in-memory cache first and falls back to storage, caching
   * what it finds. Saves and deletes write to storage and update the cache. When a signal provider
   * is given, saves, successful deletes and storage loads are announced through it, and any notice
   * it delivers evicts that batch from the cache so the next read reloads from storage.
   */
  using System;
  using System.Collections.Concurrent;
  using Batch.CYRIRIO.Domain.Services;
  using CYRIRIO.Common;
  
  namespace Batch.CYRIRIO.Services
  {
      public class BatchLockService : IBatchLockService, IDisposable
      {
          private const string BatchLockScope = "BatchLock";
          private readonly IBatchStorageService                 _storageService;
          /// <summary>
          /// Local copy of lock entries, keyed by batch id; an entry stays until this instance
          /// deletes it or a change notice evicts it.
          /// </summary>
          private readonly ConcurrentDictionary<Guid, BatchLockMetadata> _cache;
          private readonly IBatchLockSignal                              _signalProvider;
          /// <summary>
          /// Registration returned by the signal provider, released in Dispose; it stays null when
          /// no provider is passed.
          /// </summary>
          private          IDisposable                                   _notifyHandle;
  
          public BatchLockService(IBatchStorageService storageService, IBatchLockSignal signalProvider = null)
          {
              _storageService = storageService;                 
                _cache = new ConcurrentDictionary<Guid, BatchLockMetadata>();
  
              // Without a provider, nothing evicts cache entries except this instance's own
              // deletes.
              if (signalProvider != null)
              {
                  _signalProvider = signalProvider;
                  _notifyHandle = signalProvider.RegisterChangeHandler(_onChanged);
              }
          }
  
          public bool ValidateLockToken(Guid batchId, Guid? lockTokenId, string userToken = "")
          {
              BatchLockMetadata md = null;
              return tryGetEntry(batchId, out md) && md.LockId.Equals(lockTokenId);
          }
  
          /// <summary>
          /// Item1 of the tuple reports whether any lock exists for the batch, and Item2 whether it
          /// matches lockTokenId. The userToken argument is not read.
          /// </summary>
          public bool ValidateLockToken(Guid batchId, Guid? lockTokenId, out Tuple<bool, bool> tuple, string userToken = "")
          {
              BatchLockMetadata md = null;
              var validTokens = tryGetEntry(batchId, out md);
              var result = validTokens && md.LockId.Equals(lockTokenId);
              tuple = new Tuple<bool, bool>(validTokens, result);
              return result;
          }
  
          public Guid AquireLockToken(Guid batchId, string userToken = "")
          {
              BatchLockMetadata md = null;
              var retrieved = tryGetEntry(batchId, out md);
              // Throws only when a lock exists whose user token is non-blank and differs from the
              // caller's token.
              if (retrieved && md != null && !string.IsNullOrWhiteSpace(md.UserToken) && !md.UserToken.Equals(userToken))
                  throw new AccessViolationException($"A lock for the batch could not be acquired; examine the following values to determine if one or more is invalid. Current lock user token = '{md.UserToken}', User token attempting to acquire a lock ='{userToken}', batchId = '{batchId}'");
  
              // Re-acquiring with the same user token returns the existing lock id, so no new lock
              // is written.
              if (md != null && string.Equals(md.UserToken, userToken))
                  return md.LockId;
  
              // Reached when there is no lock, or when the stored lock has a blank token that
              // differs from the caller's. For example, a stored "" versus a caller's "u1" gets a
              // fresh id that overwrites the old lock.
              var ret = Guid.NewGuid();
              if (trySaveEntry(batchId, new BatchLockMetadata() { LockId = ret, UserToken = userToken }))
                  return ret;
              else
                  throw new Exception("Error contacting persistence service to save batch lock");
          }
  
          public bool RemoveLockToken(Guid batchId, Guid? lockTokenId, string userToken = "", bool force = false)
          {
              Guid tmpLockId = Guid.Empty;
              BatchLockMetadata md = null;
              // Because | binds tighter than &&, force skips only the id match. A lock must still
              // exist for the batch, or the method returns false.
              if (tryGetEntry(batchId, out md) && md.LockId.Equals(lockTokenId)| force)
              {
                  if (tryDeleteEntry(batchId))
                      return true;
              }
              return false;
          }
  
          public bool IsLocked(Guid batchId)
          {
              BatchLockMetadata md;
              return tryGetEntry(batchId, out md);
          }
  
          private void _onChanged(Guid batchid)
          {
              BatchLockMetadata batchLockMetadata;
              _cache.TryRemove(batchid, out batchLockMetadata);
          }
  
          private void _changed(Guid batchId) 
          {
              if (_signalProvider != null)
                  _signalProvider.NotifyChange(batchId);
          }
  
          private bool trySaveEntry(Guid batchId, BatchLockMetadata md)
          {
              var r = _storageService.TrySaveConfigurationEntry(BatchLockScope, batchId.ToString(), md);
              if (r) 
                  _cache.AddOrUpdate(batchId, md, (o,m)=>md);
              // Signals a change even when the storage save failed.
              _changed(batchId);
              return r;
          }
  
          private bool tryDeleteEntry(Guid batchId)
          {
              BatchLockMetadata md = null;
              // The cache entry is dropped before the storage call, so a failed delete leaves the
              // next read to reload from storage.
              _cache.TryRemove(batchId, out md);
              var r = _storageService.TryDeleteConfigurationEntry(BatchLockScope, batchId.ToString());
              if (r) _changed(batchId);
              return r;
          }
  
          private bool tryGetEntry(Guid batchId, out BatchLockMetadata batchLockMetadata)
          {
              if (_cache.TryGetValue(batchId, out batchLockMetadata))
                  return true;
              var r = _storageService.TryGetConfigurationEntry(BatchLockScope, batchId.ToString(), out batchLockMetadata);
              if (r)
              {
                  var md = batchLockMetadata;
                  _cache.AddOrUpdate(batchId, md, (o,m)=>md);
                  // A load from storage is also announced as a change.
                  _changed(batchId);
              }
              return r;
          }
  
  
          public void Dispose()
          {
              if (_notifyHandle != null)
                  _notifyHandle.Dispose();
          }
  
          public string GetLocker(Guid batchId)
          {
              BatchLockMetadata md = null;
              // Returns null when the batch has no lock, and "" when the lock has a null user
              // token.
              return tryGetEntry(batchId, out md) ? md.UserToken ?? "" : null;
          }
      }
  }
