/*
 * Exposes batch and work-item operations. Each public method except Ping creates a transaction id,
 * logs the call, hands the work to Cluster, BatchLogic, WorkItemUtility or Cluster.CoreDB, and
 * returns an OperationResult or DataOperationResult whose ResultMessages report failures. The
 * batch-changing calls are DeleteBatch, both SaveBatch overloads and SetBatch. They load the batch
 * through WorkItemUtility.EnsureBatch and act only when the caller's userToken matches the batch's
 * LockedUserToken, ignoring case. LockBatch asks BatchLogic.Lock for a lock, while the other
 * changing calls only check the lock already recorded on the batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using CoreServiceTypes.Common;
using Capture.Core.Data.Api.WorkItems;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.WorkItems;
using KL.PubSub.Contracts;
using ActivityDefinition = Capture.Core.Data.Api.Configuration.ActivityDefinition;
using DispatchLayer;
using Capture.Core.Utility;

namespace CoreService
{
    public partial class CoreService : ICoreService
    {

        /// <summary>
        /// All filters go unchanged to Cluster.GetWorkItems. Any exception becomes one Critical
        /// message with the exception text appended, and Data keeps its default value.
        /// </summary>
        public DataOperationResult<List<IWorkItem>> GetWorkItems(WorkItemType type, Guid? workItemId, string userToken, ItemStatus? status, Guid? activityId, string name = "", bool allVersions = false, int? version = null)
        {
            Guid transactionId = Guid.NewGuid();
            // Other methods pass the batch id as the second argument. There is no single batch
            // here, so the transaction id goes in that position too.
            LogWebServiceCall(transactionId, transactionId, nameof(GetWorkItems), userToken);

            DataOperationResult<List<IWorkItem>> result = new DataOperationResult<List<IWorkItem>>();
            try
            {
                result.Data = Cluster.GetWorkItems(type, workItemId, userToken, status, activityId, name, allVersions, version);
            }
            catch (Exception error)
            {
                result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() {MessageRaw = "Failed to get work item. " + error, State = OperationResultState.Critical}));
            }

            return result;
        }

        /// <summary>
        /// Loads a batch and marks whether this caller may edit it. There is no try/catch here, so
        /// an exception from EnsureBatch leaves this method instead of becoming a result message.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.WorkItems.Batch> GetBatch(Guid batchId, string userToken = null)
        {
            Guid transactionId = Guid.NewGuid();
            LogWebServiceCall(transactionId, batchId, nameof(GetBatch), batchId, userToken);

            DataOperationResult<Capture.Core.Data.Api.WorkItems.Batch> result = new DataOperationResult<Capture.Core.Data.Api.WorkItems.Batch>();

            // The assignment sits inside the test, so a null from EnsureBatch (batch not found)
            // leaves Data null and takes the else branch.
            if ((result.Data = WorkItemUtility.EnsureBatch(Cluster, batchId, userToken)) != null)
            {
                // Writable only when the batch has a non-empty lock token equal to the caller's,
                // ignoring case. For example, LockedUserToken "ABC" with userToken "abc" compares
                // as 0 and gives _ReadOnly false. A null userToken never compares equal to a
                // non-empty lock token, so the Length test is only reached with a non-null
                // userToken.
                if (!String.IsNullOrEmpty(result.Data.LockedUserToken) &&
                     String.Compare(result.Data.LockedUserToken, userToken, true) == 0 &&
                     userToken.Length > 0)
                {
                    result.Data._ReadOnly = false;
                }
                else
                {
                    result.Data._ReadOnly = true;
                }
            }
            else
            {
                // Data is already null here, so the caller gets only this Critical message.
                result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() { MessageRaw = "Failed to get Batch. Batch does not exist in memory.", State = OperationResultState.Critical }));
            }

            return result;
        }

        /// <summary>
        /// Removes a batch the caller has locked, then announces the deletion. An exception from
        /// EnsureBatch is outside the try and leaves the method.
        /// </summary>
        public OperationResult DeleteBatch(Guid batchId, string userToken = null)
        {
            Guid transactionId = Guid.NewGuid();
            LogWebServiceCall(transactionId, batchId, nameof(DeleteBatch), batchId, userToken);

            OperationResult result = new OperationResult();
            
            Capture.Core.Data.Api.WorkItems.Batch batch = WorkItemUtility.EnsureBatch(Cluster, batchId, userToken);
            if (batch != null)
            {
                try
                {
                    // The IsNullOrEmpty guard matters because String.Compare returns 0 for two
                    // nulls. Without it, a null userToken would match a batch whose
                    // LockedUserToken is null.
                    if (!String.IsNullOrEmpty(userToken) && String.Compare(batch.LockedUserToken, userToken, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        BatchLogic.Remove(Cluster, batch, true);
                        // Publishes only after Remove returns without throwing. If Remove fails,
                        // the catch adds messages and no Deleted topic for this batch id is sent.
                        this._corePubSub.Pub<Guid>($"CoreService.{batchId}.Deleted", this.PUB_IDENTIFIER, batchId);
                    }
                    else
                    {
                        result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() { MessageRaw = "User does not have lock.", State = OperationResultState.Critical }));
                    }
                }
                catch (Exception error)
                {
                    // Failures add two Error messages: a short summary first, then the full
                    // exception text.
                    result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = "Failed to delete Batch.", State = OperationResultState.Error }));
                    result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = error.ToString(), State = OperationResultState.Error }));
                }
            }
            else
            {
                result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() { MessageRaw = "Failed to delete Batch. Batch does not exist in memory.", State = OperationResultState.Critical }));
            }

            return result;
        }

        /// <summary>
        /// Returns every batch that BatchLogic.Get yields for the given filters. The first lookup
        /// argument passed to Get is null.
        /// </summary>
        public DataOperationResult<List<Capture.Core.Data.Api.WorkItems.Batch>> GetBatches(Guid? activityId = null, string userToken = null, ItemStatus? status = null)
        {
            Guid transactionId = Guid.NewGuid();
            // The transaction id fills both the subject position and the logged argument, because
            // no single batch is involved.
            LogWebServiceCall(transactionId, transactionId, nameof(GetBatches), transactionId, userToken);

            DataOperationResult<List<Capture.Core.Data.Api.WorkItems.Batch>> res = new DataOperationResult<List<Capture.Core.Data.Api.WorkItems.Batch>>();
            try
            {
                ApiGenerator.Contracts.Objects.ApiReturn<Capture.Core.Data.Api.WorkItems.Batch[]> batches = BatchLogic.Get(Cluster, null, userToken, status, activityId);
                // Data is set to an empty list before the loop. If Payload is null or the loop
                // throws, the caller gets that list, possibly partly filled, together with the
                // error messages.
                res.Data = new List<Capture.Core.Data.Api.WorkItems.Batch>();
                foreach (Capture.Core.Data.Api.WorkItems.Batch batch in batches.Payload)
                {
                    res.Data.Add(batch);
                }
            }
            catch (Exception error)
            {
                res.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = "Failed to get Batches.", State = OperationResultState.Error }));
                res.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = error.ToString(), State = OperationResultState.Error }));
            }

            return res;
        }

        /// <summary>
        /// Converts each configured activity definition into the API ActivityDefinition type, which
        /// is the alias declared among the usings.
        /// </summary>
        public DataOperationResult<List<ActivityDefinition>> GetActivityDefinitions()
        {
            Guid transactionId = Guid.NewGuid();
            LogWebServiceCall(transactionId, Guid.Empty, nameof(GetActivityDefinitions));

            // Starts as null. Both the success path and the catch assign a new result, so the
            // method never returns null.
            DataOperationResult<List<ActivityDefinition>> res = null;
            try
            {
                // The query is lazy and only runs in the foreach below. An entry that is not the
                // concrete Capture.Core.Data.Configuration.ActivityDefinition throws
                // InvalidCastException there, and the catch handles it.
                IEnumerable<Capture.Core.Data.Configuration.ActivityDefinition> activityDefinitionEnumerable =
                    from Capture.Core.Data.Contracts.Configuration.IActivityDefinition activeDef in Cluster.ActivityDefinitions
                    select (Capture.Core.Data.Configuration.ActivityDefinition) activeDef;

                res = new DataOperationResult<List<ActivityDefinition>>();
                res.Data = new List<ActivityDefinition>();

                foreach (Capture.Core.Data.Configuration.ActivityDefinition definition in activityDefinitionEnumerable)
                {
                    res.Data.Add(new ActivityDefinition(definition));
                }
            }
            catch (Exception error)
            {
                // Replaces res entirely, so any definitions already added before the failure are
                // dropped and Data is left at its default.
                res = new DataOperationResult<List<ActivityDefinition>>();
                res.ResultMessages.Add(LogException(transactionId, new OperationResultMessage(){MessageRaw = "Failed to get activity definitions.", State = OperationResultState.Error}));
                res.ResultMessages.Add(LogException(transactionId, new OperationResultMessage(){MessageRaw = error.ToString(), State = OperationResultState.Error}));
            }

            return res;
        }

        /// <summary>
        /// Same conversion as GetActivityDefinitions, but it keeps only definitions whose
        /// ActivityType is Manual.
        /// </summary>
        public DataOperationResult<List<ActivityDefinition>> GetManualQueueDefinitions()
        {
            Guid transactionId = Guid.NewGuid();
            LogWebServiceCall(transactionId, Guid.Empty, nameof(GetManualQueueDefinitions));

            DataOperationResult<List<ActivityDefinition>> result = null;

            try
            {
               // The Manual filter runs before the cast, so only manual entries have to be the
               // concrete configuration type.
               IEnumerable<Capture.Core.Data.Configuration.ActivityDefinition> activityDefinitionEnumerable =
                    from IActivityDefinition activeDef in Cluster.ActivityDefinitions where activeDef.ActivityType == ActivityType.Manual
                    select (Capture.Core.Data.Configuration.ActivityDefinition)activeDef;

                result = new DataOperationResult<List<ActivityDefinition>>();
                result.Data = new List<ActivityDefinition>();

                foreach (Capture.Core.Data.Configuration.ActivityDefinition definition in activityDefinitionEnumerable)
                {
                    result.Data.Add(new ActivityDefinition(definition));
                }
            }
            catch (Exception error)
            {
                // As above, a fresh result discards any partially built list.
                result = new DataOperationResult<List<ActivityDefinition>>();
                result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = "Failed to get ManualQueueSteps.", State = OperationResultState.Error }));
                result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = error.ToString(), State = OperationResultState.Error }));
            }

            return result;
        }

        /// <summary>
        /// highestId is passed straight to Cluster.CoreDB.GetManualQueueDelta together with the
        /// cluster. The returned object is cast to ManualQueueDelta.
        /// </summary>
        public DataOperationResult<ManualQueueDelta> GetManualQueueDelta(int highestId)
        {
            Guid transactionId = Guid.NewGuid();
            LogWebServiceCall(transactionId, Guid.Empty, nameof(GetManualQueueDelta));

            DataOperationResult<ManualQueueDelta> result = new DataOperationResult<ManualQueueDelta>();

            try
            {
                // If CoreDB returns an object of another type, the cast throws
                // InvalidCastException, which the catch below turns into Error messages.
                result.Data = (ManualQueueDelta) Cluster.CoreDB.GetManualQueueDelta(Cluster, highestId);
            }
            catch (Exception error)
            {
                result = new DataOperationResult<ManualQueueDelta>();
                result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = "Failed to get ManualQueueDelta.", State = OperationResultState.Error }));
                result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = error.ToString(), State = OperationResultState.Error }));
            }

            return result;
        }

        /// <summary>
        /// lockWorker and userToken are forwarded to BatchLogic.Lock. Success is judged only by the
        /// Locked flag on the returned payload.
        /// </summary>
        public OperationResult LockBatch(Guid batchId, bool lockWorker = false, string userToken = null)
        {
            Guid transactionId = Guid.NewGuid();
            LogWebServiceCall(transactionId, batchId, nameof(LockBatch), lockWorker, userToken);

            OperationResult result = new OperationResult();

            // EnsureBatch runs outside the try, so its exceptions leave the method. A null batch
            // gets the Critical "does not exist" message.
            Capture.Core.Data.Api.WorkItems.Batch batch = WorkItemUtility.EnsureBatch(Cluster, batchId, userToken);
            if (batch != null)
            {
                try
                {
                    // A null Payload throws NullReferenceException here, which the catch reports
                    // as a failure to obtain the lock.
                    if (BatchLogic.Lock(Cluster, batch, lockWorker, userToken).Payload.Locked)
                    {
                        result = new OperationResult();
                    }
                    else
                    {
                        result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() { MessageRaw = "Failed to obtain lock.", State = OperationResultState.Critical }));
                    }    
                }
                catch (Exception error)
                {
                    result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = "Failed to obtain lock.", State = OperationResultState.Error }));
                    // This second message sets no State, so it keeps OperationResultMessage's
                    // default state instead of Error.
                    result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = error.ToString() }));
                }
            }
            else
            {
                result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() { MessageRaw = "Failed to obtain lock. Batch does not exist in memory.", State = OperationResultState.Critical }));
            }

            return result;
        }

        /// <summary>
        /// Returns true without logging or touching Cluster, so callers can check that the service
        /// answers.
        /// </summary>
        public bool Ping()
        {
            return true;
        }

        /// <summary>
        /// Saves the batch as EnsureBatch returns it, under the same lock rule as DeleteBatch: the
        /// token must be non-empty and must match LockedUserToken, ignoring case.
        /// </summary>
        public OperationResult SaveBatch(Guid batchId, string userToken = null)
        {
            Guid transactionId = Guid.NewGuid();
            LogWebServiceCall(transactionId, batchId, nameof(SaveBatch), batchId, userToken);

            OperationResult result = new OperationResult();

            Capture.Core.Data.Api.WorkItems.Batch batch = WorkItemUtility.EnsureBatch(Cluster, batchId, userToken);
            if (batch != null)
            {
                try
                {
                    if (!String.IsNullOrEmpty(userToken) && String.Compare(batch.LockedUserToken, userToken, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        BatchLogic.Save(Cluster, batch);
                    }
                    else
                    {
                        result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() { MessageRaw = "User does not have lock.",State = OperationResultState.Critical }));
                    }
                }
                catch (Exception error)
                {
                    result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = "Failed to save Batch.", State = OperationResultState.Error }));
                    result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = error.ToString(), State = OperationResultState.Error }));
                }
            }
            else
            {
                result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() { MessageRaw = "Failed to save Batch. Batch does exist in memory.", State = OperationResultState.Critical }));
            }

            return result;
        }

        /// <summary>
        /// The lock is checked on the stored batch looked up by batch.Id, but the caller-supplied
        /// batch object is the one passed to BatchLogic.Save.
        /// </summary>
        public OperationResult SaveBatch(Capture.Core.Data.Api.WorkItems.Batch batch, string userToken = null)
        {
            Guid transactionId = Guid.NewGuid();
            // The null-conditional operators let a null batch still be logged, using Guid.Empty as
            // its id.
            LogWebServiceCall(transactionId, batch?.Id ?? Guid.Empty, nameof(SaveBatch), batch?.Id, userToken);

            OperationResult result = new OperationResult();

            if (batch != null)
            {
                try
                {
                    // Unlike the other overload, EnsureBatch is inside the try here, so an
                    // exception while loading becomes Error messages instead of leaving the
                    // method.
                    Capture.Core.Data.Api.WorkItems.Batch currentBatch = WorkItemUtility.EnsureBatch(Cluster, batch.Id, userToken);
                    // A stored batch that cannot be found produces the same "User does not have
                    // lock" message as a token mismatch.
                    if (currentBatch != null &&
                        !String.IsNullOrEmpty(userToken) &&
                        String.Compare(currentBatch.LockedUserToken, userToken, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        BatchLogic.Save(Cluster, batch);
                    }
                    else
                    {
                        result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() { MessageRaw = "User does not have lock.", State = OperationResultState.Critical }));
                    }
                }
                catch (Exception error)
                {
                    result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = "Failed to save Batch.", State = OperationResultState.Error }));
                    result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = error.ToString(), State = OperationResultState.Error }));
                }
            }
            else
            {
                result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() { MessageRaw = "Failed to save Batch. Batch does exist in memory.", State = OperationResultState.Critical }));
            }

            return result;
        }

        /// <summary>
        /// Applies the given changes through BatchLogic.Set and then persists them with
        /// BatchLogic.Save, under the same lock rule as SaveBatch.
        /// </summary>
        public OperationResult SetBatch(Guid batchId, ItemStatus? status = null, Guid? stepId = null, DateTime? dueDate = null, string userToken = null, Guid? holdId = null, HoldStatus? holdStatus = null, DateTime? scheduledHoldVerification = null)
        {
            Guid transactionId = Guid.NewGuid();
            // holdId, holdStatus and scheduledHoldVerification are not included in the logged
            // arguments.
            LogWebServiceCall(transactionId, batchId, nameof(SetBatch), batchId, status, stepId, dueDate, userToken);

            OperationResult result = new OperationResult();

            Capture.Core.Data.Api.WorkItems.Batch batch = WorkItemUtility.EnsureBatch(Cluster, batchId, userToken);
            if (batch != null)
            {
                try
                {
                    if (!String.IsNullOrEmpty(userToken) && String.Compare(batch.LockedUserToken, userToken, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Set must run before Save so that the saved batch carries the new values.
                        // If Set throws, Save is skipped and only the two Error messages are
                        // returned.
                        BatchLogic.Set(Cluster, batch, status, stepId, dueDate, holdId, holdStatus, scheduledHoldVerification);
                        BatchLogic.Save(Cluster, batch);
                    }
                    else
                    {
                        result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() { MessageRaw = "User does not have lock.", State = OperationResultState.Critical }));
                    }
                }
                catch (Exception error)
                {
                    result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = "Failed to Set Batch.", State = OperationResultState.Error }));
                    result.ResultMessages.Add(LogException(transactionId, new OperationResultMessage() { MessageRaw = error.ToString(), State = OperationResultState.Error }));
                }
            }
            else
            {
                result.ResultMessages.Add(LogError(transactionId, new OperationResultMessage() { MessageRaw = "Failed to Set Batch. Batch does exist in memory.", State = OperationResultState.Critical }));
            }

            return result;
        }
    }
}
