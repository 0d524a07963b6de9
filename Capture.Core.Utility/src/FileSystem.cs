/*
 * Wraps file deletion and stream opening in one generic retry loop. The delete returns a throwaway
 * true only so that it fits the Func-based loop.
 */
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace Capture.Core.Utility
{
    /// <summary>
    /// File operations that retry while another process holds the file
    /// (appSettings FileHandleRetryCount and FileHandleRetrySleepMilliseconds).
    /// </summary>
    public static class FileSystem
    {
        public static void DeleteFileRetry(string path)
        {
            Retry(() =>
            {
                File.Delete(path);
                return true;
            });
        }

        public static FileStream OpenFileStreamRetry(string path, FileMode mode, FileAccess access)
        {
            return Retry(() => new FileStream(path, mode, access));
        }

        private static T Retry<T>(Func<T> operation)
        {
            // The settings are read on every call. Missing keys fall back to 5 retries and 100 ms.
            // A non-numeric value makes int.Parse throw FormatException before any attempt is
            // made.
            var retries = int.Parse(ConfigurationManager.AppSettings["FileHandleRetryCount"] ?? "5");
            var sleep = int.Parse(ConfigurationManager.AppSettings["FileHandleRetrySleepMilliseconds"] ?? "100");
            // The filter lets attempts 0 through retries-1 sleep and try again. With the default
            // 5, the sixth attempt rethrows its IOException to the caller. Exceptions other than
            // IOException are never caught.
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    return operation();
                }
                catch (IOException) when (attempt < retries)
                {
                    Thread.Sleep(sleep);
                }
            }
        }
    }
}
