/*
 * Pairs a SemaphoreSlim of max slots with a queue of completion sources. A caller awaits the
 * source it queued, and Release hands a slot back, which lets the next queued caller through.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace CYRIRIO.Common
{
    /// <summary>
    /// An async semaphore that lets its waiters in the order in which they came.
    /// </summary>
    public class SemaphoreQueue
    {
        private readonly SemaphoreSlim _semaphore;
        private readonly ConcurrentQueue<TaskCompletionSource<bool>> _queue = new ConcurrentQueue<TaskCompletionSource<bool>>();

        public SemaphoreQueue(int max)
        {
            _semaphore = new SemaphoreSlim(max);
        }

        public Task WaitAsync()
        {
            // RunContinuationsAsynchronously keeps the awaiting caller's code from running inline
            // inside SetResult on the continuation's thread.
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            _queue.Enqueue(tcs);
            // The continuation does not complete this caller's own source. Whichever wait gets a
            // slot dequeues the oldest queued source and completes it, so slots go out in the
            // order WaitAsync was called, even if the semaphore wakes its waiters in another
            // order.
            _semaphore.WaitAsync().ContinueWith(t =>
            {
                if (_queue.TryDequeue(out var next))
                    next.SetResult(true);
            });
            return tcs.Task;
        }

        public void Release()
        {
            _semaphore.Release();
        }
    }
}
