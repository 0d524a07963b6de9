/*
 * Checks how a container file moves between two locations and how the cache purges idle
 * containers. A container is created in the Cache location and copied to the Authority location
 * through a stream and a hash that must match its content. The copy is compared with the source by
 * hash, length and id, then opened read-only. The purge test uses two cache instances on one
 * folder with different inactivity windows. Only the container with purge prevention survives the
 * purge.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Autofac;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.SystemsLayer.Domain;
using Xunit;

namespace CYRIRIO.SystemsLayer.Tests
{
    public class ContainerCacheTests
    {
        [Fact]
        public async Task ContainerMovesBetweenCacheAndAuthority()
        {
            using (var host = new SystemsHost())
            {
                var cache = host.Location("Cache");
                var authority = host.Location("Authority");
                Assert.NotEqual(cache.LocationId, authority.LocationId);

                var batchId = Guid.NewGuid();
                var container = cache.GetContainer(batchId, "batch", false);
                await container.NodeSystem.CommitChangesAsync(b => b.CreateNewOperation(Guid.NewGuid(), "CreateBatch").AddNewNode("BATCH", Guid.Empty, batchId));
                // Taken after the commit so that it matches the content the stream carries.
                string hash = cache.GetContainerHash(batchId, "batch");

                // Each attempt gets its own stream, because the failed attempt may already have
                // read from the first one. A hash that does not match makes AddContainerByStream
                // return false and leave nothing behind, as the next line checks.
                using (var s = cache.GetContainerStream(batchId, "batch"))
                    Assert.False(authority.AddContainerByStream(batchId, "batch", s, "0000000000000000"));
                Assert.False(authority.ContainsContainer(batchId, "batch"));
                using (var s = cache.GetContainerStream(batchId, "batch"))
                    Assert.True(authority.AddContainerByStream(batchId, "batch", s, hash));

                // The copy's hash, length and id list all match the cached file.
                Assert.Equal(hash, authority.GetContainerHash(batchId, "batch", true));
                Assert.Equal(cache.GetContainerLength(batchId, "batch"), authority.GetContainerLength(batchId, "batch"));
                Assert.Equal(new[] { batchId.ToString() }, authority.GetAllContainerIds());
                var readOnly = authority.GetContainer(batchId, "batch", true);
                Assert.NotNull((await readOnly.NodeSystem.GetCurrentStateAsync()).Node.FindNode(batchId));
                // A container opened read-only refuses commits with InvalidOperationException.
                await Assert.ThrowsAsync<InvalidOperationException>(() => readOnly.NodeSystem.CommitChangesAsync(b => b.CreateNewOperation(Guid.NewGuid(), "Delete").DeleteNode(batchId)));

                Assert.True(cache.RemoveContainer(batchId, "batch"));
                Assert.False(cache.ContainsContainer(batchId, "batch"));
                // After removal the cache reports null for the last access time.
                Assert.Null(cache.GetContainerLastAccessTime(batchId, "batch"));
            }
        }

        [Fact]
        public void PurgeRemovesInactiveContainersUnlessPrevented()
        {
            using (var host = new SystemsHost())
            {
                var env = host.Container.Resolve<IMAHEnvironment>();
                // Uses its own folder and a one-hour inactivity window, so both new containers
                // count as active.
                using (var cache = new SqliteMAHContainerCache(Path.Combine(host.Folder, "purged"), "Cache", env, TimeSpan.FromHours(1)))
                {
                    Guid kept = Guid.NewGuid(), idle = Guid.NewGuid();
                    cache.GetContainer(kept, "batch", false);
                    cache.GetContainer(idle, "batch", false);
                    // kept is marked not to be purged, and idle is not marked.
                    cache.SetPurgePreventionForContainer(kept, true, "batch");
                    cache.PurgeInactiveContainers();
                    // Neither container was idle for an hour, so both remain.
                    Assert.Equal(2, cache.GetAllContainerIds().Count);

                    // A second instance on the same folder with a one-tick window makes every
                    // container count as inactive.
                    using (var later = new SqliteMAHContainerCache(Path.Combine(host.Folder, "purged"), "Cache", env, TimeSpan.FromTicks(1)))
                    {
                        // Prevention is set again through this instance, and the first instance is
                        // disposed before the purge runs.
                        later.SetPurgePreventionForContainer(kept, true, "batch");
                        cache.Dispose();
                        later.PurgeInactiveContainers();
                        // Only idle was removed.
                        Assert.Equal(new[] { kept.ToString() }, later.GetAllContainerIds());
                    }
                }
            }
        }
    }
}
