/*
 * Provides UTC time from the Windows precise system clock call, probing once in the static
 * constructor whether the call exists and exposing the outcome through IsAvailable.
 */
using System;
using System.Runtime.InteropServices;

namespace CYRIRIO.Systems.Nodes.Services
{
    public static class HighResolutionDateTime
    {
        public static bool IsAvailable { get; private set; }

        [DllImport("Kernel32.dll")]
        private static extern void GetSystemTimePreciseAsFileTime(out long filetime);

        public static DateTime UtcNow
        {
            get
            {
                // Callers should check IsAvailable first; without the clock, UtcNow throws instead
                // of falling back.
                if (!IsAvailable)
                {
                    throw new InvalidOperationException("High resolution clock isn't available.");
                }

                GetSystemTimePreciseAsFileTime(out var filetime);
                // The call yields a FILETIME count of 100-nanosecond intervals since 1601 UTC,
                // which FromFileTimeUtc converts directly.
                return DateTime.FromFileTimeUtc(filetime);
            }
        }

        static HighResolutionDateTime()
        {
            try
            {
                GetSystemTimePreciseAsFileTime(out var filetime);
                IsAvailable = true;
            }
            catch (EntryPointNotFoundException)
            {
                // Not running Windows 8 or higher.
                IsAvailable = false;
            }
        }
    }
}
