/*
 * Provides named async reader-writer locks built from two semaphores per name. GetLock returns the
 * one shared Lock for a name. A reader takes one of MAX_READERS slots on ReadLock. A writer first
 * takes the single WriteLock slot, then drains every read slot, so it waits for current readers
 * and shuts out new ones. Each acquire must be paired with the matching release on the same Lock.
 * Waits at or above the threshold are logged as warnings.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace CYRIRIO.SystemsLayer
{
    public class Lock
    {
        public SemaphoreSlim WriteLock;
        public SemaphoreSlim ReadLock;
        public string Id;
    }

    public class NameReaderWriterLockerConfig
    {
        public double LogOpsLongerThanMs;
    }

    public class NamedReaderWriterLocker : INamedReaderWriterLocker
    {
        private readonly ILogger _logger;

        public Guid Id = Guid.NewGuid();
        private readonly ConcurrentDictionary<string, Lock> _lockDict = new ConcurrentDictionary<string, Lock>();
        /// <summary>
        /// Without a config, waits of 10 seconds or more are logged.
        /// </summary>
        private double MAX_MS_Log = TimeSpan.FromSeconds(10).TotalMilliseconds;
        /// <summary>
        /// A writer takes all 20 read slots, so at most 20 readers run together and a writer
        /// excludes them all.
        /// </summary>
        private const int MAX_READERS = 20;


        public NamedReaderWriterLocker(ILogger logger, NameReaderWriterLockerConfig config=null)
        {
            this._logger = logger;
            if (config != null)
                MAX_MS_Log = config.LogOpsLongerThanMs;
        }

        public Lock GetLock(string name)
        {
            // Holding the lock serializes GetLock calls, so the factory builds only one Lock per
            // name.
            lock (_lockDict)
            {
                return _lockDict.GetOrAdd(name, s => new Lock { Id = name, WriteLock = new SemaphoreSlim(1, 1), ReadLock = new SemaphoreSlim(MAX_READERS) });
            }
        }

        public void RemoveLock(string name)
        {
            // After removal the semaphores are disposed and set to null. Acquiring through that
            // Lock then throws, while the release methods skip the null semaphores.
            if (_lockDict.TryRemove(name, out Lock rwLock) && rwLock != null)
            {
                try
                {
                    rwLock.WriteLock?.Dispose();
                    rwLock.WriteLock = null;
                    rwLock.ReadLock?.Dispose();
                    rwLock.ReadLock = null;
                }
                catch
                {
                }

            }
        }

        public async Task GetReadLock(Lock rwLock, string operationLogName)
        {
            Stopwatch sw = Stopwatch.StartNew();
            await rwLock.ReadLock.WaitAsync();
            if (sw.ElapsedMilliseconds >= MAX_MS_Log)
            {
                _logger.LogWarning($"GetReadLock took {sw.Elapsed.TotalSeconds}s for {operationLogName} on batch {rwLock.Id}");
            }

        }

        public void ReleaseReadLock(Lock rwLock)
        {
            rwLock.ReadLock?.Release();
        }

        public async Task GetWriteLock(Lock rwLock, string operationLogName)
        {
            Stopwatch sw = Stopwatch.StartNew();
            await rwLock.WriteLock.WaitAsync();
            // Holding WriteLock first stops two writers from each taking part of the read slots
            // and waiting on each other forever.
            await Task.WhenAll(Enumerable.Range(0, MAX_READERS).Select(r => rwLock.ReadLock.WaitAsync()));
            if (sw.ElapsedMilliseconds >= MAX_MS_Log)
            {
                _logger.LogWarning($"GetWriteLock took {sw.Elapsed.TotalSeconds}s for {operationLogName} on batch {rwLock.Id}");
            }
        }

        public void ReleaseWriteLock(Lock rwLock)
        {
            // Gives back all 20 read slots before freeing WriteLock, the reverse order of
            // GetWriteLock.
            for (int i = 0; i < MAX_READERS; i++)
                rwLock.ReadLock?.Release();
            try
            {
                rwLock.WriteLock?.Release();
            }
            catch
            {
            }
        }
    }
}
