/*
 * Manages named blob-storage connection strings for a DispatchLayerRoute: look one up by name,
 * list them, add one or remove one. Every member takes the route, and an addition also carries a
 * storage system id, a container name and a read-only flag.
 */
using DispatchLayer.Contracts.Domain.Blobs;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace DispatchLayer.Contracts.Services
{
    public interface IDispatchLayerBlobConnectionStringService
    {
        Task<BlobConnectionStringDTO> GetConnectionString(string connectionStringName, DispatchLayerRoute route);
        Task<List<BlobConnectionStringDTO>> ListConnectionStrings(DispatchLayerRoute route);
        Task<bool> AddConnectionString(string blobStorageSystemId, string connectionStringName, string connectionString, string containerName, bool isReadOnly, DispatchLayerRoute route);
        Task<bool> RemoveConnectionString(string connectionStringName, DispatchLayerRoute route);
    }
}
