/*
 * Launches a worker process: it keeps the third command-line argument as a DLL path, has two
 * dependencies load from that DLL's folder, then passes all arguments to the worker builder.
 */
using System;
using System.IO;
using System.Reflection;
using EVVIVO.IPC.WorkerBase;

namespace EVVIVO.IPC.Worker64
{
    internal class WorkerLauncher
    {
        internal static string DllPath;

        static void Main(string[] args)
        {
            DllPath = args[2];
            // Registered before the builder runs, so failed loads reach this handler.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolverHelper.AssemblyResolveHandler;

            WorkerBuilder.BuildAndStartWorker(args);
        }
    }

    static class AssemblyResolverHelper
    {
        internal static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            var requestedAssembly = new AssemblyName(args.Name);
            var assemblyName = requestedAssembly.Name;

            if (assemblyName == "Newtonsoft.Json" || assemblyName == "EVVIVO.IPC.WorkerBase")
            {
                // For a DllPath of C:\w\x.dll, this loads C:\w\Newtonsoft.Json.dll.
                return Assembly.LoadFrom($"{Path.GetDirectoryName(WorkerLauncher.DllPath)}{Path.DirectorySeparatorChar}{assemblyName}.dll");
            }

            // Null means this handler does not resolve other assemblies.
            return null;
        }
    }
}
