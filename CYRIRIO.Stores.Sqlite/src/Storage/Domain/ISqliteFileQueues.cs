/*
 * Queues that take write and read operations on a container file. Each Enqueue accepts an optional
 * cancellation token and returns a task of a bool.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CYRIRIO.Stores.Sqlite.Storage.Domain
{
    public interface ISqliteFileWriteQueue
    {
        Task<bool> Enqueue(ISqliteFileWriteOperation op, CancellationToken? ct = null);
    }

    public interface ISqliteFileReadQueue
    {
        Task<bool> Enqueue(ISqliteFileReadOperation op, CancellationToken? ct = null);
    }
}
