/*
 * Exercises the core service's batch operations over its HTTP channel, against the shared hosting
 * fixture that opens the service on a fresh database. Each test makes its own work item under a
 * new Guid, so other tests in the collection cannot touch it. One test walks a batch through
 * creation, locking, editing, committing and unlocking. Two check that deleting a locked batch
 * publishes a "CoreService.{id}.Deleted" message, first on the container's publish-subscribe
 * service and then on a NATS server started for the test. The last checks how an unknown id is
 * reported.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Autofac;
using Capture.Core.Data.Contracts.WorkItems;
using CoreServiceTypes.Common;
using EVVIVO.Events.Contracts;
using EVVIVO.Logging.Contracts;
using KL.PubSub.Contracts;
using KL.PubSub.NATS;
using Xunit;
using static CoreService.Tests.Results;

namespace CoreService.Tests
{
    [Collection("core service")]
    public class BatchTests
    {
        /// <summary>
        /// Kept so tests can reach the container, base address and channel factory, not only the
        /// ready-made service channel.
        /// </summary>
        private readonly CoreServiceHosting _hosting;
        private readonly ICoreService _service;

        public BatchTests(CoreServiceHosting hosting)
        {
            _hosting = hosting;
            _service = hosting.CoreService();
        }

        [Fact]
        public void TakesABatchFromItsWorkItemThroughLocksEditsAndCommit()
        {
            // Creating the work item is what makes the batch readable. GetBatch with a null user
            // token reads it without a lock. A new batch is Created and already sits in an
            // activity.
            var id = Guid.NewGuid();
            Ok(_service.CreateWorkItem(id, "batch-1"));
            var batch = _service.GetBatch(id, null).Data;
            Assert.Equal(ItemStatus.Created, batch.Status);
            Assert.NotNull(batch.Activity);

            Ok(_service.LockBatch(id, true, "alice"));
            // A second user token cannot lock a batch the first one holds; only a non-success
            // state is required, not a particular one.
            Assert.NotEqual(OperationResultState.Success, _service.LockBatch(id, true, "bob").State);
            Ok(_service.KeepBatchAlive(id, "alice"));
            Assert.Equal("alice", _service.GetBatch(id, "alice").Data.LockedUserToken);

            // SetBatch is given a fresh read taken with the holder's token and moves the batch to
            // Paused, with a date one day ahead.
            Ok(_service.SetBatch(_service.GetBatch(id, "alice").Data, ItemStatus.Paused, null, DateTime.UtcNow.AddDays(1), "alice", null, null, null));
            Assert.Equal(ItemStatus.Paused, _service.GetBatch(id, "alice").Data.Status);
            Ok(_service.SaveBatch(_service.GetBatch(id, "alice").Data, "alice"));
            Ok(_service.CommitBatch(id, "alice"));
            // After commit the batch no longer has a current activity.
            Assert.Null(_service.GetBatch(id, "alice").Data.Activity);
            Ok(_service.UnlockBatch(id, true, true, "alice", false));
            // Once unlocked, the former holder's SetBatch on a freshly read batch is refused, so
            // edits need a held lock.
            Assert.NotEqual(OperationResultState.Success, _service.SetBatch(_service.GetBatch(id, null).Data, ItemStatus.Active, null, null, "alice", null, null, null).State);
        }

        [Fact]
        public void DeletingABatchTellsTheInMemorySubscribers()
        {
            var id = Guid.NewGuid();
            var heard = new ManualResetEventSlim();
            // Subscribes to the subject carrying this batch's id, and the handler also compares
            // the published Guid. The subscription is disposed at the end of the using block.
            using (_hosting.Container.Resolve<IPubSub>().Sub<Guid>($"CoreService.{id}.Deleted", (publisher, batchId) => { if (batchId == id) heard.Set(); }))
            {
                Ok(_service.CreateWorkItem(id, "batch-2"));
                // Deleting with an empty user token, before any lock is taken, must fail and leave
                // the batch for the locked delete below.
                Assert.NotEqual(OperationResultState.Success, _service.DeleteBatch(id, "").State);
                Ok(_service.LockBatch(id, true, "alice"));
                Ok(_service.DeleteBatch(id, "alice"));
                // The handler sets the event, and the test waits up to 5000 ms for it rather than
                // asserting at once.
                Assert.True(heard.Wait(5000));
            }

            Assert.Null(_service.GetBatch(id, null).Data);
        }

        [Fact]
        public void DeletingABatchTellsTheNatsSubscribers()
        {
            // Steps up one port at a time from 14222 until IsFree finds one that a loopback
            // listener can bind.
            var port = 14222;
            while (!CoreServiceHosting.IsFree(port)) port++;
            // The server is started by name, so it is found through the PATH; -a and -p bind it to
            // loopback on the chosen port.
            using (var server = Process.Start(new ProcessStartInfo("nats-server", $"-a 127.0.0.1 -p {port}") { UseShellExecute = false, RedirectStandardError = true }))
            {
                try
                {
                    var url = $"nats://127.0.0.1:{port}";
                    // Retries while the new server is not yet accepting connections. Attempts 0 to
                    // 49 swallow the exception and sleep 100 ms, and the exception from attempt 50
                    // propagates, so it gives up after about five seconds.
                    NATSPubSubService Connect()
                    {
                        for (var attempt = 0; ; attempt++)
                        {
                            try { return new NATSPubSubService(url); }
                            catch (Exception) when (attempt < 50) { Thread.Sleep(100); }
                        }
                    }

                    // Two separate connections, one for the service to publish on and one for
                    // subscribing, so the deletion message has to pass through the server.
                    using (var hostPubSub = Connect())
                    using (var subscriber = Connect())
                    {
                        // A CoreService built by hand around the NATS connection, using the shared
                        // container's router and logger. It is hosted at NatsCoreService under the
                        // fixture's base address, beside the ordinary endpoint.
                        var service = new CoreService("CoreService", hostPubSub, _hosting.Container.Resolve<IEventRouter>(), _hosting.Container.Resolve<ILogger>());
                        var address = new Uri(_hosting.BaseAddress, "NatsCoreService");
                        var host = new ServiceHost(service);
                        host.AddServiceEndpoint(typeof(ICoreService), new BasicHttpBinding(), address);
                        host.Open();

                        var id = Guid.NewGuid();
                        var heard = new ManualResetEventSlim();
                        // Subscribed before the work item is created, so the message cannot be
                        // published before the handler exists.
                        subscriber.Sub<Guid>($"CoreService.{id}.Deleted", (publisher, batchId) => { if (batchId == id) heard.Set(); });
                        var client = _hosting.Channel<ICoreService>("NatsCoreService");
                        Ok(client.CreateWorkItem(id, "batch-3"));
                        Ok(client.LockBatch(id, true, "alice"));
                        Ok(client.DeleteBatch(id, "alice"));
                        Assert.True(heard.Wait(5000));
                        host.Close();
                    }
                }
                finally
                {
                    // Killed in finally, so the server stops even when an assertion or the
                    // connection retries throw.
                    server.Kill();
                }
            }
        }

        [Fact]
        public void AnUnknownBatchComesBackAsAnErrorResult()
        {
            var result = _service.GetBatch(Guid.NewGuid(), null);
            Assert.Null(result.Data);
            // An unknown id yields no data, a CriticalError state and exactly one message
            // containing "does not exist"; Single throws if there are none or several.
            Assert.Equal(OperationResultState.CriticalError, result.State);
            Assert.Contains("does not exist", result.ResultMessages.Single().MessageRaw);
            Assert.NotEqual(OperationResultState.Success, _service.LockBatch(Guid.NewGuid(), true, "alice").State);
        }
    }
}
