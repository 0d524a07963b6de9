/*
 * Holds batch tokens in a thread-safe dictionary keyed by Guid, and empties the whole dictionary
 * on a fixed timer interval instead of expiring entries one at a time. Lookups, adds and a manual
 * Invalidate all act on the same dictionary the timer clears.
 */
using System;
using System.Collections.Concurrent;
using System.Timers;
using DispatchLayer.Contracts.Domain;

namespace CoreService
{
    /// <summary>
    /// Batch cache implementation that holds batch tokens. Callers should call Contains before
    /// TryGet/Get.
    /// </summary>
    public class BatchCache : ICache<Guid, BatchToken>
    {
        private readonly Timer _timer;
        private readonly ConcurrentDictionary<Guid, BatchToken> _cache = new ConcurrentDictionary<Guid, BatchToken>();

        /// <param name="cacheTimespan">Timespan between invalidations of the cache.</param>
        public BatchCache(TimeSpan cacheTimespan)
        {
            _timer = new Timer(cacheTimespan.TotalMilliseconds);

            // Ticks that find the cache empty do nothing; otherwise the timer is paused while
            // clearing and then restarted, so the next clear comes a full interval later.
            _timer.Elapsed += (o, e) =>
            {
                if (_cache.Count == 0)
                {
                    return;
                }

                _timer.Stop();
                Invalidate();
                _timer.Start();
            };

            _timer.Start();
        }

        public bool Contains(Guid key) => _cache.ContainsKey(key);
        public bool TryGet(Guid key, out BatchToken value) => _cache.TryGetValue(key, out value);
        /// <summary>
        /// A missing key yields default(BatchToken).
        /// </summary>
        public BatchToken Get(Guid key) => _cache.TryGetValue(key, out var value) ? value : default(BatchToken);
        public bool TryAdd(Guid key, BatchToken value) => _cache.TryAdd(key, value);

        public void Invalidate() => _cache.Clear();
    }
}
