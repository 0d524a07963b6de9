/*
 * Routes batch container storage operations to a set of container caches, tagging every call with
 * the "batch" system type. The constructor indexes the caches by LocationId and picks one
 * authority location and one cache location from them. The remaining methods read, add, hash,
 * measure or remove containers in one of those two, or in any indexed location by id. Authority
 * reads ask for a locked container while cache reads do not, and the Task-returning methods
 * complete synchronously. Dispose releases every supplied cache, so this service owns them once
 * constructed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Batch.CYRIRIO.Domain.Services;
using CYRIRIO.SystemsLayer;
using CYRIRIO.SystemsLayer.Domain;

namespace Batch.CYRIRIO.Services
{
    public class BatchContainerFileService : IBatchContainerFileService, IDisposable
    {
        private const string SystemType = "batch";

        /// <summary>
        /// Indexed by LocationId; ToDictionary throws ArgumentException if two supplied caches
        /// share an id.
        /// </summary>
        private Dictionary<Guid, IMAHContainerCache> _caches;
        private IMAHContainerCache _authorityLocation;
        private IMAHContainerCache _cacheLocation;

        public BatchContainerFileService(IList<IMAHContainerCache> caches)
        {
            _caches = caches.ToDictionary(c => c.LocationId);
            // FirstOrDefault leaves this null when no cache has LocationType "Authority", so
            // construction succeeds without an authority, but methods using this field need one.
            _authorityLocation = caches.FirstOrDefault(l => l.LocationType == "Authority");
            // First throws InvalidOperationException when no cache has LocationType "Cache", so at
            // least one is required.
            _cacheLocation = caches.First(l => l.LocationType == "Cache");
        }

        public Task<bool> MoveAuthorityContainerToCache(Guid batchId)
        {
            throw new NotImplementedException();
        }

        public Task<bool> AddContainerToCache(Guid batchId, Stream inputStream, string hash)
        {
            var success = _cacheLocation.AddContainerByStream(batchId, SystemType, inputStream, hash);

            return Task.FromResult(success);
        }

        public async Task<bool> IsBatchInCache(Guid batchId)
        {
            return _cacheLocation.ContainsContainer(batchId, SystemType);
        }

        public void Dispose()
        {
            // Disposes each location once, since the dictionary holds one entry per LocationId.
            foreach (var cache in _caches)
            {
                cache.Value.Dispose();
            }
        }

        public Stream GetAuthorityContainerStream(Guid batchId)
        {
            var stream = _authorityLocation.GetContainerStream(batchId, SystemType);
            return stream;
        }

        public Task<string> GetAuthorityContainerHashAsync(Guid batchId)
        {
            return Task.FromResult(_authorityLocation.GetContainerHash(batchId, SystemType, true));
        }

        public Guid GetAuthorityLocationId()
        {
            return _authorityLocation.LocationId;
        }

        public async Task<bool> DoesBatchExist(Guid locationId, Guid batchId)
        {
            // The indexer throws KeyNotFoundException for an unknown id; IsLocationAvailable tests
            // the same key beforehand.
            var location = _caches[locationId];
            return location.ContainsContainer(batchId, SystemType);
        }

        public IMAHContainer GetContainerByLocationId(Guid locationId, Guid batchId, bool createIfNotExists = true)
        {
            // True only when the id is the authority's; with no authority the ?. yields null,
            // which never equals a Guid, so no lock is requested.
            var lockContainer = _authorityLocation?.LocationId == locationId;
            var location = _caches[locationId];
            
            // When createIfNotExists is false a missing container throws; when true the existence
            // check is skipped and GetContainer decides.
            if (!createIfNotExists && !location.ContainsContainer(batchId, SystemType))
                throw new Exception($"Error trying to get batch {batchId}, it does not exist");

            var result = location.GetContainer(batchId, SystemType, lockContainer);

            return result;
        }

        public Task<string> GetCacheContainerHashAsync(Guid batchId)
        {
            return Task.FromResult(_cacheLocation.GetContainerHash(batchId, SystemType, false));
        }

        public Guid GetCacheLocationId()
        {
            return _cacheLocation.LocationId;
        }

        public async Task<bool> IsBatchInAuthority(Guid batchId)
        {
            return _authorityLocation.ContainsContainer(batchId, SystemType);
        }

        public Stream GetCacheContainerStream(Guid batchId)
        {
            var stream = _cacheLocation.GetContainerStream(batchId, SystemType);
            return stream;
        }

        public Task<bool> AddContainerToAuthority(Guid batchId, Stream inputStream, string cacheHash)
        {
            return Task.FromResult(_authorityLocation.AddContainerByStream(batchId, SystemType, inputStream, cacheHash));
        }

        public IMAHContainer GetContainerFromCache(Guid batchId)
        {
            // Passes false for the lock flag, unlike GetContainerFromAuthority, matching
            // GetContainerByLocationId's rule for non-authority locations.
            return _cacheLocation.GetContainer(batchId, SystemType, false);
        }

        public IMAHContainer GetContainerFromAuthority(Guid batchId)
        {
            return _authorityLocation.GetContainer(batchId, SystemType, true);
        }

        public bool IsLocationAvailable(Guid locationId)
        {
            // Reports whether a location id was among the constructor's caches; no container is
            // checked.
            return _caches.ContainsKey(locationId);
        }

        public bool RemoveContainerFromCache(Guid batchId)
        {
            if (_cacheLocation != null)
                return _cacheLocation.RemoveContainer(batchId, SystemType);
            else
                return true;
        }

        public Task RemoveContainerFromAuthorityAsync(Guid batchId, bool force = false)
        {
            _authorityLocation.RemoveContainer(batchId, SystemType);

            return Task.CompletedTask;
        }

        public void SetPurgePreventionForCacheContainer(Guid identifier, bool preventPurge)
        {
            // Argument order here puts SystemType last, unlike the other cache calls.
            _cacheLocation.SetPurgePreventionForContainer(identifier, preventPurge, SystemType);
        }

        public DateTime? GetAuthorityContainerLastAccessTime(Guid identifier)
        {
            return _authorityLocation.GetContainerLastAccessTime(identifier, SystemType);
        }

        public IList<string> GetAllAuthorityContainerIds()
        {
            return _authorityLocation.GetAllContainerIds();
        }

        public long GetAuthorityContainerLength(Guid batchId)
        {
            return _authorityLocation.GetContainerLength(batchId, SystemType);
        }

        public long GetCacheContainerLength(Guid batchId)
        {
            return _cacheLocation.GetContainerLength(batchId, SystemType);
        }
    }
}
