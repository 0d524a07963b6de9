/*
 * Checks that a batch container copies from the cache location to the authority location and back,
 * with a hash passed along with each copy, and that removing a batch clears it from both. A second
 * test copies a document with its page file into another batch and, with remove set, takes it out
 * of the source.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Batch.CYRIRIO.Tests
{
    public class BatchLocationTests
    {
        [Fact]
        public async Task ContainerMovesBetweenAuthorityAndCache()
        {
            using (var host = new BatchHost())
            {
                var files = host.Files;
                var batchId = Guid.NewGuid();
                await host.Batches.CreateBatchAsync(host.Cache, batchId, "scan");
                await host.Batches.AddDocumentAsync(host.Cache, batchId, Guid.NewGuid());

                // The hash of the cache copy goes along with the stream, so the receiving side can
                // check what arrived.
                var hash = await files.GetCacheContainerHashAsync(batchId);
                using (var s = files.GetCacheContainerStream(batchId))
                    Assert.True(await files.AddContainerToAuthority(batchId, s, hash));
                Assert.True(await files.IsBatchInAuthority(batchId));
                Assert.Equal(new[] { batchId.ToString() }, files.GetAllAuthorityContainerIds());
                // Equal lengths show the whole container was copied.
                Assert.Equal(files.GetCacheContainerLength(batchId), files.GetAuthorityContainerLength(batchId));
                var authority = files.GetAuthorityLocationId();
                Assert.Single((await host.Batches.GetBatchAsync(authority, batchId)).Documents);

                // With the cache copy removed, the batch is brought back into the cache from the
                // authority copy, the reverse path.
                Assert.True(files.RemoveContainerFromCache(batchId));
                Assert.False(await files.IsBatchInCache(batchId));
                using (var s = files.GetAuthorityContainerStream(batchId))
                    Assert.True(await files.AddContainerToCache(batchId, s, await files.GetAuthorityContainerHashAsync(batchId)));
                Assert.Single((await host.Batches.GetBatchAsync(host.Cache, batchId)).Documents);
                Assert.NotNull(files.GetAuthorityContainerLastAccessTime(batchId));

                // Removing through the cache location also removes the authority copy, as the next
                // two checks show.
                Assert.True(await host.Batches.RemoveBatchAsync(host.Cache, batchId));
                Assert.False(await files.DoesBatchExist(authority, batchId));
                Assert.False(await files.DoesBatchExist(host.Cache, batchId));
                // With its last argument false, looking up a missing batch throws a plain
                // Exception naming the id.
                var ex = Assert.Throws<Exception>(() => files.GetContainerByLocationId(host.Cache, batchId, false));
                Assert.Equal($"Error trying to get batch {batchId}, it does not exist", ex.Message);
            }
        }

        [Fact]
        public async Task DocumentCopiedToAnotherBatch()
        {
            using (var host = new BatchHost())
            {
                var svc = host.Batches;
                Guid from = Guid.NewGuid(), to = Guid.NewGuid(), doc = Guid.NewGuid(), page = Guid.NewGuid(), file = Guid.NewGuid();
                await svc.CreateBatchAsync(host.Cache, from, "from");
                await svc.CreateBatchAsync(host.Cache, to, "to");
                await svc.AddDocumentAsync(host.Cache, from, doc);
                await svc.AddPageFile_ByStreamAsync(host.Cache, from, doc, page, BatchFileTests.Text("image"), file, 1, Domain.Projections.PageFileType.Origin, fileNameHint: "p.png");

                // remove: true makes this a move, so the source batch ends with no documents.
                var target = await svc.CopyDocumentFromBatchToBatch(host.Cache, from, to, doc, remove: true);
                var copied = target.Documents.Single();
                Assert.Equal(new[] { page }, copied.Pages.Select(p => p.Id));
                // The copied page keeps its page and file ids, and its bytes are readable from the
                // target batch.
                Assert.Equal("image", await BatchFileTests.Read(svc.GetPageFileAsync(host.Cache, to, copied.Id, page, file)));
                Assert.Empty((await svc.GetBatchAsync(host.Cache, from)).Documents);
            }
        }
    }
}
