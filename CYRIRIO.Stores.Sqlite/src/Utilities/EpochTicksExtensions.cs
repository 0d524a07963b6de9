using System;

namespace CYRIRIO.Stores.Sqlite.Utilities
{
    /// <summary>
    /// Dates as stored in container files: 100 ns ticks since 1970-01-01 UTC, so that a date reads back exactly as written
    /// (event hashes include the ticks of the date).
    /// </summary>
    public static class EpochTicksExtensions
    {
        private static readonly long EpochTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

        public static long ToEpochTicksMS(this DateTime value)
        {
            return value.ToUniversalTime().Ticks - EpochTicks;
        }

        public static DateTime FromEpochTicks(this long value)
        {
            return new DateTime(value + EpochTicks, DateTimeKind.Utc);
        }
    }
}
