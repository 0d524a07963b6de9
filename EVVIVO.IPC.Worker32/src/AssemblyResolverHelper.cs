using System;
using System.IO;
using System.Reflection;

namespace EVVIVO.IPC.Worker32
{
    internal static class AssemblyResolverHelper
    {
        /// <summary>
        /// Loads Newtonsoft.Json and the worker base assembly from the directory of the DLL given at startup.
        /// </summary>
        internal static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            var name = new AssemblyName(args.Name).Name;
            if (name != "Newtonsoft.Json" && name != "EVVIVO.IPC.WorkerBase")
            {
                // Returning null leaves every other assembly to other handlers or the normal load
                // failure.
                return null;
            }
            var dir = Path.GetDirectoryName(WorkerLauncher.DllPath);
            var sep = Path.DirectorySeparatorChar;
            // LoadFrom throws if the named DLL is absent from that folder.
            return Assembly.LoadFrom($"{dir}{sep}{name}.dll");
        }
    }
}
