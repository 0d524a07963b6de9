/*
 * Runs the blob storage system against the Azurite emulator that the class fixture supplies. A
 * fresh container name is registered as a named connection string. The test then stores, reads,
 * copies, lists, leases and deletes blobs in that container, each step using what the previous
 * step left. It ends by linking a container-file entry to a blob, so that reading the binary goes
 * through the blob fetch strategy, and then deletes every blob under the prefix.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Binary.Strategies;
using Microsoft.Azure.Storage;
using Xunit;

namespace CYRIRIO.SystemsLayer.Tests
{
    /// <summary>
    /// IClassFixture creates one Azurite instance before this class's tests run and disposes it
    /// after them.
    /// </summary>
    public class AzureBlobStorageTests : IClassFixture<Azurite>
    {
        private static string _read(Stream s) => new StreamReader(s).ReadToEnd();

        [Fact]
        public async Task BlobsInAzureStorage()
        {
            var connectionStrings = new TestBlobConnectionStrings();
            // The N format gives 32 lowercase hex digits without hyphens. The name therefore stays
            // a valid container name and differs on every run.
            string name = "tests-" + Guid.NewGuid().ToString("N");
            // AZURE_BLOB names the storage system. The same string serves as both connection
            // string name and container name, and later calls pass it back as name.
            connectionStrings.AddConnectionString("AZURE_BLOB", name, Azurite.ConnectionString, name);
            using (var host = new SystemsHost(connectionStrings))
            {
                var blobs = host.Container.Resolve<IBlobStorageSystem>();
                // The id is prefix/hash, giving batch1/h1. The length argument 5 does not appear
                // in it.
                var id = blobs.GetBlobId("h1", "batch1", 5);
                Assert.Equal("batch1/h1", id);

                // The hash h1 is supplied by the caller and stored with the blob, as
                // GetBlobHashAsync shows below.
                var stored = await blobs.StoreStreamAsync(name, new MemoryStream(Encoding.ASCII.GetBytes("hello")), id, "text/plain", "h1");
                Assert.Equal(name, stored.ContainerName);
                Assert.True(await blobs.ExistsAsync(name, id));
                Assert.Equal("h1", await blobs.GetBlobHashAsync(name, id));
                Assert.Equal("hello", _read(await blobs.GetStreamAsync(name, id)));

                await blobs.CopyFileAsync(name, id, "batch1/copy");
                // Listing by prefix returns full blob names. Sorting them makes the comparison
                // independent of listing order.
                Assert.Equal(new[] { "batch1/copy", "batch1/h1" }, (await blobs.ListBlobsByPrefixAsync(name, "batch1")).OrderBy(n => n));

                // a leased blob is written only with its lease
                var lease = Guid.NewGuid().ToString();
                await blobs.AquireLeaseAsync(name, id, lease);
                // Deleting the blob while its lease is held, without passing the lease, fails with
                // the storage client's StorageException.
                await Assert.ThrowsAsync<StorageException>(() => blobs.DeleteBlobAsync(name, id));
                await blobs.RenewLeaseAsync(name, id, lease);
                // Changing the hash of a leased blob requires passing the lease id.
                await blobs.SetBlobHash(name, id, "h2", lease);
                Assert.Equal("h2", await blobs.GetBlobHashAsync(name, id));
                await blobs.ReleaseLeaseAsync(name, id, lease);
                await blobs.AquireLeaseAsync(name, id, lease);
                // Breaking the lease reports true because a lease was held. After that the blob
                // can be deleted without a lease id.
                Assert.True(await blobs.TryBreakLeaseIfExistsAsync(name, id));
                Assert.True(await blobs.DeleteBlobAsync(name, id));
                Assert.False(await blobs.ExistsAsync(name, id));

                // a container file refers to a blob and reads it through the blob fetch strategy
                var binaries = host.Location("Cache").GetContainer(Guid.NewGuid(), "batch", false).BinarySystem;
                var fileId = Guid.NewGuid();
                // The entry records the blob's location, its hash h1, the mime type, the file
                // name, the length 5 and the name of the hash strategy.
                await binaries.CommitChangesAsync(b => b.CreateNewOperation(Guid.NewGuid(), "AddBlob")
                    .AddBlobStorageFetchBinary(fileId, new BlobIdentifier { BlobId = "batch1/copy", BlobStorageSystemId = "AZURE_BLOB", ConnectionStringName = name, ContainerName = name }, "h1", "text/plain", "copy.txt", 5, "XXHash"));
                // Filtering GetBinaryInfoAsync by identifier yields exactly this entry. The
                // wrapper then fetches batch1/copy from Azurite.
                using (var wrapper = await binaries.GetStreamWrapper((await binaries.GetBinaryInfoAsync(identifier: fileId)).Single()))
                    Assert.Equal("hello", _read(await wrapper.GetStreamAsync()));

                // Removes batch1/copy, the last blob left under the prefix, so the listing that
                // follows is empty.
                Assert.True(await blobs.DeleteBlobsByPrefixAsync(name, "batch1"));
                Assert.Empty(await blobs.ListBlobsByPrefixAsync(name, "batch1"));
            }
        }
    }
}
