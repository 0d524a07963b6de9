using System;
using System.IO;
using System.Linq;

namespace EVVIVO.IPC.Contracts
{
    public static class NamedPipeHelper
    {
        /// <summary>True while a server of the named pipe is listening on this machine.</summary>
        public static bool NamedPipeExists(string pipeName)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return Directory.GetFiles(@"\\.\pipe\").Contains(@"\\.\pipe\" + pipeName);
            }
            // Elsewhere a pipe server is a Unix socket in the temporary folder.
            return File.Exists(Path.Combine(Path.GetTempPath(), "CoreFxPipe_" + pipeName));
        }
    }
}
