/*
 * Runs the batch service end to end against a local Azurite blob store. It registers a named blob
 * connection string and reads it back through a second manager. It then writes page, document,
 * cluster-folder and batch-level files into that container and reads each one back. Finally it
 * migrates the batch to a second container and deletes the batch's blobs. Every step runs inside
 * one BatchHost built with blobs enabled and shares its cache and resolved services, so later
 * steps depend on the files and names the earlier ones left.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Batch.CYRIRIO.Domain;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Services;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.SystemsLayer.Tests;
using Xunit;

namespace Batch.CYRIRIO.Tests
{
    /// <summary>
    /// xUnit builds a single Azurite fixture for the class; the test itself only reads the static
    /// Azurite.ConnectionString.
    /// </summary>
    public class BatchBlobTests : IClassFixture<Azurite>
    {
        [Fact]
        public async Task FilesInBlobStorageThroughEncryptedConnectionStrings()
        {
            using (var host = new BatchHost(withBlobs: true))
            {
                // The "N" format gives 32 hex digits with no hyphens, so the name is lowercase and
                // fits Azure's container naming rules. Its randomness also keeps runs from sharing
                // a container.
                var name = "batches-" + Guid.NewGuid().ToString("N");
                host.Resolve<IBlobConnectionStringManager>().AddConnectionString("AZURE_BLOB", name, Azurite.ConnectionString, name);
                // The manager persists its entries as JSON under the host folder's storage/Batch.
                // The check that the stored text lacks the account name shows the connection
                // string is not kept in plain form.
                var kept = File.ReadAllText(Path.Combine(host.Folder, "storage", "Batch", "BlobConnectionStringManager.json"));
                Assert.DoesNotContain("devstoreaccount1", kept);
                // A fresh manager over the same storage, with fresh settings, must decrypt the
                // entry back to the exact connection string and list exactly one entry.
                var again = new BlobConnectionStringManager(host.Resolve<IBatchStorageService>(), new BatchHost.Settings());
                Assert.Equal(Azurite.ConnectionString, again.GetConnectionString(name).Value);
                Assert.Equal(name, again.ListConnectionStrings().Single().ContainerName);

                var svc = host.Batches;
                Guid batchId = Guid.NewGuid(), doc = Guid.NewGuid(), page = Guid.NewGuid(), file = Guid.NewGuid();
                await svc.CreateBatchAsync(host.Cache, batchId, "scan");
                await svc.AddDocumentAsync(host.Cache, batchId, doc);
                // Passing connectionStringName routes the bytes to that container, and the stored
                // extension is taken from fileNameHint.
                var batch = await svc.AddPageFile_ByStreamAsync(host.Cache, batchId, doc, page, BatchFileTests.Text("blob page"), file, 1, PageFileType.Origin,
                    fileNameHint: "page.png", connectionStringName: name);
                Assert.Equal(".png", batch.Documents[0].Pages[0].PageFiles[0].Extension);
                var pageFile = await svc.GetPageFileAsync(host.Cache, batchId, doc, page, file);
                // The strategy id shows the page file is read back through blob storage.
                Assert.Equal("BLOBSTORAGE", pageFile.Information.FetchBinaryStrategyId);
                Assert.Equal("blob page", await BatchFileTests.Read(Task.FromResult(pageFile)));

                Guid pdf = Guid.NewGuid();
                batch = await svc.AddDocumentFile_ByStreamAsync(host.Cache, batchId, BatchFileTests.Text("%PDF"), doc, pdf, DocumentFileType.PDF, fileNameHint: "doc.pdf", connectionStringName: name);
                Assert.Equal("%PDF", await BatchFileTests.Read(svc.GetDocumentFileAsync(host.Cache, batchId, doc, pdf)));

                // a file that lies in a cluster folder of the blob storage becomes a page file of a new page
                var blobs = host.Resolve<IBlobStorageSystem>();
                // The blob is written straight into the container, bypassing the batch service,
                // under the key "<batchId>/cluster1/scan.jpg".
                await blobs.StoreStreamAsync(name, BatchFileTests.Text("cluster scan"), batchId + "/cluster1/scan.jpg");
                Guid clusterPage = Guid.NewGuid(), clusterFile = Guid.NewGuid();
                // ProxyFunction carries the connection string name, and ClusterFolder plus
                // FileNameHint locate the blob. The result lists the ids of the pages that were
                // created.
                var pages = await svc.AddPageFiles_ByBatchAzureBlobAsync(host.Cache, batchId, doc, new[]
                {
                    new BlobPageFileInput { ProxyFunction = name, ClusterFolder = batchId + "/cluster1", FileNameHint = "scan.jpg", PageId = clusterPage, PageFileId = clusterFile, Index = 2, Type = PageFileType.Image_JPEG }
                });
                Assert.Equal(new[] { clusterPage }, pages);
                // Here the file is read by its page file type rather than by its file id.
                Assert.Equal("cluster scan", await BatchFileTests.Read(svc.GetPageFileAsync(host.Cache, batchId, doc, clusterPage, PageFileType.Image_JPEG)));

                // moved to another container, each file leaves its own blob behind
                var other = "moved-" + Guid.NewGuid().ToString("N");
                host.Resolve<IBlobConnectionStringManager>().AddConnectionString("AZURE_BLOB", other, Azurite.ConnectionString, other);
                // After migrating to the second container, the old key no longer exists while the
                // page still reads the same text, so the content was moved rather than lost.
                await svc.MigrateAllLocationsHash(host.Cache, batchId, true, other);
                Assert.False(await blobs.ExistsAsync(name, batchId + "/cluster1/scan.jpg"));
                Assert.Equal("cluster scan", await BatchFileTests.Read(svc.GetPageFileAsync(host.Cache, batchId, doc, clusterPage, PageFileType.Image_JPEG)));

                // A batch-level blob hangs on no document or page, and it is read back by the id
                // the call returns.
                var blob = await svc.AddBatchBlobAsync(host.Cache, batchId, Guid.NewGuid(), BatchFileTests.Text("batch blob"), name, fileNameHint: "extra.txt");
                Assert.Equal("batch blob", await BatchFileTests.Read(svc.GetBatchBlobAsync(host.Cache, batchId, blob)));
                // This call takes no cache, and the returned BlobId is the blob's key inside the
                // named container.
                var unlocked = await svc.StoreStreamForUnlockedBatch(batchId, BatchFileTests.Text("later"), name, "later.txt", "text/plain", true);
                Assert.True(await blobs.ExistsAsync(name, unlocked.BlobId));

                // The prefix is batchId.ToString(), the same text that started the cluster key, so
                // the empty listing covers the migrated batch's remaining blobs.
                Assert.True(await svc.DeleteBlobsAsync(host.Cache, batchId));
                Assert.Empty(await blobs.ListBlobsByPrefixAsync(name, batchId.ToString()));
            }
        }
    }
}
