using CYRIRIO.Common.Contracts;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Binary.Domain.Services
{
    /// <summary>
    /// A system that stores and cleans up temporary files for distribution
    /// </summary>
    public interface IBlobStorageSystem
    {
        /// <summary>
        /// the identifier of this blob storage system. Should be a unique identifier
        /// </summary>
        string BlobStorageSystemId { get; }

        /// <summary>
        /// gets the blob ID. If no hint is used, this should be the hash. The method takes size as a parameter to preset blob sizes, 
        /// which is necessary for some blob systems.
        /// </summary>
        /// <param name="hash"></param>
        /// <param name="grouping"></param>
        /// <param name="size"></param>
        /// <param name="mimetype"></param>
        /// <param name="fileNameHint"></param>
        /// <returns></returns>
        string GetBlobId(string hash, string grouping, long size, string mimetype = null, string fileNameHint = null);
        /// <summary>
        /// connectionStringName selects a manager entry. BlobStorageBinaryStreamWrapper passes the
        /// name taken from the resolved entry.
        /// </summary>
        Task<Stream> GetStreamAsync(string connectionStringName, string blobId, CancellationToken? ct = null);
        /// <summary>
        /// The optional leaseId on mutating calls pairs with the lease methods below, for blobs
        /// currently held under a lease.
        /// </summary>
        Task<BlobIdentifier> StoreStreamAsync(string connectionStringName, Stream stream, string blobId, string mimeType = null, string hash = null, CancellationToken? ct = null, string leaseId = null);
        Task<bool> DeleteBlobAsync(string connectionStringName, string blobId, CancellationToken? ct = null, string leaseId = null);
        /// <summary>
        /// Source and target share a single connectionStringName, so a copy stays within one
        /// connection entry.
        /// </summary>
        Task<BlobIdentifier> CopyFileAsync(string connectionStringName, string fromBlobId, string toBlobId, string mimeType = null, CancellationToken? ct = null);
        Task<bool> DeleteBlobsByPrefixAsync(string connectionStringName, string prefix, CancellationToken? ct = null, string leaseId = null);
        Task<IEnumerable<string>> ListBlobsByPrefixAsync(string connectionStringName, string prefix, CancellationToken? ct = null);
        Task<bool> ExistsAsync(string connectionStringName, string blobId);
        Task<string> GetBlobHashAsync(string connectionStringName, string blobId, CancellationToken? ct = null);
        Task SetBlobHash(string connectionStringName, string blobId, string hash, string leaseId);
        /// <summary>
        /// AquireLeaseAsync and RenewLeaseAsync take the caller's leaseId. BreakLeaseAsync takes
        /// none, so it can end a lease whose id is unknown.
        /// </summary>
        Task AquireLeaseAsync(string connectionStringName, string blobId, string leaseId);
        Task BreakLeaseAsync(string connectionStringName, string blobId);
        Task ReleaseLeaseAsync(string connectionStringName, string blobId, string leaseId = null);
        Task RenewLeaseAsync(string connectionStringName, string blobId, string leaseId);
        Task<bool> TryBreakLeaseIfExistsAsync(string connectionStringName, string blobId);
    }
}
