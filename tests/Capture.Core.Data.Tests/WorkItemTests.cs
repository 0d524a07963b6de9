/*
 * Drives work items through the core database. It covers the batch lifecycle with locks and holds,
 * queue searching and upkeep, workers pulling batches through an action and a manual activity, due
 * jobs claimed and completed, and log writes followed by a reset. The *Logic classes take the
 * cluster view and return results that Ok or Errors unwrap. The cluster's Payload serves as the
 * worker's side through GetNextWorkItem, TryGetManualItem and CoreDB. The class shares the "core
 * database" collection, so searches use distinct names and prefixes to stay clear of batches made
 * by other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Capture.Core.Data.Access;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.Jobs;
using Capture.Core.Data.WorkItems;
using Capture.Core.DataLayer;
using EVVIVO.Events;
using EVVIVO.Events.Contracts;
using EVVIVO.Events.Contracts.Domain.Enum;
using EVVIVO.Events.Contracts.Objects;
using Xunit;
using static Capture.Core.Data.Tests.ApiAssert;

namespace Capture.Core.Data.Tests
{
    [Collection("core database")]
    public class WorkItemTests
    {
        private readonly CoreDatabase _database;

        public WorkItemTests(CoreDatabase database)
        {
            _database = database;
        }

        /// <summary>
        /// Single() requires the process name to match exactly one process. The saved batch is
        /// returned so callers use the Id it was stored under.
        /// </summary>
        private Api.WorkItems.Batch NewBatch(string name, string process = "Entry Process")
        {
            var cluster = _database.Cluster();
            var batch = Ok(BatchLogic.New(cluster, Ok(ActivityProcessLogic.Get(cluster, null, process)).Single(), null, name, 30));
            return Ok(BatchLogic.Save(cluster, batch));
        }

        /// <summary>The event router a host gives the cluster: events kept in memory, one provider per collection.</summary>
        private static EventRouter Events()
        {
            return new EventRouter(new IEventRoutingRule[0],
                MemoryEventProvider.ForEveryCollection());
        }

        [Fact]
        public void TakesABatchThroughItsLifeWithAHold()
        {
            var cluster = _database.Cluster();
            var batch = NewBatch("invoices-1");
            var stored = Ok(BatchLogic.Get(cluster, batch.Id)).Single();
            Assert.Equal(ItemStatus.Created, stored.Status);
            Assert.Equal("Entry", stored.Activity.Name);

            // The lock is held by alice, so bob's attempt on a freshly read copy of the same batch
            // fails with "Failed to obtain lock".
            var locked = Ok(BatchLogic.Lock(cluster, stored, true, "alice"));
            Assert.Contains("Failed to obtain lock", Errors(BatchLogic.Lock(cluster, Ok(BatchLogic.Get(cluster, batch.Id)).Single(), true, "bob")));
            var hold = Ok(HoldLogic.Add(cluster, null, "await", "Await documents", "$true", "", TimeSpan.FromMinutes(5)));
            // The batch is put on hold with CallbackHold against the new hold. The reread at 364
            // shows the later Suspend through Unlock calls leave status, hold status and hold id
            // as they were, while clearing the lock timestamp.
            locked = Ok(BatchLogic.Set(cluster, locked, ItemStatus.Hold, null, null, hold.Id, HoldStatus.CallbackHold, null));
            Ok(BatchLogic.Suspend(cluster, locked));
            Ok(BatchLogic.Resume(cluster, locked));
            Ok(BatchLogic.Stop(cluster, locked));
            Ok(BatchLogic.Release(cluster, locked));
            Ok(BatchLogic.Unlock(cluster, locked, true, true));

            stored = Ok(BatchLogic.Get(cluster, batch.Id)).Single();
            Assert.Equal(ItemStatus.Hold, stored.Status);
            Assert.Equal(HoldStatus.CallbackHold, stored.HoldStatus);
            Assert.Equal(hold.Id, stored.HoldId);
            Assert.Null(stored.WorkerLockTimeStamp);
            // Item1 holds the matching rows. Searching by this hold's id finds only this batch,
            // and a random hold id finds none.
            Assert.Equal(batch.Id, Ok(WorkQueueLogic.Search(cluster, holdId: hold.Id)).Item1.Single().ItemId);
            Assert.Empty(Ok(WorkQueueLogic.Search(cluster, holdId: Guid.NewGuid())).Item1);
            // Renaming both holds and reading each one back shows that Set on one hold leaves the
            // other's display name alone.
            var other = Ok(HoldLogic.Add(cluster, null, "other", "Other", "$true", "", TimeSpan.FromMinutes(5)));
            Ok(HoldLogic.Set(cluster, other, null, "Other hold"));
            Ok(HoldLogic.Set(cluster, hold, null, "Await all documents"));
            Assert.Equal("Await all documents", Ok(HoldLogic.Get(cluster, hold.Id)).Single().DisplayName);
            Assert.Equal("Other hold", Ok(HoldLogic.Get(cluster, other.Id)).Single().DisplayName);
            // The hold is removed while the batch still carries its id.
            Ok(HoldLogic.Remove(cluster, null, hold.Id));
            Assert.Empty(Ok(HoldLogic.Get(cluster, hold.Id)));

            var events = Events();
            cluster.Payload.EventRouter = events;
            // The event carries the batch id, and after removing the batch with true the
            // Processing collection holds no events.
            events.WriteEvent(new Dictionary<string, string> { { "batchId", batch.Id.ToString() } }, "processing", "workitem", "update");
            Ok(BatchLogic.Remove(cluster, stored, true));
            Assert.Empty(Ok(BatchLogic.Get(cluster, batch.Id)));
            Assert.Empty(events.QueryEvents(EventCollection.Processing, new EventsQuery()).Result);
        }

        [Fact]
        public void SearchesSetsUnlocksAndDeletesQueueItems()
        {
            var cluster = _database.Cluster();
            var first = NewBatch("queue-a");
            var second = NewBatch("queue-b");

            var found = Ok(WorkQueueLogic.Search(cluster, itemId: first.Id));
            Assert.Equal(1, found.Item2.ItemCount);
            Assert.Equal("queue-a", found.Item1.Single().BatchName);
            // The "queue-" filter matches both batches, so ItemCount is 2. Sorting by BatchName
            // descending with pageSize 1 and pageNumber 0 returns only "queue-b", which shows
            // pages are numbered from 0.
            var page = Ok(WorkQueueLogic.SortableSearch(cluster, "queue-", activityProcessNames: new List<string> { "Entry Process" }, orderByColumn: "BatchName", orderByDirection: "DESC", pageSize: 1, pageNumber: 0));
            Assert.Equal(2, page.Item2.ItemCount);
            Assert.Equal("queue-b", page.Item1.Single().BatchName);
            Assert.Empty(Ok(WorkQueueLogic.SortableSearch(cluster, "queue-", activityProcessNames: new List<string> { "Other" })).Item1);

            // Set returns true when a row was updated and false for an id with no row.
            Assert.True(Ok(WorkQueueLogic.Set(cluster, id: second.Id, status: ItemStatus.Paused)));
            Assert.Equal(ItemStatus.Paused, Ok(WorkQueueLogic.Get(cluster, null, second.Id)).Single().Status);
            Assert.False(Ok(WorkQueueLogic.Set(cluster, id: Guid.NewGuid(), status: ItemStatus.Paused)));
            // Locking with a null user still sets a lock, which UnlockWorkQueueItem then clears
            // from LockWorkerId.
            Ok(BatchLogic.Lock(cluster, Ok(BatchLogic.Get(cluster, second.Id)).Single(), true, null));
            Ok(WorkQueueLogic.UnlockWorkQueueItem(cluster, null, second.Id));
            Assert.Null(Ok(WorkQueueLogic.Get(cluster, null, second.Id)).Single().LockWorkerId);

            cluster.Payload.EventRouter = Events();
            Ok(WorkQueueLogic.DeleteWorkQueueItem(cluster, null, first.Id));
            Ok(BatchLogic.PurgeBatch(cluster, second));
            // Deleting the first item and purging the second leaves neither name in the queue.
            Assert.Empty(Ok(WorkQueueLogic.Get(cluster, "queue-a")).Concat(Ok(WorkQueueLogic.Get(cluster, "queue-b"))));
        }

        [Fact]
        public void AWorkerTakesTheNextItemAndMovesItThroughManualWorkToTheEnd()
        {
            var cluster = _database.Cluster();
            var role = Ok(RoleLogic.Add(cluster, 1, 5, "Invoice workers", 1));
            var scan = Ok(ActivityDefinitionLogic.Add(cluster, null, 1, "Read", ActivityScope.Activity, ActivityType.Action, null, true, role.Id, "Read-Invoice", "", "", false, "", null));
            var verify = Ok(ActivityDefinitionLogic.Add(cluster, null, 1, "Verify", ActivityScope.Activity, ActivityType.Manual, null, true, role.Id, "", "", "", false, "", null));
            Ok(ManualQueueColumnLogic.Add(cluster, "Customer", "Customer", "", 0, verify.Id, "String"));
            var process = Ok(ActivityProcessLogic.Add(cluster, null, null, "Invoices", WorkItemType.Batch));
            // Verifying is added first so that reading can name it as its next activity through
            // verifying.Id. The process then starts at reading.
            var verifying = Ok(ActivityLogic.Add(cluster, process, null, null, null, null, (short)0, verify.Id, "", ""));
            var reading = Ok(ActivityLogic.Add(cluster, process, null, null, verifying.Id, null, (short)0, scan.Id, "", ""));
            Ok(ActivityProcessLogic.Set(cluster, process, null, reading.Id, null));
            var batch = NewBatch("invoice-7", "Invoices");
            var failing = NewBatch("invoice-8", "Invoices");

            var worker = _database.Cluster().Payload;
            // Workers 3 and 4 take the two batches in creation order and each gets them as Active.
            // Worker 5 then finds none left, and the search by worker id shows invoice-7 is held
            // by worker 3.
            var item = worker.GetNextWorkItem(role.Id, 3, Guid.NewGuid());
            Assert.Equal(batch.Id, item.GUID);
            Assert.Equal(ItemStatus.Active, item.Status);
            var other = worker.GetNextWorkItem(role.Id, 4, Guid.NewGuid());
            Assert.Equal(failing.Id, other.GUID);
            Assert.Equal(batch.Id, Ok(WorkQueueLogic.SortableSearch(cluster, "invoice-", workerId: 3)).Item1.Single().ItemId);
            Assert.Null(worker.GetNextWorkItem(role.Id, 5, Guid.NewGuid()));
            // Failing invoice-8 here is what makes ErrorItemCount read 1 at 462.
            other.Error(new Exception("scanner jam"));

            // Committing after switching to the verify activity with Manual status makes the batch
            // a manual queue item.
            item.Activity = worker.AllActivities.Single(a => a.ID == verifying.Id);
            item.Status = ItemStatus.Manual;
            item.Commit();
            // Alice takes the manual item, so bob's attempt returns null.
            var manual = worker.TryGetManualItem(batch.Id, true, "alice");
            Assert.Equal(verifying.Id, manual.Activity.ID);
            Assert.Null(worker.TryGetManualItem(batch.Id, true, "bob"));
            var fields = new ManualQueueFieldCollection((WorkItem)manual);
            // One field at index 0 with value "ACME" is shown in the queue as "0:ACME;", which the
            // delta from 0 reports at 453.
            fields.Add(new ManualQueueField("Customer", "ACME", 0));
            manual.ManualQueueFields = fields;
            manual.UpdateManualQueueItem();

            var delta = _database.Cluster().Payload.GetManualQueueDelta(0);
            var queued = delta.NewItems.Single(i => i.ItemID == batch.Id);
            Assert.Equal("0:ACME;", queued.Display);
            Assert.Contains(queued.ID, delta.ItemIDs);
            // Setting user 12 with the text "ACME Corp" lets a search on "Corp" find that row.
            Assert.True(Ok(ManualQueueLogic.Set(cluster, null, batch.Id, null, null, 12, "ACME Corp", null, null, null, null, null, null, null, null, null)));
            Assert.Equal(12, Ok(ManualQueueLogic.Search(cluster, batch.Id, null, null, null, null, "Corp")).Single().UserID);

            // Releasing and committing removes the batch from the manual queue and from the
            // "invoice-" search, which leaves only the failed batch.
            manual.Status = ItemStatus.Released;
            manual.Commit();
            Assert.Empty(Ok(ManualQueueLogic.Search(cluster, batch.Id)));
            var rest = Ok(WorkQueueLogic.SortableSearch(cluster, "invoice-"));
            Assert.Equal(1, rest.Item2.ErrorItemCount);
            Assert.Equal(failing.Id, rest.Item1.Single().ItemId);
            // UpdateInflightBatches returns true and moves the failed batch to the verify
            // activity, as the reread shows.
            Assert.True(worker.CoreDB.UpdateInflightBatches(process.Id, verifying.Id));
            Assert.Equal(verifying.Id, Ok(WorkQueueLogic.Get(cluster, null, failing.Id)).Single().ActivityId);
            other.Release();
            Ok(ManualQueueLogic.Remove(cluster, null, failing.Id));
        }

        [Fact]
        public void AWorkerRunsTheNextDueJobAndCompletesIt()
        {
            var cluster = _database.Cluster();
            // The job runs on "scanner-9" and became due five minutes ago.
            var script = Ok(JobScriptLogic.Add(cluster, "Purge", "Remove-Batch", "Purge", JobType.System, JobScope.Machine, "", null, false, false));
            var schedule = Ok(JobScheduleLogic.Add(cluster, "Hourly", "Hourly", null, "", true));
            Ok(ScheduledJobLogic.Add(cluster, script, null, null, "purge", schedule, "Purge", DateTime.UtcNow.AddMinutes(-5), null, null, "", "scanner-9", true, null, true));

            var worker = _database.Cluster().Payload;
            // A machine other than "scanner-9" gets no job. Worker 9 on "scanner-9" claims it, and
            // while worker 9 holds it, worker 10 gets nothing.
            Assert.Null(worker.CoreDB.GetNextJob(worker, "scanner-1", "", true, Guid.NewGuid(), 9));
            var job = worker.CoreDB.GetNextJob(worker, "scanner-9", "", true, Guid.NewGuid(), 9);
            Assert.Equal("Remove-Batch", job.ScriptBlock);
            Assert.Null(worker.CoreDB.GetNextJob(worker, "scanner-9", "", true, Guid.NewGuid(), 10));
            // Moving NextRuntime an hour ahead before completing means the job is no longer due
            // afterwards, so the last lookup returns null. Completing also sets LastRun and resets
            // LockedWorkerId to 0.
            job.NextRuntime = DateTime.UtcNow.AddHours(1);
            worker.CoreDB.CompleteJob(job);

            var done = Ok(ScheduledJobLogic.Get(cluster, null, script.Id)).Single();
            Assert.NotNull(done.LastRun);
            Assert.Equal(0, done.LockedWorkerId);
            Assert.Null(worker.CoreDB.GetNextJob(worker, "scanner-9", "", true, Guid.NewGuid(), 9));
        }

        [Fact]
        public void WritesAndReadsLogsAndResetsTheQueues()
        {
            var cluster = _database.Cluster().Payload;
            var now = DateTime.UtcNow;
            cluster.CoreDB.InsertLog(new LogEntry { EntryDate = now, Level = "Info", Message = "started", MachineName = "core-1", ServiceType = "Core", Code = 7 });
            // The entry is found within a window of one minute on either side of its EntryDate.
            var entry = cluster.CoreDB.GetLogEntries(now.AddMinutes(-1), now.AddMinutes(1)).Single(l => l.Message == "started");
            Assert.Equal("core-1", entry.MachineName);
            Assert.Equal(7, entry.Code);

            NewBatch("reset-me");
            // Reset with false clears both the log entries in that window and the queued batch.
            Ok(CoreDbLogic.Reset(_database.Cluster(), false));
            Assert.Empty(cluster.CoreDB.GetLogEntries(now.AddMinutes(-1), now.AddMinutes(1)));
            Assert.Empty(Ok(WorkQueueLogic.Get(_database.Cluster(), "reset-me")));
        }
    }
}
