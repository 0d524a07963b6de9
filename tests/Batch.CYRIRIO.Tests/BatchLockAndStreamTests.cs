/*
 * Covers two services. The batch lock service grants one user a token per batch and keeps it in
 * batch storage, so a second instance sees and releases the same lock. The stream management
 * service holds streams by id, writes and reads them at offsets, hands them over to callers and,
 * through a cleanup timer whose period is set in its constructor, drops streams left unused.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Services;
using Xunit;

namespace Batch.CYRIRIO.Tests
{
    public class BatchLockAndStreamTests
    {
        [Fact]
        public void BatchLocksAreHeldByOneUserAndKeptInStorage()
        {
            using (var host = new BatchHost())
            {
                var locks = host.Resolve<IBatchLockService>();
                var batchId = Guid.NewGuid();
                var token = locks.AquireLockToken(batchId, "ann");
                // Asking again as the same user returns the existing token; another user is
                // refused with an AccessViolationException.
                Assert.Equal(token, locks.AquireLockToken(batchId, "ann"));
                Assert.Throws<AccessViolationException>(() => locks.AquireLockToken(batchId, "bob"));
                Assert.True(locks.ValidateLockToken(batchId, token));
                Assert.False(locks.ValidateLockToken(batchId, Guid.NewGuid(), out var found));
                // For a wrong token on a locked batch the out value is (true, false).
                Assert.Equal(Tuple.Create(true, false), found);
                Assert.Equal("ann", locks.GetLocker(batchId));

                // another process reads the same storage
                var other = new BatchLockService(host.Resolve<IBatchStorageService>());
                Assert.True(other.IsLocked(batchId));
                Assert.False(other.RemoveLockToken(batchId, Guid.NewGuid()));
                // Only the matching token releases the lock; afterwards a fresh instance finds the
                // batch unlocked and no locker is left.
                Assert.True(other.RemoveLockToken(batchId, token));
                Assert.False(new BatchLockService(host.Resolve<IBatchStorageService>()).IsLocked(batchId));
                Assert.Null(other.GetLocker(batchId));
            }
        }

        [Fact]
        public async Task StreamsAreWrittenAndReadInChunksAndKeptAliveWhileUsed()
        {
            using (IStreamManagementService streams = new StreamManagementService(TimeSpan.FromSeconds(2)))
            {
                var batchId = Guid.NewGuid();
                var token = streams.AddStream(new MemoryStream(), batchId);
                Assert.True(streams.WriteStreamChunk(token.StreamId, 0, Encoding.ASCII.GetBytes("hello ")));
                Assert.True(streams.WriteStreamChunk(token.StreamId, 6, Encoding.ASCII.GetBytes("world")));
                // Reading at offset 6 with a count of 100 returns only the 5 bytes that exist.
                Assert.Equal("world", Encoding.ASCII.GetString(streams.GetStreamChunk(token.StreamId, 6, 100)));
                Assert.Equal("5EB63BBBE01EEED093CB22BB8F5ACDC3", streams.GetStreamHash(token.StreamId)); // MD5 of "hello world"

                // Taking ownership hands the stream to the caller, who reads it from its start and
                // disposes it.
                using (var owned = streams.TakeStreamOwnership(token.StreamId))
                    Assert.Equal("hello world", new StreamReader(owned).ReadToEnd());
                var readOnly = streams.AddStream(new MemoryStream(Encoding.ASCII.GetBytes("abc"), false));
                // A stream made non-writable refuses chunks, returning false rather than throwing.
                Assert.False(streams.WriteStreamChunk(readOnly.StreamId, 0, new byte[1]));
                // Reading every 300 ms for 2.4 seconds, past the 2 second period, keeps the stream
                // alive while it is in use.
                for (int i = 0; i < 8; i++)
                {
                    await Task.Delay(300);
                    Assert.Equal("b", Encoding.ASCII.GetString(streams.GetStreamChunk(readOnly.StreamId, 1, 1)));
                }

                var other = streams.AddStream(new MemoryStream(), batchId);
                // Closing the batch's streams takes other with them, so closing it again by id
                // returns false.
                streams.CloseBatchStream(batchId);
                Assert.False(streams.CloseStream(other.StreamId));

                await Task.Delay(5000); // two periods of the cleanup timer
                // Once the stream has been idle past the cleanup period it is gone, and reads
                // throw.
                var ex = Assert.Throws<Exception>(() => streams.GetStreamChunk(readOnly.StreamId, 0, 1));
                Assert.Equal("Could not find stream", ex.Message);
            }
        }
    }
}
