/*
 * ILockRestorationService stores and removes a lock record per batch. Its RestoreLocks receives an
 * ILockRestorationFulfillmentService, whose RestoreLockToBatch returns a BatchToken from a batch
 * id, a user token and the old lock id.
 */
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Services;

using System;
using System.Threading.Tasks;

namespace DispatchLayer.Contracts.Services
{
    public interface ILockRestorationFulfillmentService
    {
        Task<BatchToken> RestoreLockToBatch(Guid batchId, string userToken, Guid oldLockId);
    }


    public interface ILockRestorationService
    {
        Task StoreLock(Guid batchId, Guid lockId, string lockUser, bool isRestoring);
        Task RemoveLock(Guid batchId);
        Task RestoreLocks(ILockRestorationFulfillmentService lockRestorationFulfillment);
    }
}
