/*
 * Stores each configuration entry as one JSON file under its scope folder. Reads, writes and
 * deletes are serialized by one lock per instance, so within an instance a read never sees a
 * half-written file.
 */
using System.IO;
using Batch.CYRIRIO.Domain.Services;
using Newtonsoft.Json;

namespace Batch.CYRIRIO.Services
{
    /// <summary>
    /// The configuration entries of the batch service (locks, connection strings) as JSON files, &lt;folder&gt;/&lt;scope&gt;/&lt;key&gt;.json.
    /// </summary>
    public class FileBatchStorageService : IBatchStorageService
    {
        private readonly string _folder;
        private readonly object _sync = new object();

        public FileBatchStorageService(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// Example: folder "cfg", scope "locks" and key "b1" give cfg/locks/b1.json.
        /// </summary>
        private string _path(string scope, string key) => Path.Combine(_folder, scope, key + ".json");

        public bool TryGetConfigurationEntry<T>(string scope, string key, out T value)
        {
            // A missing entry returns false with value left at its default.
            value = default(T);
            var path = _path(scope, key);
            lock (_sync)
            {
                if (!File.Exists(path))
                    return false;
                value = JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
                return true;
            }
        }

        public bool TrySaveConfigurationEntry<T>(string scope, string key, T value)
        {
            var path = _path(scope, key);
            lock (_sync)
            {
                // Creates the scope folder on first save and overwrites any existing file.
                // Failures throw rather than returning false.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonConvert.SerializeObject(value));
                return true;
            }
        }

        public bool TryDeleteConfigurationEntry(string scope, string key)
        {
            var path = _path(scope, key);
            lock (_sync)
            {
                // Deleting a missing entry returns false.
                if (!File.Exists(path))
                    return false;
                File.Delete(path);
                return true;
            }
        }
    }
}
