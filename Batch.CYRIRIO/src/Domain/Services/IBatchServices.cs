/*
 * Contracts around batch storage. IStreamManagementService holds open streams addressed by Guid,
 * and IBatchContainerFileService moves batch containers between the Authority and Cache locations.
 * IBatchLockService hands out and checks lock tokens, IBatchStorageService keeps configuration
 * entries by scope and key, and IBatchLockSignal spreads lock changes to other processes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Batch.CYRIRIO.Services;
using CYRIRIO.SystemsLayer.Domain;

namespace Batch.CYRIRIO.Domain.Services
{
    /// <summary>
    /// Streams kept open for a while, read and written in chunks by their id.
    /// </summary>
    public interface IStreamManagementService : IDisposable
    {
        /// <summary>
        /// The optional batchId associates the stream with a batch, which is the key that
        /// CloseBatchStream takes.
        /// </summary>
        StreamToken AddStream(Stream stream, Guid? batchId = null);
        Stream TakeStreamOwnership(Guid streamId);
        /// <summary>
        /// Positions and lengths are long, so offsets beyond the int range can be addressed.
        /// </summary>
        bool WriteStreamChunk(Guid streamId, long writeAtPosition, byte[] chunk);
        byte[] GetStreamChunk(Guid streamId, long start, long length);
        bool CloseStream(Guid streamId);
        void CloseBatchStream(Guid batchId);
        string GetStreamHash(Guid streamId);
    }

    /// <summary>
    /// The batch containers in the Authority and Cache locations.
    /// </summary>
    public interface IBatchContainerFileService
    {
        Task<bool> MoveAuthorityContainerToCache(Guid batchId);
        /// <summary>
        /// Both Cache and Authority are filled from a stream plus a hash; AddContainerToAuthority
        /// names its hash parameter cacheHash.
        /// </summary>
        Task<bool> AddContainerToCache(Guid batchId, Stream inputStream, string hash);
        Task<bool> IsBatchInCache(Guid batchId);
        Stream GetAuthorityContainerStream(Guid batchId);
        Task<string> GetAuthorityContainerHashAsync(Guid batchId);
        Guid GetAuthorityLocationId();
        Task<bool> DoesBatchExist(Guid locationId, Guid batchId);
        /// <summary>
        /// The one container lookup that takes an arbitrary location id; createIfNotExists defaults
        /// to true.
        /// </summary>
        IMAHContainer GetContainerByLocationId(Guid locationId, Guid batchId, bool createIfNotExists = true);
        Task<string> GetCacheContainerHashAsync(Guid batchId);
        Guid GetCacheLocationId();
        Task<bool> IsBatchInAuthority(Guid batchId);
        Stream GetCacheContainerStream(Guid batchId);
        Task<bool> AddContainerToAuthority(Guid batchId, Stream inputStream, string cacheHash);
        IMAHContainer GetContainerFromCache(Guid batchId);
        IMAHContainer GetContainerFromAuthority(Guid batchId);
        bool IsLocationAvailable(Guid locationId);
        bool RemoveContainerFromCache(Guid batchId);
        /// <summary>
        /// Removal from Cache is synchronous and returns a bool, while removal from Authority is
        /// asynchronous and takes force, which defaults to false.
        /// </summary>
        Task RemoveContainerFromAuthorityAsync(Guid batchId, bool force = false);
        void SetPurgePreventionForCacheContainer(Guid identifier, bool preventPurge);
        DateTime? GetAuthorityContainerLastAccessTime(Guid identifier);
        IList<string> GetAllAuthorityContainerIds();
        long GetAuthorityContainerLength(Guid batchId);
        long GetCacheContainerLength(Guid batchId);
    }

    /// <summary>
    /// Lock tokens of batches.
    /// </summary>
    public interface IBatchLockService
    {
        bool ValidateLockToken(Guid batchId, Guid? lockTokenId, string userToken = "");
        /// <summary>
        /// This overload returns two extra flags through an out Tuple&lt;bool, bool&gt; besides its
        /// bool result; in every lock method userToken defaults to an empty string.
        /// </summary>
        bool ValidateLockToken(Guid batchId, Guid? lockTokenId, out Tuple<bool, bool> tuple, string userToken = "");
        /// <summary>
        /// Returns the token id that ValidateLockToken and RemoveLockToken later take back as
        /// lockTokenId.
        /// </summary>
        Guid AquireLockToken(Guid batchId, string userToken = "");
        bool RemoveLockToken(Guid batchId, Guid? lockTokenId, string userToken = "", bool force = false);
        bool IsLocked(Guid batchId);
        string GetLocker(Guid batchId);
    }

    /// <summary>
    /// Configuration entries of the batch service (locks, connection strings), by scope and key.
    /// </summary>
    public interface IBatchStorageService
    {
        /// <summary>
        /// Each method reports success as a bool, and TryGetConfigurationEntry returns the value
        /// through its out parameter.
        /// </summary>
        bool TryGetConfigurationEntry<T>(string scope, string key, out T value);
        bool TrySaveConfigurationEntry<T>(string scope, string key, T value);
        bool TryDeleteConfigurationEntry(string scope, string key);
    }

    /// <summary>
    /// Tells the lock services of other processes that a batch lock changed.
    /// </summary>
    public interface IBatchLockSignal
    {
        /// <summary>
        /// The handler receives the batch id that is passed to NotifyChange; the registration comes
        /// back as an IDisposable.
        /// </summary>
        IDisposable RegisterChangeHandler(Action<Guid> onChanged);
        void NotifyChange(Guid batchId);
    }
}
