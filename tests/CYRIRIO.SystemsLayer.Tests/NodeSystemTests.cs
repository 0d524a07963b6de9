/*
 * Tests the event-sourced node system both in memory and in a SQLite container file. Changes are
 * committed as operations that append events, and the last event's hash equals the current state
 * hash. Snapshots are rebuilt by replaying events up to a hash, and a rollback removes the events
 * after a hash. The container-file tests reopen the file through a second cache to read the stored
 * state. They also alter one stored event directly to show that a full replay detects the broken
 * hash chain. A commit that cannot be applied stores nothing.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using CYRIRIO.Systems.Binary.Strategies.Hash;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using CYRIRIO.Systems.Nodes.Domain.Services;
using CYRIRIO.Systems.Nodes.Services;
using Xunit;

namespace CYRIRIO.SystemsLayer.Tests
{
    public class NodeSystemTests
    {
        /// <summary>
        /// Static, so every test in the class uses the same batch and document ids.
        /// </summary>
        private static readonly Guid BatchId = Guid.NewGuid();
        private static readonly Guid DocumentId = Guid.NewGuid();

        // Commits two operations, checks events, groups and a full replay, and rolls the second one back.
        private static async Task<string> _commitReplayAndRollBack(INodeSystem nodes)
        {
            // The first operation adds the batch node and sets its properties, which makes two
            // events in one operation.
            Assert.True(await nodes.CommitChangesAsync(b => b.CreateNewOperation(Guid.NewGuid(), "CreateBatch")
                .AddNewNode("BATCH", Guid.Empty, BatchId)
                .SetupUpdateNodeProperties(BatchId, new PropertyList().SetStringProperty("Name", "first").SetDateTimeProperty("When", DateTime.UtcNow))));
            string createdHash = (await nodes.GetCurrentStateAsync()).Hash;
            // Uses the async overload of CommitChangesAsync. Task.Yield makes the builder continue
            // asynchronously before it adds the document node.
            Assert.True(await nodes.CommitChangesAsync(async b =>
            {
                await Task.Yield();
                b.CreateNewOperation(Guid.NewGuid(), "AddDocument").AddNewNode("DOCUMENT", BatchId, DocumentId);
            }));
            var state = await nodes.GetCurrentStateAsync();
            // Three events exist so far, indexed from 0, so the last index is 2.
            Assert.Equal(2, state.LastEventIndex);
            Assert.NotNull(state.Node.FindNode(DocumentId));

            var events = await nodes.GetEvents();
            Assert.Equal(new[] { 0L, 1L, 2L }, events.Select(e => e.EventIndex));
            Assert.Equal(state.Hash, events.Last().Hash);
            // Groups follow operation order: CreateBatch with 2 events, then AddDocument with 1.
            Assert.Equal(new[] { 2, 1 }, (await nodes.GetEventGroups()).Select(g => g.EventCount));

            // Each HashOccrance selects a state to rebuild by replay: the state after CreateBatch
            // and the current state, returned in that order.
            var replayed = await nodes.GetSnapshotsAsync(new[] { new HashOccrance { Hash = createdHash }, new HashOccrance { Hash = state.Hash } });
            Assert.Equal("first", replayed[0].Node.FindNode(BatchId).Properties.GetStringPropertyValue("Name"));
            Assert.Null(replayed[0].Node.FindNode(DocumentId));
            Assert.NotNull(replayed[1].Node.FindNode(DocumentId));

            string lastHash = state.Hash;
            // Rolling back to the state after CreateBatch drops the AddDocument event and leaves
            // events 0 and 1.
            var rolledBack = await nodes.RollbackToHashOccuranceAsync(new HashOccrance { Hash = createdHash });
            Assert.Equal(createdHash, rolledBack.Hash);
            Assert.Null(rolledBack.Node.FindNode(DocumentId));
            Assert.Equal(2, (await nodes.GetEvents()).Count);
            return lastHash;
        }

        [Fact]
        public async Task NodeTreeInMemory()
        {
            // An in-memory event store with the XXHash strategy for the state hashes.
            var nodes = new NodeSystem(new EventProcessor(), new InMemoryEventStore(), new XXHashBinaryStrategy());
            await _commitReplayAndRollBack(nodes);
        }

        [Fact]
        public async Task NodeTreeInContainerFileReloadsFromItsStateCache()
        {
            using (var host = new SystemsHost())
            {
                var cache = host.Location("Cache");
                await _commitReplayAndRollBack(cache.GetContainer(BatchId, "batch", false).NodeSystem);
                // Fetching the container again for the same id and committing appends a third
                // event after the two that survived the rollback.
                Assert.True(await cache.GetContainer(BatchId, "batch", false).NodeSystem.CommitChangesAsync(b =>
                    b.CreateNewOperation(Guid.NewGuid(), "Rename").SetupUpdateNodeProperties(BatchId, new PropertyList().SetStringProperty("Name", "second"))));
                cache.Dispose();

                // a second process opens the same file: the state comes from the cached state row,
                // and a full replay checks the hash chain
                var env = host.Container.Resolve<Domain.IMAHEnvironment>();
                // Uses the same folder and location name as host.Location("Cache"), so it reads
                // the same container file and reports the same LocationId.
                using (var reopened = new SqliteMAHContainerCache(Path.Combine(host.Folder, "cache"), "Cache", env))
                {
                    Assert.Equal(cache.LocationId, reopened.LocationId);
                    var nodes = (NodeSystem)reopened.GetContainer(BatchId, "batch", false).NodeSystem;
                    Assert.True(await nodes.UpdateNodeStateTable());
                    var state = await nodes.GetCurrentStateAsync();
                    Assert.Equal("second", state.Node.FindNode(BatchId).Properties.GetStringPropertyValue("Name"));
                    // Replaying to the current hash gives LastEventIndex 2, so the file holds
                    // three events: the two left by the rollback plus the rename.
                    Assert.Equal(3, (await nodes.GetSnapshotsAsync(new[] { new HashOccrance { Hash = state.Hash } })).Single().LastEventIndex + 1);
                }
            }
        }

        [Fact]
        public async Task AlteredEventFailsTheHashCheck()
        {
            using (var host = new SystemsHost())
            {
                var cache = host.Location("Cache");
                var nodes = cache.GetContainer(BatchId, "batch", false).NodeSystem;
                await nodes.CommitChangesAsync(b => b.CreateNewOperation(Guid.NewGuid(), "CreateBatch")
                    .AddNewNode("BATCH", Guid.Empty, BatchId)
                    .SetupUpdateNodeProperties(BatchId, new PropertyList().SetStringProperty("Name", "first")));
                cache.Dispose();
                // the closed file refuses further work instead of leaving it waiting
                var late = nodes.GetEvents();
                // WhenAny against a 5-second delay checks that the call finishes instead of
                // waiting. Awaiting the call then shows it failed with ObjectDisposedException.
                Assert.Same(late, await Task.WhenAny(late, Task.Delay(5000)));
                await Assert.ThrowsAsync<ObjectDisposedException>(() => late);

                // The container file sits at cache/batch/<id>.sqlite under the host folder. It is
                // opened directly so a stored event can be changed outside the node system.
                using (var con = new SQLiteConnection($"Data Source={Path.Combine(host.Folder, "cache", "batch", BatchId + ".sqlite")}"))
                {
                    con.Open();
                    using (var cmd = con.CreateCommand())
                    {
                        // Only the property event's parameters contain first, so exactly one row
                        // changes.
                        cmd.CommandText = "UPDATE [NodeEvents] SET [EventParameters] = replace([EventParameters], 'first', 'forged') WHERE [EventParameters] LIKE '%first%'";
                        Assert.Equal(1, cmd.ExecuteNonQuery());
                    }
                }

                var env = host.Container.Resolve<Domain.IMAHEnvironment>();
                using (var reopened = new SqliteMAHContainerCache(Path.Combine(host.Folder, "cache"), "Cache", env))
                {
                    var forged = reopened.GetContainer(BatchId, "batch", false).NodeSystem;
                    // No event has the hash none, so the replay runs to the end and checks every
                    // event's hash along the way. The altered property update is event 1, after
                    // AddNewNode at index 0.
                    var ex = await Assert.ThrowsAsync<Exception>(() => forged.GetSnapshotsAsync(new[] { new HashOccrance { Hash = "none" } }));
                    Assert.StartsWith("Hash Inconsistent after Event 1", ex.Message);
                }
            }
        }

        [Fact]
        public async Task ChangeOfAnUnknownNodeIsRefused()
        {
            var nodes = new NodeSystem(new EventProcessor(), new InMemoryEventStore(), new XXHashBinaryStrategy());
            // Updating the properties of a node that does not exist fails while the event is being
            // applied.
            var ex = await Assert.ThrowsAsync<Exception>(() => nodes.CommitChangesAsync(b =>
                b.CreateNewOperation(Guid.NewGuid(), "Rename").SetupUpdateNodeProperties(Guid.NewGuid(), new PropertyList())));
            Assert.StartsWith("Could not apply Event", ex.Message);
            // The failed commit stored no events.
            Assert.Empty(await nodes.GetEvents());
        }
    }
}
