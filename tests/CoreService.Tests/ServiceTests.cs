/*
 * Covers the core-service operations that are not queue operations: writing and reading logs,
 * reporting the version, running batches of commands, paging batches and jobs in the monitor, and
 * a chunked-upload shim endpoint. Tests share the "core service" fixture and give what they create
 * a fresh Guid or a distinct name so their reads stay apart. The monitor test seeds its jobs
 * through the data-layer logic on the cluster and reads them back through the monitor service. The
 * shim test must register an endpoint folder first, because the shim writes into that endpoint's
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Jobs;
using CoreServiceTypes.Common;
using Xunit;

namespace CoreService.Tests
{
    /// <summary>
    /// Client-side contract for the MTOM shim, declared with the service's namespace and action so
    /// the test can open a channel to it.
    /// </summary>
    [ServiceContract(Namespace = "http://batchvendor.example/MTOM/2006/12")]
    public interface IShimMTOM
    {
        /// <summary>
        /// Writes the first BytesRead bytes of buffer at Offset in FileName; the test below relies
        /// on only that prefix being written.
        /// </summary>
        [OperationContract(Action = "http://batchvendor.example/MTOM/2006/12/AppendChunk")]
        void AppendChunk(string FileName, byte[] buffer, long Offset, int BytesRead);
    }

    [Collection("core service")]
    public class ServiceTests
    {
        private readonly CoreServiceHosting _hosting;
        private readonly ICoreService _service;

        public ServiceTests(CoreServiceHosting hosting)
        {
            _hosting = hosting;
            _service = hosting.CoreService();
        }

        [Fact]
        public void WritesAndReadsLogsAndTellsItsVersion()
        {
            var now = DateTime.UtcNow;
            // The read window runs from a minute before to a minute after the insert time, and the
            // entry is picked out by its message because other entries may fall in the same
            // window.
            Assert.Equal(OperationResultState.Success, _service.InsertLogEntry(now, "Error", "disk full", "scanner-pc", "Worker", "Capture", 7, "main").State);
            var entry = _service.GetLogs(now.AddMinutes(-1), now.AddMinutes(1)).Data.Single(l => l.Message == "disk full");
            Assert.Equal(7, entry.Code);
            Assert.Equal(typeof(CoreService).Assembly.GetName().Version.ToString(), _service.GetVersion());
        }

        [Fact]
        public void ProcessesCommandsInOrderAndStopsAtTheFirstErrorWhenAsked()
        {
            var commands = new List<ICommandRequest>
            {
                new AddRoleCommandRequest(1, 100, "Commanded", 1),
                new GetBatchCommandRequest(Guid.NewGuid(), null),
                new GetRoleCommandRequest(null, "Commanded")
            };

            // With stop-on-error set, the GetBatch for an unknown Guid fails, so the role lookup
            // never runs and only two results come back.
            var stopped = _service.ProcessCommands(commands, true);
            Assert.Equal(new[] { OperationResultState.Success, OperationResultState.CriticalError }, stopped.Select(r => r.OperationResult.State).ToArray());

            // Without stop-on-error, the same failing command is followed by the role lookup,
            // which finds the role added in the first run; the second result is cast to
            // GetRoleCommandResult.
            var all = _service.ProcessCommands(commands.Skip(1).ToList(), false);
            Assert.Equal(2, all.Count);
            Assert.Equal("Commanded", ((GetRoleCommandResult)all[1]).OperationResult.Data.Single().Name);
        }

        [Fact]
        public void TheMonitorPagesBatchesAndJobs()
        {
            var id = Guid.NewGuid();
            _service.CreateWorkItem(id, "monitored");
            _service.LockBatch(id, true, "erin");
            var monitor = _hosting.Monitor();
            // The batch monitor reports the user who locked the batch as WorkItemUser.
            var batches = monitor.GetBatchMonitorData(workitemId: id).Data;
            Assert.Equal("erin", batches.Single().WorkItemUser);
            Assert.NotNull(monitor.GetJobMonitorData().Data);

            var cluster = _hosting.Database.Cluster();
            var script = JobScriptLogic.Add(cluster, "Monitored", "Write-Output 1", "Monitored", JobType.Maintenance, JobScope.Cluster, "", null, false, false).Payload;
            var schedule = JobScheduleLogic.Add(cluster, "Monitored", "Monitored", null, "", false).Payload;
            foreach (var name in new[] { "monitored-1", "monitored-2" })
                Assert.NotNull(ScheduledJobLogic.Add(cluster, script, null, null, name, schedule, "Monitored job", DateTime.UtcNow, null, null, "", null, true, null, false).Payload);
            // Both scheduled jobs were added with this value; with a page size of 1 the single
            // page record still counts both in TotalItems.
            Assert.Equal(2, monitor.GetJobMonitorData(jobScriptName: "Monitored job", pageSize: 1).Data.Single().TotalItems);
            Assert.Equal("hello", monitor.Echo("hello").Data);
        }

        [Fact]
        public void TheMTOMShimAppendsChunksInTheEndpointsTempDirectory()
        {
            var folder = Path.Combine(Path.GetTempPath(), "shim-" + Guid.NewGuid().ToString("N"));
            Assert.Equal(OperationResultState.Success, _service.AddServiceEndpointExplicit(Environment.MachineName, "Shim", folder).State);
            var shim = _hosting.Channel<IShimMTOM>("MTOM");
            // The first call sends four bytes but a BytesRead of 3, so only 1, 2, 3 are written;
            // the second writes 4, 5 at offset 3, giving five bytes in all.
            shim.AppendChunk("upload.bin", new byte[] { 1, 2, 3, 9 }, 0, 3);
            shim.AppendChunk("upload.bin", new byte[] { 4, 5 }, 3, 2);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes(Path.Combine(folder, "upload.bin")));
            // Writing at offset 2 into the five-byte file is refused with a fault, and so is a
            // file name that leads out of the endpoint folder.
            Assert.Throws<FaultException>(() => shim.AppendChunk("upload.bin", new byte[] { 6 }, 2, 1));
            Assert.Throws<FaultException>(() => shim.AppendChunk("../outside.bin", new byte[] { 6 }, 0, 1));
        }
    }
}
