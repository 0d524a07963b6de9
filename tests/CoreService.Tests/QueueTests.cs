/*
 * Exercises the core service's work-queue and manual-queue operations against one shared hosted
 * instance. Each test makes its own work item under a fresh Guid and filters every search and
 * update by that Guid, so tests in the same collection never match each other's rows. The first
 * test takes one item through search, count, a bulk status update, lock, unlock and delete. The
 * second defines a manual step and workflow, moves a batch into that activity, and checks that
 * only one user can take it and when it appears in the manual-queue search.
 */
using System;
using System.Linq;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.WorkItems;
using CoreServiceTypes.Common;
using Xunit;

namespace CoreService.Tests
{
    /// <summary>
    /// Being in the "core service" collection, these tests run one after another against one hosted
    /// service and database, not in parallel.
    /// </summary>
    [Collection("core service")]
    public class QueueTests
    {
        private readonly CoreServiceHosting _hosting;
        private readonly ICoreService _service;

        public QueueTests(CoreServiceHosting hosting)
        {
            _hosting = hosting;
            _service = hosting.CoreService();
        }

        [Fact]
        public void SearchesSetsUnlocksAndDeletesWorkQueueItems()
        {
            var id = Guid.NewGuid();
            _service.CreateWorkItem(id, "queued");
            // The work item id is the only filter given; the last two arguments are a page size of
            // 10 and an offset of 0.
            Assert.Single(_service.SearchWorkQueue(null, null, null, null, null, null, null, null, id, null, null, null, null, null, null, null, null, null, null, null, 10, 0).Data);
            Assert.Equal(1, _service.SearchWorkQueueCount(null, null, null, null, null, null, null, null, id, null, null, null, null, null, null, null, null, null).Data);

            // The id near the end is the filter; the Paused status and the true flag are the
            // values written, read back below as Status and Suspended.
            Assert.True(_service.SetWorkQueue(null, null, null, null, null, null, ItemStatus.Paused, null, null, null, null, true,
                null, null, null, null, null, null, null, null, null, null, id, null, null, null, null, null, null, null, null, null).Data);
            var item = _service.GetWorkQueue(id).Data.Single();
            Assert.Equal(ItemStatus.Paused, item.Status);
            Assert.True(item.Suspended);

            _service.LockBatch(id, true, "alice");
            Assert.NotNull(_service.GetWorkQueue(id).Data.Single().LockWorkerId);
            Assert.Equal(OperationResultState.Success, _service.UnlockWorkQueue(id).State);
            Assert.Null(_service.GetWorkQueue(id).Data.Single().LockWorkerId);
            // Once the item is deleted, GetWorkQueue returns an empty list rather than a failure.
            Assert.Equal(OperationResultState.Success, _service.DeleteWorkQueue(id).State);
            Assert.Empty(_service.GetWorkQueue(id).Data);
        }

        [Fact]
        public void AManualBatchIsTakenByOneUserAtATime()
        {
            var role = _service.GetRole(null, "Activity Processing").Data.Single();
            var step = _service.AddStepDefinitionSerializedParameter(null, 1, "Review", ActivityScope.Default, ActivityType.Manual, null, true, role.Id, "", "", "", false, "").Data;
            Assert.Single(_service.GetManualQueueDefinitions().Data, d => d.Id == step.Id);

            // The new workflow's activity points at the manual step just defined; its Id is
            // written to the queue item below to move the batch into it.
            var review = _service.AddActivityById(_service.AddWorkflow(null, null, "Review", WorkItemType.Batch).Data.Id, null, null, null, 0, step.Id, "", "", null, "").Data;

            var id = Guid.NewGuid();
            _service.CreateWorkItem(id, "manual");
            // a new batch waits in the entry process's action activity
            var inAction = _service.TryGetManualBatch(id, "carol");
            Assert.Null(inAction.Data);
            Assert.Equal("Batch is not waiting in a manual activity or is locked.", inAction.ResultMessages.First().MessageRaw);

            // Moves the batch into the review activity by setting its activity id, again filtered
            // by the batch id.
            _service.SetWorkQueue(null, null, null, review.Id, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null, id, null, null, null, null, null, null, null, null, null);
            var taken = _service.TryGetManualBatch(id, "carol");
            Assert.Equal(OperationResultState.Success, taken.State);
            Assert.Equal("carol", taken.Data.LockedUserToken);
            // While the first user holds the batch, a second user's request returns no data and a
            // non-success state.
            var refused = _service.TryGetManualBatch(id, "dave");
            Assert.Null(refused.Data);
            Assert.NotEqual(OperationResultState.Success, refused.State);
            // The taken batch is not yet found by the manual-queue search; it shows up only after
            // its manual queue fields are written below.
            Assert.Empty(_service.SearchManualQueue(id, null, null, null, null, null, null).Data);

            // Writes the manual queue fields through the data layer on the cluster, bypassing the
            // service, and then searches by activity id: the review activity matches and a random
            // Guid does not.
            var manual = _hosting.Database.Cluster().Payload.TryGetManualItem(id, true, "carol");
            manual.ManualQueueFields = new ManualQueueFieldCollection((WorkItem)manual);
            manual.UpdateManualQueueItem();
            Assert.Single(_service.SearchManualQueue(id, null, null, null, null, null, review.Id).Data);
            Assert.Empty(_service.SearchManualQueue(id, null, null, null, null, null, Guid.NewGuid()).Data);
        }
    }
}
