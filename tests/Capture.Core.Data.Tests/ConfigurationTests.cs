/*
 * Exercises the configuration logic classes against the shared core database. It reads the seeded
 * cluster, designs and versions a workflow, and keeps workers and service endpoints. After
 * writing, each test opens another view with CoreDatabase.Cluster() to show that the change was
 * stored, not only held in the object it changed. Ok, imported statically from ApiAssert, yields a
 * call's result, and Errors yields the failure text the asserts search.
 */
using System;
using System.Linq;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Configuration.Databases;
using Capture.Core.DataLayer;
using Xunit;
using static Capture.Core.Data.Tests.ApiAssert;

namespace Capture.Core.Data.Tests
{
    /// <summary>
    /// Tests in the "core database" collection run one after another and share the CoreDatabase the
    /// constructor receives. Names created here must therefore stay distinct from those in other
    /// tests of the collection.
    /// </summary>
    [Collection("core database")]
    public class ConfigurationTests
    {
        private readonly CoreDatabase _database;

        public ConfigurationTests(CoreDatabase database)
        {
            _database = database;
        }

        [Fact]
        public void OpensTheClusterFromTheSettings()
        {
            // This test depends on seeded data: an "Activity Processing" role and an "Entry
            // Process" whose only activity is "Entry".
            var cluster = _database.Cluster().Payload;

            Assert.Contains(cluster.Roles, r => r.Name == "Activity Processing");
            var entry = cluster.ActivityProcesses.Single(p => p.Name == "Entry Process");
            Assert.Equal("Entry", entry.Activities.Single().Name);
            Assert.NotNull(cluster.Users);
            Assert.NotNull(cluster.ServiceEndpoints);
        }

        [Fact]
        public void DesignsAWorkflowAndChecksItOutAndBackIn()
        {
            var cluster = _database.Cluster();
            var role = Ok(RoleLogic.Add(cluster, 2, 10, "Scanning", 1));
            // role.Id ties the definition to the role just added, and the definition's Id then
            // feeds the activity and the queue column.
            var definition = Ok(ActivityDefinitionLogic.Add(cluster, null, 1, "Scan", ActivityScope.Activity, ActivityType.Manual, null, true, role.Id, "Scan-Pages", "Input", "", false, "", null));
            var process = Ok(ActivityProcessLogic.Add(cluster, null, null, "Scanning", WorkItemType.Batch));
            var activity = Ok(ActivityLogic.Add(cluster, process, null, null, null, null, (short)2, definition.Id, "", ""));
            // This makes the new activity the process's first activity, which the reread at 181
            // confirms through FirstActivityID.
            Ok(ActivityProcessLogic.Set(cluster, process, null, activity.Id, null));
            Ok(ManualQueueColumnLogic.Add(cluster, "Customer", "Customer", "", 0, definition.Id, "String"));
            Ok(CommonScriptLogic.Add(cluster, null, "Write-Output 'hi'", null, null, true, "Greeting"));

            cluster = _database.Cluster();
            var stored = Ok(ActivityProcessLogic.Get(cluster, process.Id)).Single();
            Assert.Equal(activity.Id, stored.FirstActivityID);
            Assert.Equal("Scan", stored.Activities.Single().Name);
            Assert.Equal("Customer", cluster.Payload.ActivityDefinitions.Single(d => d.ID == definition.Id).ManualQueueColumns.Single().InternalName);
            Assert.Contains(cluster.Payload.CommonScripts, s => s.Name == "Greeting");

            // Alice's checkout yields a draft at version 2. Bob's checkout of the same process
            // then fails, and asking Get for version 1 with the last flag true still finds the
            // checked-in version.
            var draft = Ok(ActivityProcessLogic.CheckOut(cluster, stored, null, "alice"));
            Errors(ActivityProcessLogic.CheckOut(_database.Cluster(), null, process.Id, "bob"));
            Assert.Equal(2, draft.Version);
            Assert.Equal(1, Ok(ActivityProcessLogic.Get(_database.Cluster(), null, "Scanning", 1, true)).Single().Version);
            // Undoing the checkout drops the draft, leaving a single process named "Scanning".
            Ok(ActivityProcessLogic.UndoCheckOut(_database.Cluster(), null, draft.Id, "alice"));
            Assert.Single(Ok(ActivityProcessLogic.Get(_database.Cluster(), null, "Scanning")));

            // The copy gets its own id under a new name, and removing it with true leaves no
            // process by that name.
            var copy = Ok(ActivityProcessLogic.Copy(_database.Cluster(), null, process.Id, "Scanning copy", null));
            Ok(ActivityProcessLogic.Remove(_database.Cluster(), null, copy.Id, true));
            Assert.Empty(Ok(ActivityProcessLogic.Get(_database.Cluster(), null, "Scanning copy")));
        }

        [Fact]
        public void KeepsTheTopologyAndTellsWorkersAndEndpointsToRefresh()
        {
            var cluster = _database.Cluster();
            var role = Ok(RoleLogic.Get(cluster, null, "Activity Processing")).Single();
            var worker = Ok(WorkerLogic.Add(cluster, role, (short)2, 5, (short)1, "scanner-1", "CaptureWorker", ""));
            // Adding a worker with the same arguments again fails with an "already exists" error.
            Assert.Contains("already exists", Errors(WorkerLogic.Add(_database.Cluster(), role, (short)2, 5, (short)1, "scanner-1", "CaptureWorker", "")));
            Ok(WorkerLogic.Touch(cluster, worker));
            Ok(WorkerLogic.Sync(cluster, worker));
            var endpoint = Ok(ServiceEndpointLogic.Add(cluster, "core-1", "CoreService", "/tmp"));
            Ok(ServiceEndpointLogic.Sync(cluster, endpoint));

            cluster = _database.Cluster();
            // ActivityThreads reads back as 2, the (short)2 passed when the worker was added.
            Assert.Equal(2, Ok(WorkerLogic.Get(cluster, null, "scanner-1")).Single().ActivityThreads);
            Assert.Equal("CoreService", Ok(ServiceEndpointLogic.Get(cluster, null, "core-1", null)).Single().ServiceName);
            // The Sync calls above leave directives behind: a worker refresh found for
            // "scanner-1", and an endpoint refresh found with a null machine name and false.
            Assert.Contains(SystemDirectiveLogic.Get(cluster.Payload, "scanner-1"), d => d.Action == "refreshworkerconfig");
            Assert.Contains(SystemDirectiveLogic.Get(cluster.Payload, null, false), d => d.Action == "refreshserviceendpointconfig");
            Assert.NotEmpty(Ok(DatabaseInformationLogic.Get(cluster)));

            // The worker is removed through a freshly read copy. The final assert expects no
            // workers at all, so it assumes the shared database holds no other worker.
            Ok(WorkerLogic.Remove(cluster, Ok(WorkerLogic.Get(cluster, null, "scanner-1")).Single()));
            Ok(ServiceEndpointLogic.Remove(cluster, endpoint, null, null));
            Assert.Empty(_database.Cluster().Payload.Workers);
        }
    }
}
