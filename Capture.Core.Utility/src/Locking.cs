/*
 * Guards cache fields and ReaderWriterLocks that belong to the caller. Both are passed by ref, so
 * refreshObject and setObject write straight into the caller's field. refreshObject loads through
 * the loader, using the source given at construction, and returns the cached list. setObject swaps
 * in a list under the writer lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Capture.Core.Utility
{
    /// <summary>
    /// Loads cached lists from a source under reader/writer locks. A list is loaded on first use;
    /// in live mode it is loaded again on every read.
    /// </summary>
    public class Locking<T>
    {
        private readonly T _source;
        private readonly bool _liveMode;

        public Locking(T source, bool liveMode)
        {
            _source = source;
            _liveMode = liveMode;
        }

        public List<X> refreshObject<X>(ref ReaderWriterLock rwLock, ref List<X> cache, Func<T, List<X>> loader)
        {
            rwLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                if (cache == null || _liveMode)
                {
                    // While UpgradeToWriterLock waits, it gives up the reader lock, so other
                    // writers may run before it returns. The cookie restores the reader lock,
                    // which the outer finally then releases.
                    var cookie = rwLock.UpgradeToWriterLock(Timeout.Infinite);
                    try
                    {
                        cache = loader(_source);
                    }
                    finally
                    {
                        rwLock.DowngradeFromWriterLock(ref cookie);
                    }
                }

                return cache;
            }
            finally
            {
                rwLock.ReleaseReaderLock();
            }
        }

        public void setObject<X>(ref ReaderWriterLock rwLock, ref List<X> cache, List<X> value)
        {
            rwLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                cache = value;
            }
            finally
            {
                rwLock.ReleaseWriterLock();
            }
        }
    }
}
