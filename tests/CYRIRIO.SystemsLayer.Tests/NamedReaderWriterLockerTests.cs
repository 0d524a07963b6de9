/*
 * Checks the named reader-writer locker. It hands out one lock per name and lets readers share it.
 * A writer waits until every reader has released, and new readers are held back while the writer
 * holds the lock. Locks of other names are not affected.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Xunit;

namespace CYRIRIO.SystemsLayer.Tests
{
    public class NamedReaderWriterLockerTests
    {
        [Fact]
        public async Task ReadersShareAndTheWriterWaitsForThem()
        {
            var locker = new NamedReaderWriterLocker(new LoggerFactory().CreateLogger("locks"));
            var batchLock = locker.GetLock("batch-1");
            // The same name returns the same lock object, so callers naming one batch contend on
            // one lock.
            Assert.Same(batchLock, locker.GetLock("batch-1"));

            await locker.GetReadLock(batchLock, "read 1");
            await locker.GetReadLock(batchLock, "read 2");
            var write = locker.GetWriteLock(batchLock, "write");
            // The 100 ms delay gives the write request time to complete if it could, yet it must
            // still be pending behind the two readers.
            await Task.Delay(100);
            Assert.False(write.IsCompleted);

            // Read locks are released by lock, not by the label given when they were taken. Both
            // must be released before the writer proceeds.
            locker.ReleaseReadLock(batchLock);
            locker.ReleaseReadLock(batchLock);
            await write;
            var read = locker.GetReadLock(batchLock, "read 3");
            // A lock of another name is granted while batch-1 is held for writing.
            var otherBatch = locker.GetReadLock(locker.GetLock("batch-2"), "other");
            await otherBatch;
            Assert.False(read.IsCompleted);
            locker.ReleaseWriteLock(batchLock);
            await read;
        }
    }
}
