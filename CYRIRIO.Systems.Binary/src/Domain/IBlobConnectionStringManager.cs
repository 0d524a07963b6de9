/*
 * Keeps named blob connection strings, each tied to a blob storage system ID and a container, and
 * lets callers look one up by name, list them, add them or remove them.
 */
using System.Collections.Generic;

namespace CYRIRIO.Systems.Binary.Domain
{
    public interface IBlobConnectionStringManager
    {
        BlobConnectionString GetConnectionString(string connectionStringName);
        IEnumerable<BlobConnectionString> ListConnectionStrings();
        bool AddConnectionString(string blobStorageSystemId, string connectionStringName, string connectionString, string containerName, bool isReadOnly = false);
        bool RemoveConnectionString(string connectionStringName);
    }
}
