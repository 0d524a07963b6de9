/*
 * Starts an IPC host through its Autofac module, registers a barcode worker DLL that runs in a
 * separate worker process, and sends image work to it through IAcceptWork. Response, error and
 * progress callbacks all add to one locked message list. Next<T> polls that list for up to
 * Patience and takes the first message of the wanted type, since callbacks arrive on their own
 * threads in no fixed order. Each test builds a fresh container in the constructor, and Dispose
 * removes the "Barcode" registration before disposing the container. The last test also starts a
 * worker by hand to check that it ends when its parent process does.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Autofac;
using EVVIVO.ImageProcessing.Barcode.Tests;
using EVVIVO.ImageProcessing.IPC.Contracts;
using EVVIVO.IPC.Contracts;
using EVVIVO.IPC.Host.IOC;
using Xunit;

namespace EVVIVO.IPC.Host.Tests
{
    public class IPCHostTests : IDisposable
    {
        /// <summary>
        /// Upper bound for waiting on messages and on worker exit, so a stalled worker fails the
        /// test after 60 seconds instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(60);
        private readonly IContainer _container;
        private readonly MockHost _host;
        /// <summary>
        /// Written from callback threads and read from the test thread; every access locks the list
        /// itself.
        /// </summary>
        private readonly List<object> _messages = new List<object>();

        /// <summary>Starts the host as a program does: through its Autofac module.</summary>
        public IPCHostTests()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<IPCHostAutofacModule>();
            _container = builder.Build();
            // The cast requires the module to register MockHost as IIPCHost; the tests need its
            // WorkerStatuses and RemoveWorkerRegistration.
            _host = (MockHost)_container.Resolve<IIPCHost>();
        }

        public void Dispose()
        {
            _host.RemoveWorkerRegistration("Barcode");
            _container.Dispose();
        }

        /// <summary>Registers outside xunit's synchronization context, which would otherwise wait for the host's pipe loops to end.</summary>
        private void Register(string dllPath)
        {
            var context = SynchronizationContext.Current;
            // Cleared only around the RegisterWorker call and restored right after it.
            SynchronizationContext.SetSynchronizationContext(null);
            _host.RegisterWorker(WorkerConfig.CreateWorkerConfig<ImageProcessingWork, ImageProcessingWorkResponse, ImageProcessingWorkProgress>("Barcode", dllPath));
            SynchronizationContext.SetSynchronizationContext(context);
        }

        private Guid? Send(string path)
        {
            // Returns the id the host gives the work, or null once the registration is removed, as
            // the last test checks; the error handler records the exception and returns
            // WorkerErrorActions.NONE.
            return _container.Resolve<IAcceptWork>().AddWork<ImageProcessingWork, ImageProcessingWorkResponse, ImageProcessingWorkProgress>(
                new ImageProcessingWork(path),
                response => Received(response),
                error => { Received(error); return WorkerErrorActions.NONE; },
                progress => Received(progress));
        }

        private void Received(object message)
        {
            lock (_messages)
            {
                _messages.Add(message);
            }
        }

        /// <summary>The first message of type T that came back; the callbacks run on threads of their own, so the order varies.</summary>
        private T Next<T>()
        {
            var deadline = DateTime.Now + Patience;
            while (DateTime.Now < deadline)
            {
                lock (_messages)
                {
                    // Finding and removing the match under the same lock hands each message out
                    // only once, so repeated calls for the same type return successive messages.
                    var message = _messages.OfType<T>().FirstOrDefault();
                    if (message != null)
                    {
                        _messages.Remove(message);
                        return message;
                    }
                }
                // Polls every 50 ms outside the lock, so callbacks can add messages in the
                // meantime.
                Thread.Sleep(50);
            }
            throw new TimeoutException($"No {typeof(T).Name} came back");
        }

        private Process Worker()
        {
            // Single() throws unless exactly one worker is running for the registration.
            return _host.WorkerStatuses["Barcode"].Single().WorkerProcess;
        }

        [Fact]
        public void WorkerReportsProgressAndReturnsTheBarcodesOfAPage()
        {
            // A DLL path that does not exist fails registration with FileNotFoundException before
            // the real DLL is registered.
            Assert.Throws<FileNotFoundException>(() => Register("missing.dll"));
            Register(typeof(LicensedImageProcessingWorker).Assembly.Location);

            Assert.NotNull(Send(TestPage.Make()));

            // The progress message is awaited first, but because Next searches the whole list, the
            // order in which messages arrive does not matter.
            Next<ImageProcessingWorkProgress>();
            var barcodes = Next<ImageProcessingWorkResponse>().BarcodeResultList;
            Assert.Equal(new[] { "BATCH7", "INV-2024-0042" }, barcodes.Select(b => b.Value).OrderBy(v => v));
            // The BATCH7 barcode lies low on the page, with a Location.Top above 1000.
            Assert.True(barcodes.Single(b => b.Value == "BATCH7").Location.Top > 1000);
        }

        [Fact]
        public void OneWorkerDoesSeveralPiecesOfWorkInARow()
        {
            Register(typeof(LicensedImageProcessingWorker).Assembly.Location);
            var worker = Worker();

            // Three pieces of work are sent at once; they get three distinct ids and produce three
            // responses with two barcodes each.
            var ids = Enumerable.Range(0, 3).Select(i => Send(TestPage.Make())).ToList();

            Assert.Equal(3, ids.Distinct().Count());
            for (var i = 0; i < 3; i++)
            {
                Assert.Equal(2, Next<ImageProcessingWorkResponse>().BarcodeResultList.Count);
            }
            // The same Process object, still running, shows that no new worker was started between
            // the pieces of work.
            Assert.Same(worker, Worker());
            Assert.False(worker.HasExited);
        }

        [Fact]
        public void AnErrorInTheWorkerComesBackWithItsMessage()
        {
            // The worker DLL itself, as a program registers it: the Accusoft stand-in stays unlicensed in its process.
            Register("EVVIVO.ImageProcessing.Worker.dll");

            Send(TestPage.Make());

            Assert.Contains("not licensed", Next<Exception>().Message);
        }

        [Fact]
        public void WorkerEndsWhenTheHostRemovesItOrExits()
        {
            Register(typeof(LicensedImageProcessingWorker).Assembly.Location);
            var worker = Worker();
            _host.RemoveWorkerRegistration("Barcode");
            Assert.True(worker.WaitForExit((int)Patience.TotalMilliseconds));
            // With the registration gone, Send returns null.
            Assert.Null(Send(TestPage.Make()));

            // A worker started with the same arguments by a host process that then ends.
            using (var host = Process.Start("sleep", "60"))
            {
                var exe = Path.Combine(MockHost.GetDirectoryPath(typeof(MockHost).Assembly), "EVVIVO.IPC.Worker64.exe");
                // Builds the worker command line by hand: the request and response pipe names, the
                // worker DLL, the id of the sleep process acting as parent, and the transport, run
                // under mono.
                var args = $"\"{exe}\" KLIpcRequestPipe_orphan KLIpcResponsePipe_orphan \"{typeof(LicensedImageProcessingWorker).Assembly.Location}\" {host.Id} NamedPipe";
                using (var orphan = Process.Start(new ProcessStartInfo("mono", args) { UseShellExecute = false }))
                {
                    // Two seconds to show that the worker stays up while its parent lives; once
                    // the parent is killed, the worker has to exit within Patience.
                    Thread.Sleep(2000);
                    Assert.False(orphan.HasExited);
                    host.Kill();
                    Assert.True(orphan.WaitForExit((int)Patience.TotalMilliseconds));
                }
            }
        }
    }
}
