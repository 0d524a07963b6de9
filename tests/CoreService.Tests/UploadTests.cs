/*
 * Uploads a portable batch file to the core service's MTOM endpoint in chunks and checks that the
 * batch service then holds the batch. RunningBatchService, a class fixture, starts the batch
 * service host as a separate mono process and kills it when the class's tests end. PortableBatch
 * writes a batch of two documents with two pages each to a temp file and returns its bytes.
 * UploadInChunks sends those bytes with their MD5 hash, passing each response's append name into
 * the next request. The upload test then finds the work item by name through the monitor and reads
 * the batch's authority projection through the container's batch service factory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Autofac;
using CoreService.Dispatch;
using CoreServiceHost;
using EVVIVO.Portability.Batch;
using EVVIVO.Portability.Contracts;
using Xunit;

namespace CoreService.Tests
{
    /// <summary>DispatchLayerHost, the batch service, on the port that the test settings name (BatchServicePort).</summary>
    public sealed class RunningBatchService : IDisposable
    {
        private readonly Process _process;

        public RunningBatchService()
        {
            // Set in this process as well as in the child's environment block below.
            Environment.SetEnvironmentVariable("kl_processingconfigstoragekey", "core service tests");
            var folder = Path.Combine(Path.GetTempPath(), "coreservice-batches-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DispatchLayerHost.exe")}\" Host=127.0.0.1 Port=17290 " +
                $"\"CacheLocation={Path.Combine(folder, "cache")}\" \"AuthorityLocation={Path.Combine(folder, "authority")}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["kl_processingconfigstoragekey"] = "core service tests";
            _process = Process.Start(start);
            // Construction waits until the host writes its first line of output. The rest is
            // copied to Stream.Null so the redirected pipe is drained and cannot fill and stall
            // the host.
            _process.StandardOutput.ReadLine();
            _process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
        }

        public void Dispose()
        {
            _process.Kill();
            // Waits after Kill so the process has ended before the fixture is gone.
            _process.WaitForExit();
        }
    }

    [Collection("core service")]
    public class UploadTests : IClassFixture<RunningBatchService>
    {
        private readonly CoreServiceHosting _hosting;
        private readonly ICoreServiceMTOMSync _upload;

        /// <summary>
        /// batchService is not stored; asking for it makes xUnit start the batch service before any
        /// test in the class.
        /// </summary>
        public UploadTests(CoreServiceHosting hosting, RunningBatchService batchService)
        {
            _hosting = hosting;
            _upload = hosting.Channel<ICoreServiceMTOMSync>("CoreServiceMTOM");
        }

        private static byte[] PortableBatch(string name)
        {
            // The batch is saved to a uniquely named temp file, which the using block closes
            // before the file is read into memory and deleted.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".klpb");
            using (var batch = new PortableBatch(file))
            {
                batch.Name = name;
                batch.SetMetadata("General", "Customer", "ACME");
                for (var d = 0; d < 2; d++)
                {
                    var document = batch.Documents.Add();
                    document.SetMetadata("Index", "Number", "INV-" + d);
                    // Each document gets one three-byte file ending in its index. Each page gets a
                    // front or back side and one 70000-byte TIFF entry filled with the byte
                    // 10*d+p, that is 0, 1, 10 and 11.
                    document.Files.Add("original.txt", new MemoryStream(new byte[] { 1, 2, (byte)d }), DocumentFileType.Generic);
                    for (var p = 0; p < 2; p++)
                    {
                        var page = document.Pages.Add();
                        page.SetMetadata("Page", "Side", p == 0 ? "front" : "back");
                        page.Files.Add("page.tif", new MemoryStream(Enumerable.Repeat((byte)(10 * d + p), 70000).ToArray()), PageFileType.Image_TIFF);
                    }
                }

                batch.Save();
            }

            var bytes = File.ReadAllBytes(file);
            File.Delete(file);
            return bytes;
        }

        private static string Md5(byte[] bytes)
        {
            // The Base64 text of the MD5 digest of the whole file, which is sent with every chunk.
            using (var md5 = MD5.Create()) return Convert.ToBase64String(md5.ComputeHash(bytes));
        }

        private BatchUploadResponse UploadInChunks(byte[] bytes, string md5, bool identifiable)
        {
            string appendName = null;
            BatchUploadResponse response = null;
            // For a 120000-byte file the offsets are 0, 50000 and 100000, and only the last has
            // offset + 50000 >= 120000, so only the third request completes the upload. A file
            // under 50000 bytes goes in a single completing request.
            const int chunk = 50000;
            for (var offset = 0; offset < bytes.Length; offset += chunk)
            {
                var part = bytes.Skip(offset).Take(chunk).ToArray();
                var last = offset + chunk >= bytes.Length;
                response = identifiable
                    ? _upload.UploadIdentifiableBatch(new IdentifiableBatchUploadRequest(part, md5, last, appendName, "alice", "scanner"))
                    : _upload.UploadBatch(new BatchUploadRequest(part, md5) { CompletesUpload = last, AppendName = appendName });
                // A failed chunk stops the upload, with the service's exception text as the
                // assertion message.
                Assert.True(response.Success, response.Exception);
                appendName = response.AppendName;
            }

            return response;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnUploadedPortableBatchLandsInTheBatchServiceWithItsWorkItem(bool identifiable)
        {
            _upload.Ping();
            var name = "upload-" + Guid.NewGuid().ToString("N");
            var bytes = PortableBatch(name);
            UploadInChunks(bytes, Md5(bytes), identifiable);

            // The batch's unique name finds its work item through the monitor, and the work item
            // id then reads the batch's authority projection.
            var workItem = _hosting.Monitor().GetBatchMonitorData(workitemName: name).Data.Single();
            // The async lock service calls are waited on synchronously, because the test method is
            // not async.
            var lockService = _hosting.Container.Resolve<BatchServiceFactory>().GetBatchLockService().GetAwaiter().GetResult();
            var batch = lockService.ReadAuthorityBatchProjection(workItem.WorkItemId).GetAwaiter().GetResult();
            Assert.Equal(name, batch.Name);
            // Checks that batch, document and page metadata, document order, and one file per
            // document and per page come through, for both request kinds.
            Assert.Equal("ACME", batch.Metadata["General"]["Customer"]);
            Assert.Equal(new[] { "INV-0", "INV-1" }, batch.Documents.Select(d => d.Metadata["Index"]["Number"]).ToArray());
            Assert.All(batch.Documents, d =>
            {
                Assert.Single(d.Files);
                Assert.Equal(new[] { "front", "back" }, d.Pages.Select(p => p.Metadata["Page"]["Side"]).ToArray());
                Assert.All(d.Pages, p => Assert.Single(p.PageFiles));
            });
        }

        [Fact]
        public void AnUploadWhoseHashDoesNotMatchIsRefused()
        {
            var bytes = PortableBatch("bad-" + Guid.NewGuid().ToString("N"));
            // A single completing request whose hash is of other bytes is refused with the exact
            // message "MD5 hash match failed.".
            var response = _upload.UploadIdentifiableBatch(new IdentifiableBatchUploadRequest(bytes, Md5(new byte[] { 1 }), true, null, "alice", "scanner"));
            Assert.False(response.Success);
            Assert.Equal("MD5 hash match failed.", response.Exception);
        }
    }
}
