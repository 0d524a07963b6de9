using System;
using System.Diagnostics;

namespace Capture.Core.Utility
{
    /// <summary>Local time at the resolution of the high-resolution timer, from one process-wide clock.</summary>
    public class PreciseDateTime
    {
        private static readonly PreciseDateTime _instance = new PreciseDateTime();
        private readonly DateTime _start = DateTime.Now;
        private readonly Stopwatch _watch = Stopwatch.StartNew();

        public static PreciseDateTime GetInstance()
        {
            return _instance;
        }

        public DateTime Now => _start.AddTicks(_watch.Elapsed.Ticks);
    }
}
