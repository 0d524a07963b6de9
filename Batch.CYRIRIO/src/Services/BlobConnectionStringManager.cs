/*
 * Keeps named blob connection strings in a concurrent in-memory cache and mirrors the whole cache
 * as one encrypted JSON configuration entry under the Batch scope. Persistence starts only when an
 * encryption key is configured. In that case the constructor loads the stored entry, or writes the
 * current empty cache when no entry exists. Every add and removal rewrites the full entry, and a
 * lookup that misses the cache reloads from storage once before failing.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Batch.CYRIRIO.Domain;
using Batch.CYRIRIO.Domain.Services;
using CYRIRIO.Systems.Binary.Domain;
using Newtonsoft.Json;



namespace Batch.CYRIRIO.Services
{
    public class BlobConnectionStringManager : IBlobConnectionStringManager
	{

		private const string ConnectionStringKey = "BlobConnectionStringManager";
		private const string BatchScope = "Batch";

        private readonly IBatchStorageService _batchStorageService;
		private readonly IConnectionStringManagerSettings _settings;
		private readonly ConcurrentDictionary<string, BlobConnectionString> _cache = new ConcurrentDictionary<string, BlobConnectionString>();

		public BlobConnectionStringManager(IBatchStorageService batchStorageService, IConnectionStringManagerSettings settings)
		{

			_batchStorageService = batchStorageService;
			_settings = settings;

			// With a null key nothing is read or written here, so the cache starts empty.
			if (settings.ConnectionStringEncryptionKey != null)
			{
				if (!_load())
				{
					_save();
				}
			}
		}
        

        /// <summary>
        /// Returns false only when no stored entry exists. Otherwise the decrypted entries are
        /// merged over the cache, so entries deleted from storage but still cached stay in memory.
        /// </summary>
        private bool _load()
		{
			string encrptedData = null;
            if (_batchStorageService.TryGetConfigurationEntry(BatchScope, ConnectionStringKey, out encrptedData))
            {
                var decryptedData =
                    DispatchLayer.Contracts.Utilities.PersistenceEncryption.SimpleDecryptBase64StringWithPassword(
                        (string)encrptedData, _settings.ConnectionStringEncryptionKey);
                var cacheData =
                    JsonConvert.DeserializeObject<Dictionary<string, BlobConnectionString>>(decryptedData);
                foreach (var kvp in cacheData)
                {
                    if (kvp.Value.ContainerName == null)
                    {
                        // Stored entries without a container name default to the batches
                        // container.
                        kvp.Value.ContainerName = "batches";
                    }
                    _cache.AddOrUpdate(kvp.Key, kvp.Value, (k, v) => kvp.Value);
                }

                return true;
            }
		    return false;
		}

        

        private void _save()
		{
			// Copies the concurrent cache into a plain Dictionary snapshot before serializing.
			var s = new Dictionary<string, BlobConnectionString>(_cache);
			var txt = JsonConvert.SerializeObject(s);
			var encryptedText = DispatchLayer.Contracts.Utilities.PersistenceEncryption.SimpleEncryptToBase64WithPassword(txt, _settings.ConnectionStringEncryptionKey);
            _batchStorageService.TrySaveConfigurationEntry(BatchScope, ConnectionStringKey, encryptedText);
		}



		public bool AddConnectionString(string blobStorageSystemId, string connectionStringName, string connectionString, string containerName, bool isReadOnly = false)
		{
			var bcs = new BlobConnectionString()
			{
				BlobStorageSystemId = blobStorageSystemId,
				ConnectionStringName = connectionStringName,
				Value = connectionString,
				IsReadOnly = isReadOnly,
				ContainerName = containerName
			};

			// Entries are keyed by connectionStringName, so adding an existing name replaces it;
			// the method always returns true.
			_cache.AddOrUpdate(connectionStringName, bcs, (k, v) => bcs);
			_save();
			return true;
		}


		public BlobConnectionString GetConnectionString(string connectionStringName)
		{
			BlobConnectionString c;
			// A cache miss triggers a full reload, which picks up entries written to storage since
			// the last load.
			if (!_cache.TryGetValue(connectionStringName, out c))
			{
				_load();
				_cache.TryGetValue(connectionStringName, out c);
			}

			if (c == null)
				throw new KeyNotFoundException("Could not find connection string named " + connectionStringName);

			return c;
		}


		public IEnumerable<BlobConnectionString> ListConnectionStrings() => _cache.Select(kvp => kvp.Value);


		public bool RemoveConnectionString(string connectionStringName)
		{
			BlobConnectionString c = null;
			var r = _cache.TryRemove(connectionStringName, out c);
			// The store is rewritten even when the name was absent; the return value reports
			// whether anything was removed.
			_save();
			return r;
		}
	}
}
