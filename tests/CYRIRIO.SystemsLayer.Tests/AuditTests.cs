/*
 * Checks the audit service on a container whose node tree holds one batch node. Audit must be
 * enabled once per id before entries are added. Entries come back in the order they were written,
 * together with their metadata and a hash. Rolling back to an entry's hash restores that node
 * state and records a rollback entry that points at it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Audit.CYRIRIO.Domain.Services;
using Autofac;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using CYRIRIO.SystemsLayer.Domain;
using Xunit;

namespace CYRIRIO.SystemsLayer.Tests
{
    public class AuditTests
    {
        /// <summary>
        /// Commits one operation that sets the batch node's Name property. The test writes an audit
        /// entry after each such commit.
        /// </summary>
        private static Task _rename(IMAHContainer container, Guid batchId, string name) =>
            container.NodeSystem.CommitChangesAsync(b => b.CreateNewOperation(Guid.NewGuid(), "Rename")
                .SetupUpdateNodeProperties(batchId, new PropertyList().SetStringProperty("Name", name)));

        [Fact]
        public async Task AuditEntriesAndRollBack()
        {
            using (var host = new SystemsHost())
            {
                var audit = host.Container.Resolve<IAuditService>();
                var batchId = Guid.NewGuid();
                // The last argument false gives a container that accepts the commits made below.
                var container = host.Location("Cache").GetContainer(batchId, "batch", false);
                // Guid.Empty as the parent places the batch node at the root of the tree.
                await container.NodeSystem.CommitChangesAsync(b => b.CreateNewOperation(Guid.NewGuid(), "CreateBatch").AddNewNode("BATCH", Guid.Empty, batchId));

                // Enabling audit returns the audit record, which starts with no entries.
                Assert.Empty((await audit.EnableAuditAsync(container, batchId)).AuditEntries);
                // A second enable for the same id throws a plain Exception with exactly this
                // message.
                var again = await Assert.ThrowsAsync<Exception>(() => audit.EnableAuditAsync(container, batchId));
                Assert.Equal("Audit is already enabled for this id", again.Message);

                await _rename(container, batchId, "B");
                // The PropertyList becomes the entry's Metadata, which is read back below by the
                // User key.
                await audit.AddAuditEntryAsync(container, batchId, "Edit", "Renamed", "to B", new PropertyList().SetStringProperty("User", "ann"));
                await _rename(container, batchId, "C");
                await audit.AddAuditEntryAsync(container, batchId, "Edit", "Renamed", "to C", new PropertyList().SetStringProperty("User", "bob"));

                var entries = (await audit.GetAuditAsync(container, batchId)).AuditEntries;
                Assert.Equal(new[] { "ann", "bob" }, entries.Select(e => e.Metadata["User"]));

                // back to the state in which the first entry was written
                var rolledBack = await audit.RollBackAsync(container, batchId, entries[0].Hash, "Undo", "back to B", false);
                // After the rollback both entries are gone from AuditEntries. One rollback entry
                // remains, and its PrecedingHash is the first entry's hash.
                Assert.Empty(rolledBack.AuditEntries);
                Assert.Equal(entries[0].Hash, rolledBack.RollbackEntries.Single().PrecedingHash);
                var state = await container.NodeSystem.GetCurrentStateAsync();
                // The node system itself was rolled back, so Name reads B again instead of C.
                Assert.Equal("B", state.Node.FindNode(batchId).Properties.GetStringPropertyValue("Name"));
            }
        }
    }
}
