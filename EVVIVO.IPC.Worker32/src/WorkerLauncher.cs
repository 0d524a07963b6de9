/*
 * Records the third argument as the DLL path, hooks assembly resolution, then builds and starts
 * the worker.
 */
using EVVIVO.IPC.WorkerBase;
using System;

namespace EVVIVO.IPC.Worker32
{
    internal class WorkerLauncher
    {
        internal static string DllPath;

        private static void Main(string[] args)
        {
            // Must be set before the handler is hooked, because the handler reads it.
            DllPath = args[2];
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolverHelper.AssemblyResolveHandler;
            WorkerBuilder.BuildAndStartWorker(args);
        }
    }
}
