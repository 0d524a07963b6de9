/*
 * Runs one barcode job through the IPC host: it registers a worker named Barcode backed by a
 * worker DLL, queues one request, and blocks the main thread on an event until the response or
 * error callback fires. The exit code comes from whichever callback runs: 0 after a response, 1
 * after an error.
 */
using System;
using System.IO;
using System.Threading;
using Autofac;
using EVVIVO.ImageProcessing.IPC.Contracts;
using EVVIVO.IPC.Contracts;
using EVVIVO.IPC.Host;
using EVVIVO.IPC.Host.IOC;

namespace ImageProcessingHost
{
    /// <summary>
    /// Starts the IPC host with a worker for ImageProcessingWorker, sends it the path of an image,
    /// prints the barcodes that come back and stops the worker.
    /// </summary>
    internal class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: mono ImageProcessingHost.exe <image file>");
                return 2;
            }

            var builder = new ContainerBuilder();
            // The module supplies the IIPCHost and IAcceptWork resolved below.
            builder.RegisterModule<IPCHostAutofacModule>();
            using (var container = builder.Build())
            {
                var host = container.Resolve<IIPCHost>();
                // The three type arguments must match those the worker class in the DLL declares
                // on its contract base, since the worker process finds the worker by them.
                host.RegisterWorker(WorkerConfig.CreateWorkerConfig<ImageProcessingWork, ImageProcessingWorkResponse, ImageProcessingWorkProgress>("Barcode", "EVVIVO.ImageProcessing.Worker.dll"));

                var done = new ManualResetEventSlim();
                var exitCode = 0;
                // The image path is made absolute so it does not depend on the worker process's
                // current directory.
                container.Resolve<IAcceptWork>().AddWork<ImageProcessingWork, ImageProcessingWorkResponse, ImageProcessingWorkProgress>(
                    new ImageProcessingWork(Path.GetFullPath(args[0])),
                    response =>
                    {
                        Console.WriteLine($"{response.BarcodeResultList.Count} barcode(s):");
                        foreach (var barcode in response.BarcodeResultList)
                        {
                            Console.WriteLine($"{barcode.Type}\t{barcode.Value}\tat {barcode.Location}");
                        }
                        done.Set();
                    },
                    error =>
                    {
                        Console.WriteLine($"The worker failed: {error?.Message}");
                        // Set before done.Set, so Main reads 1 once Wait returns.
                        exitCode = 1;
                        done.Set();
                        return WorkerErrorActions.NONE;
                    },
                    progress => { });
                done.Wait();

                host.RemoveWorkerRegistration("Barcode");
                return exitCode;
            }
        }
    }
}
