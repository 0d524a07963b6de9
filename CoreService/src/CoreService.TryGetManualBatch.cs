/*
 * Locks a batch for a user when it waits in a manual activity and returns it as an API batch. A
 * fresh transaction id tags the call log and each error message. Cluster.TryGetManualItem does the
 * check; a null result means the batch is not waiting or is locked, and nothing is loaded.
 */
using System;
using CoreServiceTypes.Common;

namespace CoreService
{
    public partial class CoreService : ICoreService
    {
        /// <summary>
        /// Takes a batch that waits in a manual activity and locks it for the user.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.WorkItems.Batch> TryGetManualBatch(Guid batchId, string userToken)
        {
            Guid transactionId = Guid.NewGuid();
            LogWebServiceCall(transactionId, batchId, nameof(TryGetManualBatch), userToken);

            var result = new DataOperationResult<Capture.Core.Data.Api.WorkItems.Batch>();
            try
            {
                if (Cluster.TryGetManualItem(batchId, true, userToken) == null)
                {
                    result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() { MessageRaw = "Batch is not waiting in a manual activity or is locked.", State = OperationResultState.Error }));
                    return result;
                }

                // EnsureBatch runs only after TryGetManualItem returned an item.
                result.Data = Capture.Core.Data.WorkItems.WorkItemUtility.EnsureBatch(Cluster, batchId, userToken);
            }
            catch (Exception error)
            {
                // An exception adds two messages: a fixed summary and the full exception text.
                result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = "Failed to get manual Batch.", State = OperationResultState.Error }));
                result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = error.ToString() }));
            }

            return result;
        }
    }
}
