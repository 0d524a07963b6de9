/*
 * Wraps the process-wide default MemoryCache with a per-instance CacheItemPolicy that is used for
 * each later Set. Because the backing cache is static, every instance and every T share one key
 * space. Guid keys are stored under their string form, so Add(guid) and Get(guid.ToString()) reach
 * the same entry.
 */
using System;
using System.Runtime.Caching;

namespace DotNetCachingWrapper
{
    public class CacheWrapper<T>
    {
        private static MemoryCache _objectCache = MemoryCache.Default;
        private    CacheItemPolicy _policy      = new CacheItemPolicy();

        public CacheWrapper() { }

        public CacheWrapper(TimeSpan slidingExperation, CacheEntryRemovedCallback removeCallback)
        {
            _policy.SlidingExpiration = slidingExperation;
            _policy.RemovedCallback   = removeCallback;
        }

        /// <summary>
        /// Setting Policy swaps the object that later adds use, while RemovedCallback and
        /// SlidingExpiration edit whichever policy object is current.
        /// </summary>
        public CacheItemPolicy Policy
        {
            get => _policy;
            set => _policy = value;
        }

        public CacheEntryRemovedCallback RemovedCallback
        {
            get => _policy.RemovedCallback;
            set => _policy.RemovedCallback = value;
        }

        public TimeSpan SlidingExpiration
        {
            get => _policy.SlidingExpiration;
            set => _policy.SlidingExpiration = value;
        }

        /// <summary>
        /// Replaces the instance policy before storing, so later two-argument Add calls reuse this
        /// expiration and callback.
        /// </summary>
        public void Add(string cacheKeyName, T cacheItem, TimeSpan slidingExperation
                      , CacheEntryRemovedCallback removeCallback)
        {
            _policy                     = new CacheItemPolicy {Priority = CacheItemPriority.Default};
            _policy.SlidingExpiration   = slidingExperation;
            _policy.RemovedCallback     = removeCallback;
            // Set overwrites any existing entry under the same key instead of failing.
            _objectCache.Set(cacheKeyName, cacheItem, _policy);
        }

        public void Add(string cacheKeyName, T cacheItem) { _objectCache.Set(cacheKeyName, cacheItem, _policy); }

        public void Add(Guid guid, T cacheItem) { _objectCache.Set(guid.ToString(), cacheItem, _policy); }

        public bool Contains(string key) => _objectCache.Contains(key);
        public bool Contains(Guid   guid) => _objectCache.Contains(guid.ToString());

        public T Get(string key) => (T) _objectCache[key];
        public T Get(Guid   key) => (T) _objectCache[key.ToString()];

        public void Remove(string key)
        {
            if (_objectCache.Contains(key))
            {
                _objectCache.Remove(key);
            }
        }

        public void SetPolicy(CacheItemPriority priority, TimeSpan slidingExperation, CacheEntryRemovedCallback removeCallback)
        {
            // Builds a fresh policy object, so the one held before is left unchanged.
            _policy                   = new CacheItemPolicy {Priority = priority};
            _policy.RemovedCallback   = removeCallback;
            _policy.SlidingExpiration = slidingExperation;
        }
    }
}
