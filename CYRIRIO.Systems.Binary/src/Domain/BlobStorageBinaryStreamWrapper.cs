/*
 * Opens a blob from a blob storage system on demand, looking up the named connection string each
 * time a stream is requested. The wrapper holds no stream of its own, so disposing it does nothing
 * and each call to GetStreamAsync asks the storage system for a new stream. ResetPossible is true
 * in that sense, while Reset itself does nothing.
 */
using CYRIRIO.Systems.Binary.Domain.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Binary.Domain
{
    public class BlobStorageBinaryStreamWrapper : IBinaryStreamWrapper
    {
        private readonly string connectionStringName;
        private readonly string containerName;
        private readonly string blobId;
        private readonly IBlobStorageSystem blobStorage;
        private readonly IBlobConnectionStringManager blobConnectionStringManager;

        public BlobStorageBinaryStreamWrapper(string connectionStringName, string containername, string blobId, IBlobStorageSystem blobStorage, IBlobConnectionStringManager blobConnectionStringManager)
        {
            this.connectionStringName = connectionStringName;
            containerName = containername;
            this.blobId = blobId;
            this.blobStorage = blobStorage;
            this.blobConnectionStringManager = blobConnectionStringManager;
        }

        public bool ResetPossible => true;

        public bool CloseOnDispose => false;

        public void Dispose()
        {
        }

        public Task<System.IO.Stream> GetStreamAsync(CancellationToken? ct = null)
        {
            // Resolving the connection string at call time means that a connection string
            // re-registered under the same name with another container is caught by the check
            // below, instead of the read going to the wrong container.
            var connectionStringInfo = blobConnectionStringManager.GetConnectionString(connectionStringName);

            //checking whether container name is still the same.
            if(connectionStringInfo.ContainerName != containerName)
            {
                throw new Exception("Blob container name has changed!");
            }
            
            return blobStorage.GetStreamAsync(connectionStringInfo.ConnectionStringName, blobId, ct);
        }

        public System.IO.Stream GetStreamSync(CancellationToken? ct = null)
        {
            return GetStreamAsync().GetAwaiter().GetResult();
        }

        public void Reset()
        {
        }
    }
}
