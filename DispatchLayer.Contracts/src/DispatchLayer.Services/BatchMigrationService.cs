/*
 * Declares one asynchronous operation that takes a source BatchToken plus target lock and batch
 * services and a target connection-string name, and returns a BatchToken.
 */
using Batch.CYRIRIO.Services;
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Services;
using System.Threading.Tasks;

namespace DispatchLayer.Services
{
    public interface IBatchMigrationService
    {
        Task<BatchToken> MigrateBatch(IDispatchLayerLockService targetLock, IDispatchLayerBatchService targetBatchService, BatchToken sourceToken, string targetConnectionStringName);
    }
}
