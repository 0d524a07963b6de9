/*
 * Keeps a folder of SQLite container files, one per identifier under a folder for its system type,
 * and hands out containers built over them. Each open container combines one container file with
 * an event-store-backed node system and a binary system that share it. Open containers are cached
 * by path under a lock on the cache dictionary. The same lock is held while files are replaced or
 * deleted, so no container stays open on a file being swapped. Hashes, last access times and purge
 * exemptions are kept per path in memory only. An optional timer removes containers idle longer
 * than the purge period.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CYRIRIO.Stores.Sqlite.Storage.Services;
using CYRIRIO.Systems.Binary;
using CYRIRIO.Systems.Binary.Domain.Strategies;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Services;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Strategies.Fetch;
using CYRIRIO.Systems.Nodes.Services;
using CYRIRIO.Systems.Nodes.Stores.Sqlite;
using CYRIRIO.SystemsLayer.Domain;
using Microsoft.Extensions.Logging;

namespace CYRIRIO.SystemsLayer
{
    /// <summary>
    /// A location of containers ("Authority" or "Cache"): a folder with one SQLite file per container,
    /// &lt;folder&gt;/&lt;systemType&gt;/&lt;identifier&gt;.sqlite. Each file is opened once and kept open until it is removed,
    /// replaced, purged after inactivity or the location is disposed.
    /// </summary>
    public class SqliteMAHContainerCache : IMAHContainerCache
    {
        /// <summary>
        /// This file keeps the location's id inside the folder, so the same folder keeps its id
        /// across restarts.
        /// </summary>
        private const string LocationIdFileName = "location.id";
        private readonly string _folder;
        private readonly IMAHEnvironment _env;
        private readonly TimeSpan? _purgeAfterInactive;
        private readonly Timer _purgeTimer;
        private readonly Dictionary<string, SqliteCYRIRIOContainer> _open = new Dictionary<string, SqliteCYRIRIOContainer>();
        /// <summary>
        /// Holds the last computed hash per file path; GetContainerHash returns it only when asked
        /// for the cached value.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _hashes = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Holds in-memory access times; a path missing here falls back to the file's last write
        /// time.
        /// </summary>
        private readonly ConcurrentDictionary<string, DateTime> _lastAccess = new ConcurrentDictionary<string, DateTime>();
        /// <summary>
        /// Paths are exempt from purging while their value is true.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> _noPurge = new ConcurrentDictionary<string, bool>();

        public SqliteMAHContainerCache(string folder, string locationType, IMAHEnvironment env, TimeSpan? purgeAfterInactive = null)
        {
            _folder = folder;
            _env = env;
            _purgeAfterInactive = purgeAfterInactive;
            LocationType = locationType;
            Directory.CreateDirectory(folder);

            // the id stays with the folder
            var idFile = Path.Combine(folder, LocationIdFileName);
            if (!File.Exists(idFile))
                File.WriteAllText(idFile, Guid.NewGuid().ToString());
            // Trim allows surrounding whitespace; content that is not a GUID throws.
            LocationId = Guid.Parse(File.ReadAllText(idFile).Trim());

            // The purge runs every minute, first one minute after construction, and only when a
            // purge period is given.
            if (purgeAfterInactive.HasValue)
                _purgeTimer = new Timer(_ => PurgeInactiveContainers(), null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
        }

        public Guid LocationId { get; }
        public string LocationType { get; }

        private string _path(Guid identifier, string systemType)
        {
            return Path.Combine(_folder, systemType, identifier + ".sqlite");
        }

        public bool ContainsContainer(Guid identifier, string systemType)
        {
            return File.Exists(_path(identifier, systemType));
        }

        public IMAHContainer GetContainer(Guid identifier, string systemType, bool readOnly)
        {
            var path = _path(identifier, systemType);
            lock (_open)
            {
                // Every request counts as an access, even one that builds a new container.
                _lastAccess[path] = DateTime.UtcNow;
                // A cached container is reused unless it is disposing, or it is read-only and a
                // writable one is wanted; a writable container also serves read-only requests.
                if (_open.TryGetValue(path, out var container) && !container.IsDisposing && !(container.ReadOnly && !readOnly))
                    return container;
                // The container being replaced is disposed here, and its dictionary entry is
                // overwritten below.
                container?.Dispose();

                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var file = new CYRIRIOContainerSqliteFile(path, _env.SqliteInitOperations, readOnly, _env.Logger);
                var eventStore = new SqliteEventStore(file, file, _env.BinaryDataCodec, _env.StringDataCodec);
                var nodeSystem = new NodeSystem(_env.EventProcessor, eventStore, _env.DefaultHashingStrategy);

                // Uses the environment's fetch strategies plus one that reads binaries stored in
                // this file.
                var fetchStrategies = new List<IFetchBinaryStrategy>(_env.FetchBinaryStrategies) { new SqliteFetchBinaryStrategy(file) };
                // A blob fetch strategy is added only when both blob services are set and no
                // listed strategy has its id, so it is never listed twice.
                if (_env.BlobStorageSystem != null && _env.BlobConnectionStringManager != null
                    && fetchStrategies.All(s => s.FetchBinaryStrategyId != BlobStorageFetchBinaryStrategy.StrategyId))
                    fetchStrategies.Add(new BlobStorageFetchBinaryStrategy(_env.BlobStorageSystem, _env.BlobConnectionStringManager));
                // The one file object serves as both write and read queue for the binary system,
                // as it does for the event store above.
                var binarySystem = new SqliteBinarySystem(file, file, _env.HashStrategies, fetchStrategies, _env.StringDataCodec, _env.BinaryOperationBuilder);

                container = new SqliteCYRIRIOContainer(identifier, LocationId, file, binarySystem, nodeSystem, readOnly);
                _open[path] = container;
                return container;
            }
        }

        private void _close(string path)
        {
            lock (_open)
            {
                if (_open.TryGetValue(path, out var container))
                {
                    _open.Remove(path);
                    container.Dispose();
                }
            }
        }

        public bool AddContainerByStream(Guid identifier, string systemType, Stream s, string newFileHash)
        {
            var path = _path(identifier, systemType);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Each call gets a unique temp name, so concurrent uploads of the same container never
            // write into one file.
            var tempPath = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            try
            {
                using (var fs = File.Create(tempPath))
                    s.CopyTo(fs);

                string hash = _computeHash(tempPath);
                // An empty expected hash skips the check. The comparison ignores case, so "AB12"
                // matches "ab12".
                if (!string.IsNullOrEmpty(newFileHash) && !string.Equals(hash, newFileHash, StringComparison.OrdinalIgnoreCase))
                {
                    _env.Logger?.LogWarning($"Container {identifier} refused: its hash {hash} is not {newFileHash}");
                    // The finally still deletes the temp file, so a refused upload leaves the
                    // existing container untouched.
                    return false;
                }

                // While the lock is held, no caller can reopen the file between closing it and
                // moving the new one in. _close takes the same lock again, which Monitor allows on
                // the same thread.
                lock (_open)
                {
                    _close(path);
                    // A leftover journal belongs to the old file and goes with it; File.Delete
                    // ignores a missing file.
                    File.Delete(path + "-journal");
                    if (File.Exists(path))
                        File.Delete(path);
                    File.Move(tempPath, path);
                }
                // The hash just computed is cached, so a cached hash lookup needs no second read.
                _hashes[path] = hash;
                _lastAccess[path] = DateTime.UtcNow;
                return true;
            }
            finally
            {
                if (File.Exists(tempPath))
                    File.Delete(tempPath);
            }
        }

        public Stream GetContainerStream(Guid identifier, string systemType)
        {
            var path = _path(identifier, systemType);
            _lastAccess[path] = DateTime.UtcNow;
            // Sharing ReadWrite and Delete lets the open container keep writing, and lets the file
            // be removed, while this stream is read.
            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        }

        public long GetContainerLength(Guid identifier, string systemType)
        {
            return new FileInfo(_path(identifier, systemType)).Length;
        }

        public string GetContainerHash(Guid identifier, string systemType, bool getCached = false)
        {
            var path = _path(identifier, systemType);
            if (getCached && _hashes.TryGetValue(path, out var cached))
                return cached;
            // Reads the whole file and refreshes the cache.
            var hash = _computeHash(path);
            _hashes[path] = hash;
            return hash;
        }

        private string _computeHash(string path)
        {
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                return _env.DefaultHashingStrategy.ComputeHash(fs);
        }

        public bool RemoveContainer(Guid identifier, string systemType)
        {
            var path = _path(identifier, systemType);
            try
            {
                lock (_open)
                {
                    _close(path);
                    File.Delete(path + "-journal");
                    File.Delete(path);
                }
                // The path's tracked state goes with the file, so a later container under the same
                // id starts fresh.
                _hashes.TryRemove(path, out _);
                _lastAccess.TryRemove(path, out _);
                _noPurge.TryRemove(path, out _);
                return true;
            }
            catch (IOException ex)
            {
                // Only an IOException becomes false; other errors propagate.
                _env.Logger?.LogError($"Could not remove container {identifier}: {ex.Message}");
                return false;
            }
        }

        public DateTime? GetContainerLastAccessTime(Guid identifier, string systemType)
        {
            var path = _path(identifier, systemType);
            if (_lastAccess.TryGetValue(path, out var time))
                return time;
            // Returns null when the file is missing.
            return File.Exists(path) ? File.GetLastWriteTimeUtc(path) : (DateTime?)null;
        }

        public void SetPurgePreventionForContainer(Guid identifier, bool noPurge, string systemType)
        {
            _noPurge[_path(identifier, systemType)] = noPurge;
        }

        public IList<string> GetAllContainerIds()
        {
            // Names come from every system folder and are not parsed, so the same id under two
            // system types appears twice.
            return Directory.GetDirectories(_folder)
                .SelectMany(d => Directory.GetFiles(d, "*.sqlite"))
                .Select(Path.GetFileNameWithoutExtension)
                .ToList();
        }

        /// <summary>
        /// Removes the containers that nobody has used for the purge period, except those kept from purging.
        /// </summary>
        public void PurgeInactiveContainers()
        {
            if (!_purgeAfterInactive.HasValue)
                return;
            var oldest = DateTime.UtcNow - _purgeAfterInactive.Value;
            foreach (var systemFolder in Directory.GetDirectories(_folder))
            {
                var systemType = Path.GetFileName(systemFolder);
                foreach (var file in Directory.GetFiles(systemFolder, "*.sqlite"))
                {
                    // Files whose names are not GUIDs are skipped.
                    if (!Guid.TryParse(Path.GetFileNameWithoutExtension(file), out var id))
                        continue;
                    if (_noPurge.TryGetValue(file, out var keep) && keep)
                        continue;
                    // A null access time compares false, so a container whose file is gone is not
                    // removed.
                    if (GetContainerLastAccessTime(id, systemType) < oldest)
                        RemoveContainer(id, systemType);
                }
            }
        }

        public void Dispose()
        {
            // The timer is stopped first so no purge runs while containers are disposed; the files
            // stay on disk.
            _purgeTimer?.Dispose();
            lock (_open)
            {
                foreach (var container in _open.Values)
                    container.Dispose();
                _open.Clear();
            }
        }
    }
}
