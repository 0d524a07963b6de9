/*
 * Exposes batch work-item operations as static methods that the ApiGenerator attributes mark for
 * generation as cmdlets: create, query, save, release, lock, unlock, remove, purge, suspend, stop,
 * resume and set. Each method unwraps its ApiParameter arguments and collects argument errors into
 * one ApiReturn. It returns early once any error is present, and turns any later exception into an
 * error on that same return value instead of throwing. Except for New, Get and Purge, each method
 * converts the caller's API batch to the internal batch with ConvertToIBatch and acts on it
 * through the internal batch, its CoreDb, WorkQueueLogic or SystemDirectiveLogic. Most of those
 * then copy the internal state back into the caller's object with Replace and return that same
 * instance. Lock clears and Unlock sets the internal ReadOnly flag before copying back, and Save,
 * Release, Remove, Suspend, Stop, Resume and Set check the caller's read-only state before doing
 * anything.
 */
using System;
using System.Linq;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.Extensions;
using EVVIVO.Logging.Contracts;
using Capture.Core.Utility;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;

namespace Capture.Core.Data.WorkItems
{
    /// <summary>
    /// Stateless: every method works only on the session cluster it is given and on its own
    /// parameters, so calls share no state through this class.
    /// </summary>
    [GenerateApi(ApiTarget.Cmdlet)]
    public class BatchLogic
    {
        /// <summary>
        /// Creates a batch for an activity process given either as an object (ByObject set) or by
        /// id (ById set). When an id is present it replaces any object passed, because the lookup
        /// below overwrites activityProcessPointer.
        /// </summary>
        [ApiMethod(Verb = "New", Noun = "Batch")]
        [DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<Api.WorkItems.Batch> New(
            [SessionInject]ApiParameter<ICluster> cluster,
            [ParamSet(new[] { "ByObject" })]ApiParameter<Api.Configuration.ActivityProcess> activityProcess,
            [ParamSet(new[] { "ById" })]ApiParameter<Guid?> activityProcessId,
            ApiParameter<string> name,
            ApiParameter<int> slaMinutes)
        {
            // Errors are collected here rather than thrown, so a caller gets every argument
            // problem from one call.
            var rtn = new ApiReturn<Api.WorkItems.Batch>();
            try
            {
                var clusterPointer = cluster.GetApiParameterValue();
                var activityProcessPointer = activityProcess.GetApiParameterValue();
                var activityProcessIdPtr = activityProcessId.GetApiParameterValue();
                var namePointer = name.GetApiParameterValue();
                var slaMinutesPointer = slaMinutes.GetApiParameterValue();

                if (clusterPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(cluster)));
                }

                // Neither the process object nor its id was given; this error is reported together
                // with a missing cluster, if any, before returning.
                if (activityProcessPointer == null && !activityProcessIdPtr.HasValue)
                {
                    rtn.AddError(new ArgumentException("ActivityProcess object or ActivityProcess Id required."));
                }

                // Returning here keeps the later code from dereferencing a null cluster or
                // process.
                if (rtn.HasErrors())
                    return rtn;

                // An id takes precedence: the passed object, if any, is discarded in favour of the
                // cluster's process with that id.
                if (activityProcessIdPtr.HasValue)
                {
                    // SingleOrDefault throws if two processes share the id; that exception ends up
                    // in the catch and is returned as an error.
                    activityProcessPointer = (Api.Configuration.ActivityProcess)(Configuration.ActivityProcess)clusterPointer.ActivityProcesses.SingleOrDefault(
                                            ap => ap.ID == activityProcessIdPtr);
                    // No process with that id exists in the cluster, so nothing is created.
                    if (activityProcessPointer == null)
                    {
                        rtn.AddError(
                            new ArgumentException(String.Format("Could not find ActivityProcess with Id: {0}", activityProcessIdPtr)));
                        return rtn;
                    }
                }

                // A null, empty or whitespace-only name falls back to a generated timestamp name:
                // eight date digits, a dash, then hours, minutes, seconds and three millisecond
                // digits.
                var batchName = String.IsNullOrWhiteSpace(namePointer) ? GenerateBatchName() : namePointer;
                // The result is cast to the concrete WorkItems.Batch so Version can be set; a
                // CreateBatch result of another type throws InvalidCastException into the catch.
                var internalComponentBatch = (WorkItems.Batch)clusterPointer.CreateBatch(batchName,
                    activityProcessPointer.Id,
                    slaMinutesPointer);

                // Set version to 1 for new work items
                internalComponentBatch.Version = 1;

                // Records the new batch's initial status together with its process; CoreDb may be
                // null at this point, in which case an empty database id is logged.
                CoreLogger.LogWorkItemStatusChange(
                    internalComponentBatch.BatchID,
                    internalComponentBatch.Status,
                    internalComponentBatch.CoreDb == null ? "" : internalComponentBatch.CoreDb.Id,
                    null,
                    0,
                    null,
                    internalComponentBatch.LockedUserToken,
                    0,
                    null,
                    "",
                    activityProcessPointer.Id,
                    activityProcessPointer.Name,
                    null);

                // The API object wraps the internal batch that CreateBatch returned and becomes
                // the payload.
                rtn.Payload = new Api.WorkItems.Batch(internalComponentBatch);
            }
            catch (Exception e)
            {
                // A failure from CreateBatch, the cast or the logging call leaves no payload; if
                // only the logging failed, CreateBatch has already run.
                rtn.AddError(e);
            }
            return rtn;
        }

        /// <summary>
        /// Returns the batches matching all the given filters; an omitted filter is passed as null
        /// or its default value, so calling with only the cluster returns whatever GetWorkItems
        /// yields for no filters.
        /// </summary>
        [ApiMethod(Verb = "Get", Noun = "Batch")]
        public static ApiReturn<Api.WorkItems.Batch[]> Get(
            [SessionInject]ApiParameter<ICluster> cluster,
            ApiParameter<Guid?> batchId = null,
            ApiParameter<string> userToken = null,
            ApiParameter<ItemStatus?> status = null,
            ApiParameter<Guid?> activityId = null,
            ApiParameter<Api.Configuration.Activity> activity = null,
            ApiParameter<string> name = null,
            ApiParameter<System.Management.Automation.SwitchParameter> allVersions = null,
            ApiParameter<int?> version = null)
        {
            var rtn = new ApiReturn<Api.WorkItems.Batch[]>();
            try
            {
                var clusterPointer = cluster.GetApiParameterValue();
                var batchIdPointer = batchId.GetApiParameterValue();
                // The user token defaults to an empty string, not null, and reaches GetWorkItems
                // as such.
                var userTokenPointer = userToken.GetApiParameterValue("");
                var statusPointer = status.GetApiParameterValue();
                var activityIdPointer = activityId.GetApiParameterValue();
                var activityPointer = activity.GetApiParameterValue();
                // The name defaults to an empty string here and is turned into null in the
                // GetWorkItems call below.
                var namePointer = name.GetApiParameterValue("");
                var allVersionsPointer = allVersions.GetApiParameterValue();
                var versionPointer = version.GetApiParameterValue();

                // Only the cluster is required; every filter is optional.
                if (clusterPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(cluster)));
                }

                if (rtn.HasErrors())
                    return rtn;

                // An explicit activityId wins; the Activity object's Id is used only when no id
                // was given, and the object is otherwise ignored.
                if (!activityIdPointer.HasValue && activityPointer != null)
                {
                    activityIdPointer = activityPointer.Id;
                }

                // ToArray runs the query once, so the conversion loop below works on a fixed
                // result.
                var batches = clusterPointer.GetWorkItems(WorkItemType.Batch,
                    batchIdPointer,
                    userTokenPointer,
                    statusPointer,
                    activityIdPointer,
                    string.IsNullOrEmpty(namePointer) ? null : namePointer,
                    allVersionsPointer,versionPointer).ToArray();

                var rtnBatches = new System.Collections.Generic.List<Api.WorkItems.Batch>();
                foreach (var workitem in batches)
                {
                    // Each returned item is cast to IBatch; since the query asks for
                    // WorkItemType.Batch, the items are expected to implement it, and any that
                    // does not throws into the catch.
                    var batchobj = new Api.WorkItems.Batch((Contracts.WorkItems.IBatch)workitem);
                    // A WorkerId of null or -1 means no worker is attached; otherwise the worker
                    // is looked up, and First throws if no worker in the cluster has that id,
                    // which fails the whole call and returns no batches.
                    if (workitem.WorkerId != null && workitem.WorkerId != -1)
                    {
                        batchobj.Worker = new Api.Configuration.Worker(
                            cluster.Payload.Workers.First(worker => worker.ID.Equals(workitem.WorkerId))
                            );
                    }
                    // The locked worker child id is copied separately onto the API object after
                    // construction.
                    batchobj.LockWorkerChildId = workitem.LockedWorkerChildId;
                    rtnBatches.Add(batchobj);
                }
                // An empty query result yields an empty array, not null.
                rtn.Payload = rtnBatches.ToArray();
            }
            catch (Exception e)
            {
                // Unlike the other methods here, Get also writes the exception message and stack
                // trace to the core log at Error level.
                rtn.AddError(e);
                var props = new System.Collections.Generic.Dictionary<string, string>
                 {
                     { "Message", e.Message },
                     { "StackTrace", e.StackTrace }
                 };
                CoreLogger.WriteLog(LoggingLevel.Error, props);
            }
            return rtn;
        }

        /// <summary>
        /// Saves the caller's batch, optionally raising its Version by one first (version 3 is
        /// saved as 4), and then refreshes the caller's object from the saved internal batch.
        /// </summary>
        [ApiMethod(Verb = "Save", Noun = "Batch")]
        public static ApiReturn<Api.WorkItems.Batch> Save(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline]ApiParameter<Api.WorkItems.Batch> batch,
            ApiParameter<bool> incrementVersion = null)
        {
            var rtn = new ApiReturn<Api.WorkItems.Batch>();
            try
            {
                var clusterPointer = cluster.GetApiParameterValue();
                var batchPointer = batch.GetApiParameterValue();
                // incrementVersion defaults to false, so a plain Save keeps the current version.
                var incrementVersionPointer = incrementVersion.GetApiParameterValue(false);

                if (clusterPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (batchPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(batch)));
                }

                if (rtn.HasErrors())
                    return rtn;

                // A read-only batch throws here; the catch returns it as an error and nothing is
                // converted or saved.
                batchPointer._ReadOnly.ThrowIfReadonly();

                // Builds the internal batch from the cluster and the caller's API object; all
                // later changes go to this internal copy.
                var internalCompBatch = Api.WorkItems.Batch.ConvertToIBatch(clusterPointer, batchPointer);

                // The increment happens before Save, so the stored row carries the new version.
                if (incrementVersionPointer) internalCompBatch.Version++;

                internalCompBatch.Save();

                // Copies the saved internal state, including any new Version, back into the
                // caller's instance.
                Api.WorkItems.Batch.Replace(internalCompBatch, batchPointer);

                // The payload is the same instance the caller passed in, now updated.
                rtn.Payload = batchPointer;
            }
            catch (Exception e)
            {
                rtn.AddError(e);
            }
            return rtn;
        }

        /// <summary>
        /// Releases the batch through the internal batch. No Replace follows, so the returned
        /// object is the caller's instance without any state copied back from the release.
        /// </summary>
        [ApiMethod(Verb = "Release", Noun = "Batch")]
        public static ApiReturn<Api.WorkItems.Batch> Release(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline]ApiParameter<Api.WorkItems.Batch> batch)
        {
            var rtn = new ApiReturn<Api.WorkItems.Batch>();
            try
            {
                var clusterPointer = cluster.GetApiParameterValue();
                var batchPointer = batch.GetApiParameterValue();

                if (clusterPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (batchPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(batch)));
                }

                if (rtn.HasErrors())
                    return rtn;

                // The read-only check runs before conversion, so a read-only batch is never
                // released.
                batchPointer._ReadOnly.ThrowIfReadonly();

                var internalCompBatch = Api.WorkItems.Batch.ConvertToIBatch(clusterPointer, batchPointer);

                internalCompBatch.Release();

                rtn.Payload = batchPointer;
            }
            catch (Exception e)
            {
                rtn.AddError(e);
            }
            return rtn;
        }

        /// <summary>
        /// Locks the batch for the given user token. The call succeeds when Lock reports success or
        /// when the batch is already locked by the same token, so repeating a lock with one token
        /// is not an error.
        /// </summary>
        [ApiMethod(Verb = "Lock", Noun = "Batch")]
        public static ApiReturn<Api.WorkItems.Batch> Lock(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline]ApiParameter<Api.WorkItems.Batch> batch,
            ApiParameter<bool> lockWorker,
            ApiParameter<string> userToken)
        {
            var rtn = new ApiReturn<Api.WorkItems.Batch>();
            try
            {
                var clusterPointer = cluster.GetApiParameterValue();
                var batchPointer = batch.GetApiParameterValue();
                // lockWorker defaults to true; it is the only accepted value.
                var lockWorkerPointer = lockWorker.GetApiParameterValue(true);
                var userTokenPointer = userToken.GetApiParameterValue();

                if (clusterPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (batchPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(batch)));
                }
                // An explicit false is rejected together with any missing cluster or batch.
                if (!lockWorkerPointer)
                {
                    rtn.AddError(new ArgumentException("lockWorker parameter only supports value true"));
                }

                if (rtn.HasErrors())
                    return rtn;

                // Lock skips the read-only check: it is the call that makes a batch writable.
                var internalCompBatch = Api.WorkItems.Batch.ConvertToIBatch(clusterPointer, batchPointer);

                var locked = internalCompBatch.Lock(lockWorkerPointer, userTokenPointer);

                // The comparison is case-sensitive under the current culture; a null token passed
                // in never matches a set LockedUserToken.
                if (internalCompBatch.LockedUserToken != null &&
                    internalCompBatch.LockedUserToken.Equals(userTokenPointer, StringComparison.CurrentCulture))
                {
                    locked = true;
                }

                // Neither a new lock nor an existing lock by this token: the caller's object is
                // left unchanged.
                if (!locked)
                {
                    rtn.AddError(new Exception("Failed to obtain lock on Batch."));
                    return rtn;
                }

                // The internal batch is marked writable before Replace copies its state back to
                // the caller; Unlock sets the flag again.
                internalCompBatch.ReadOnly = false;
                Api.WorkItems.Batch.Replace(internalCompBatch, batchPointer);
                rtn.Payload = batchPointer;
            }
            catch (Exception e)
            {
                rtn.AddError(e);
            }
            return rtn;
        }

        /// <summary>
        /// Unlocks the batch and returns true in the payload on success; worker and user unlocking
        /// are each controlled by their own flag, passed unchanged to Unlock.
        /// </summary>
        [ApiMethod(Verb = "Unlock", Noun = "Batch")]
        public static ApiReturn<bool> Unlock(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline]ApiParameter<Api.WorkItems.Batch> batch,
            ApiParameter<bool> unlockWorker,
            ApiParameter<bool> unlockUser)
        {
            var rtn = new ApiReturn<bool>();
            try
            {
                var clusterPointer = cluster.GetApiParameterValue();
                var batchPointer = batch.GetApiParameterValue();
                var unlockWorkerPointer = unlockWorker.GetApiParameterValue();
                var unlockUserPointer = unlockUser.GetApiParameterValue();

                if (clusterPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (batchPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(batch)));
                }

                if (rtn.HasErrors())
                    return rtn;

                // No read-only check here, so a batch can be unlocked whatever its current state.
                var internalCompBatch = Api.WorkItems.Batch.ConvertToIBatch(clusterPointer, batchPointer);

                var unlocked = internalCompBatch.Unlock(unlockWorkerPointer, unlockUserPointer);

                // A false result from Unlock becomes an error and the caller's object is not
                // refreshed.
                if (!unlocked)
                {
                    rtn.AddError(new Exception("Failed to unlock the Batch."));
                    return rtn;
                }

                // The internal batch is marked read-only again before its state is copied back to
                // the caller.
                internalCompBatch.ReadOnly = true;
                Api.WorkItems.Batch.Replace(internalCompBatch, batchPointer);
                // Only reached on success, so the payload is always true here.
                rtn.Payload = unlocked;
            }
            catch (Exception e)
            {
                rtn.AddError(e);
            }
            return rtn;
        }

        /// <summary>
        /// Deletes the batch's manual-queue entry, its hold if it has one, and its work-queue
        /// entry, marks it Deleted, logs the change, copies the state back to the caller and
        /// deletes the batch's events from the event router.
        /// </summary>
        [ApiMethod(Verb = "Remove", Noun = "Batch")]
        public static ApiReturn<Api.WorkItems.Batch> Remove(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline]ApiParameter<Api.WorkItems.Batch> batch,
            ApiParameter<bool> allVersions)
        {
            var rtn = new ApiReturn<Api.WorkItems.Batch>();
            try
            {
                var clusterPointer = cluster.GetApiParameterValue();
                var batchPointer = batch.GetApiParameterValue();
                var allVersionsPointer = allVersions.GetApiParameterValue(true);

                if (clusterPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (batchPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(batch)));
                }

                if (rtn.HasErrors())
                    return rtn;

                // A read-only batch throws here, before any delete runs.
                batchPointer._ReadOnly.ThrowIfReadonly();

                var internalCompBatch = Api.WorkItems.Batch.ConvertToIBatch(clusterPointer, batchPointer);
                // Each delete happens in turn through the batch's CoreDb; if a later step throws,
                // the earlier deletes have already run and the caller gets an error.
                internalCompBatch.CoreDb.DeleteManualQueueItem(batchPointer.Id);
                // Guid.Empty counts as no hold, so DeleteHold is called only for a real hold id.
                if (batchPointer.HoldId != null && batchPointer.HoldId != Guid.Empty
                    && batchPointer.HoldId != null)
                {
                    internalCompBatch.CoreDb.DeleteHold(batchPointer.HoldId);
                }
                internalCompBatch.CoreDb.DeleteWorkQueueItem(batchPointer.Id);
                // Status is set on the internal object so that Replace below hands the caller a
                // batch showing Deleted.
                internalCompBatch.Status = ItemStatus.Deleted;

                // Optional references are logged as Guid.Empty or empty strings when absent, so a
                // batch without process, activity or definition still logs.
                CoreLogger.LogBatchSet(string.Empty,
                    internalCompBatch.GUID,
                    internalCompBatch.Name,
                    internalCompBatch.WorkItemType.ToString(),
                    internalCompBatch.ActivityProcess == null ? Guid.Empty : internalCompBatch.ActivityProcess.ID,
                    internalCompBatch.ActivityProcess == null ? string.Empty : internalCompBatch.ActivityProcess.Name,
                    internalCompBatch.Activity == null ? Guid.Empty : internalCompBatch.Activity.ID,
                    internalCompBatch.ActivityDefinition == null ? string.Empty : internalCompBatch.ActivityDefinition.Name,
                    internalCompBatch.ActivityDefinition == null ? string.Empty : internalCompBatch.ActivityDefinition.ActivityType.ToString(),
                    ItemStatus.Deleted.ToString(),
                    true,
                    internalCompBatch.GUID);

                Api.WorkItems.Batch.Replace(internalCompBatch, batchPointer);

                // Event deletion runs after the work-queue deletes and the state copy.
                clusterPointer.EventRouter.DeleteBatchEvents(internalCompBatch.GUID);

                rtn.Payload = batchPointer;
            }
            catch (Exception e)
            {
                rtn.AddError(e);
            }
            return rtn;
        }

        /// <summary>
        /// Deletes every work-queue entry found for the batch's id, then its manual-queue entry,
        /// and returns true when nothing threw. Unlike Remove, it does not check read-only, change
        /// status, log or copy state back.
        /// </summary>
        [ApiMethod(Verb = "Purge", Noun = "Batch")]
        public static ApiReturn<bool> PurgeBatch(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline]ApiParameter<Api.WorkItems.Batch> batch)
        {
            var rtn = new ApiReturn<bool>();
            try
            {
                var clusterPointer = cluster.GetApiParameterValue();
                var batchPointer = batch.GetApiParameterValue();

                if (clusterPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (batchPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(batch)));
                }

                if (rtn.HasErrors())
                    return rtn;

                // The internal batch is needed only for its CoreDb in the final delete.
                var internalCompBatch = Api.WorkItems.Batch.ConvertToIBatch(clusterPointer, batchPointer);

                // Search returns a tuple whose first item is the list of matching work-queue
                // entries; a null Payload throws into the catch before anything is deleted.
                var relatedTansactions = Capture.Core.DataLayer.WorkQueueLogic.Search(cluster: cluster, itemId: batchPointer.Id).Payload.Item1;
                
                // Entries are deleted one at a time; a failure partway leaves the earlier ones
                // deleted.
                foreach (var relatedTansaction in relatedTansactions)
                {
                    Capture.Core.DataLayer.WorkQueueLogic.DeleteWorkQueueItem(cluster, relatedTansaction);
                }

                internalCompBatch.CoreDb.DeleteManualQueueItem(batchPointer.Id);

                // Only reached when every delete returned without throwing.
                rtn.Payload = true;
            }
            catch (Exception e)
            {
                rtn.AddError(e);
            }
            return rtn;
        }

        /// <summary>
        /// Suspends the batch by updating its work-queue entry with active set to true and then
        /// copies the internal state back to the caller; Resume makes the same call with false.
        /// </summary>
        [ApiMethod(Verb = "Suspend", Noun = "Batch")]
        public static ApiReturn<Api.WorkItems.Batch> Suspend(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline]ApiParameter<Api.WorkItems.Batch> batch)
        {
            var rtn = new ApiReturn<Api.WorkItems.Batch>();
            try
            {
                var clusterPointer = cluster.GetApiParameterValue();
                var batchPointer = batch.GetApiParameterValue();

                if (clusterPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (batchPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(batch)));
                }

                if (rtn.HasErrors())
                    return rtn;

                // A read-only batch throws here, before the work-queue entry is touched.
                batchPointer._ReadOnly.ThrowIfReadonly();

                var internalCompBatch = Api.WorkItems.Batch.ConvertToIBatch(clusterPointer, batchPointer);

                Capture.Core.DataLayer.WorkQueueLogic.Set(
                    cluster: cluster,
                    id: internalCompBatch.GUID, //Guid? by design due to tests
                    active: true
                    );

                // Replace runs after the queue update, so the caller's object reflects the
                // internal batch afterwards.
                Api.WorkItems.Batch.Replace(internalCompBatch, batchPointer);

                rtn.Payload = batchPointer;
            }
            catch (Exception e)
            {
                rtn.AddError(e);
            }
            return rtn;
        }

        /// <summary>
        /// Sends a stop directive to the worker running the batch. A directive is added only while
        /// a worker child holds the batch's lock; otherwise the call just copies state back.
        /// </summary>
        [ApiMethod(Verb = "Stop", Noun = "Batch")]
        public static ApiReturn<Api.WorkItems.Batch> Stop(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline]ApiParameter<Api.WorkItems.Batch> batch)
        {
            var rtn = new ApiReturn<Api.WorkItems.Batch>();
            try
            {
                var clusterPointer = cluster.GetApiParameterValue();
                var batchPointer = batch.GetApiParameterValue();

                if (clusterPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (batchPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(batch)));
                }

                if (rtn.HasErrors())
                    return rtn;

                batchPointer._ReadOnly.ThrowIfReadonly();

                var internalCompBatch = Api.WorkItems.Batch.ConvertToIBatch(clusterPointer, batchPointer);

                // Without a locked worker child there is no process to stop, so no directive is
                // written.
                if (internalCompBatch.LockedWorkerChildId.HasValue)
                {
                    // The directive goes to the module named by the batch's Worker machine name,
                    // with instruction stopwork and the child id as payload; a batch with no
                    // Worker throws into the catch.
                    SystemDirectiveLogic.Add(
                        cluster: (Cluster)cluster.Payload,
                        module: batch.Payload.Worker.MachineName
                        , instructions: "stopwork"
                        , payload: internalCompBatch.LockedWorkerChildId.ToString());
                }

                Api.WorkItems.Batch.Replace(internalCompBatch, batchPointer);

                rtn.Payload = batchPointer;
            }
            catch (Exception e)
            {
                rtn.AddError(e);
            }
            return rtn;
        }

        /// <summary>
        /// Resumes the batch by updating its work-queue entry with active set to false and then
        /// copies the internal state back to the caller.
        /// </summary>
        [ApiMethod(Verb = "Resume", Noun = "Batch")]
        public static ApiReturn<Api.WorkItems.Batch> Resume(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline]ApiParameter<Api.WorkItems.Batch> batch)
        {
            var rtn = new ApiReturn<Api.WorkItems.Batch>();
            try
            {
                var clusterPointer = cluster.GetApiParameterValue();
                var batchPointer = batch.GetApiParameterValue();

                if (clusterPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (batchPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(batch)));
                }

                if (rtn.HasErrors())
                    return rtn;

                // A read-only batch throws here, before the work-queue entry is touched.
                batchPointer._ReadOnly.ThrowIfReadonly();

                var internalCompBatch = Api.WorkItems.Batch.ConvertToIBatch(clusterPointer, batchPointer);

                Capture.Core.DataLayer.WorkQueueLogic.Set(
                    cluster: cluster,
                    id: internalCompBatch.GUID, //Guid? by design due to tests
                    active: false
                    );

                Api.WorkItems.Batch.Replace(internalCompBatch, batchPointer);

                rtn.Payload = batchPointer;
            }
            catch (Exception e)
            {
                rtn.AddError(e);
            }
            return rtn;
        }

        /// <summary>
        /// Changes status, activity, due date and hold fields of a batch. Only the values given are
        /// applied, and the work-queue entry is updated in the same call. A new activity also
        /// brings its definition, role and the definition's role id into the queue update.
        /// </summary>
        [ApiMethod(Verb = "Set", Noun = "Batch")]
        public static ApiReturn<Api.WorkItems.Batch> Set(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline]ApiParameter<Api.WorkItems.Batch> batch = null,
            ApiParameter<ItemStatus?> status = null,
            ApiParameter<Guid?> activityId = null,
            ApiParameter<DateTime?> dueDate = null,
            ApiParameter<Guid?> holdId = null,
            ApiParameter<HoldStatus?> holdStatus = null,
            ApiParameter<DateTime?> scheduledHoldVerification = null)
        {
            var rtn = new ApiReturn<Api.WorkItems.Batch>();
            try
            {
                var clusterPointer = cluster.GetApiParameterValue();
                var batchPointer = batch.GetApiParameterValue();
                var statusPointer = status.GetApiParameterValue();
                var activityIdPtr = activityId.GetApiParameterValue();
                var dueDatePointer = dueDate.GetApiParameterValue();
                var holdIdPointer = holdId.GetApiParameterValue();
                var holdStatusPointer = holdStatus.GetApiParameterValue();
                var scheduledHoldVerificationPointer = scheduledHoldVerification.GetApiParameterValue();

                // A Verify hold needs a verification time; this is checked first so its error is
                // reported together with a missing cluster or batch.
                if (holdStatusPointer != null && holdStatusPointer == HoldStatus.Verify && scheduledHoldVerificationPointer == null)
                {
                    rtn.AddError(new ArgumentNullException("Verify hold without provided ScheduledHoldVerification"));
                }

                if (clusterPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (batchPointer == null)
                {
                    rtn.AddError(new ArgumentNullException(nameof(batch)));
                }

                if (rtn.HasErrors())
                    return rtn;

                // The caller's object is checked for read-only here and the converted internal
                // batch again below, so either flag stops the change.
                batchPointer._ReadOnly.ThrowIfReadonly();

                var tempObj = Api.WorkItems.Batch.ConvertToIBatch(clusterPointer, batchPointer);
                IActivity activity = null;
                if (tempObj.ReadOnly)
                {
                    rtn.AddError(new Exception("Batch is read-only."));
                    return rtn;
                }

                // Each optional value below overwrites the internal batch only when it was given;
                // omitted values keep their current state.
                if (statusPointer != null)
                {
                    tempObj.Status = (ItemStatus)statusPointer;
                }

                // Guid.Empty is the way to clear the batch's activity.
                if (activityIdPtr != null && activityIdPtr == Guid.Empty)
                {
                    tempObj.Activity = null;
                }

                // Any other id must match exactly one activity in the cluster; no match returns an
                // error before anything is written.
                if (activityIdPtr != null && activityIdPtr != Guid.Empty)
                {
                    activity = clusterPointer.AllActivities.SingleOrDefault(a => a.ID == activityIdPtr);
                    if (activity == null)
                    {
                        rtn.AddError(new Exception(String.Format("Invalid StepId of {0}", activityIdPtr)));
                        return rtn;
                    }
                }

                if (holdIdPointer != null)
                {
                    tempObj.HoldId = holdIdPointer;
                }

                if (holdStatusPointer != null)
                {
                    tempObj.HoldStatus = holdStatusPointer;
                }

                if (scheduledHoldVerificationPointer != null)
                {
                    tempObj.ScheduledHoldVerification = scheduledHoldVerificationPointer;
                }

                // Stays null unless a new activity is set, in which case it takes the role id of
                // that activity's definition.
                Guid? workerId = default(Guid?);

                // Start Path for Transaction down the line
                if (activityIdPtr != null && activityIdPtr != Guid.Empty)
                {
                    
                    // If no definition matches, activityDef is null and the next line throws into
                    // the catch, before the queue update.
                    var activityDef = clusterPointer.ActivityDefinitions.SingleOrDefault(
                        ad => ad.ID == activity.DefinitionID);
                    workerId = activityDef.RoleID;
                    tempObj.Activity = activity;
                    tempObj.ActivityDefinition = activityDef;
                    tempObj.Role = clusterPointer.Roles.SingleOrDefault(wd => wd.ID == activityDef.RoleID);
                    // With a new activity the queue entry also receives the worker role id and the
                    // definition's Active flag.
                    Capture.Core.DataLayer.WorkQueueLogic.Set(
                                            cluster: cluster,
                                            activityId: activityIdPtr,
                                            workerId: workerId,
                                            dueDate: dueDatePointer,
                                            status: statusPointer,
                                            active: activityDef.Active,
                                            workItemId: tempObj.GUID,
                                            holdId: tempObj.HoldId,
                                            holdStatus: tempObj.HoldStatus,
                                            scheduledHoldVerification: tempObj.ScheduledHoldVerification);
                }
                else
                {
                    // With no activity or Guid.Empty, the queue entry is updated without an active
                    // value and with a null worker id.
                    Capture.Core.DataLayer.WorkQueueLogic.Set(
                                            cluster: cluster,
                                            activityId: activityIdPtr,
                                            workerId: workerId,
                                            dueDate: dueDatePointer,
                                            status: statusPointer,
                                            workItemId: tempObj.GUID,
                                            holdId: tempObj.HoldId,
                                            holdStatus: tempObj.HoldStatus,
                                            scheduledHoldVerification: tempObj.ScheduledHoldVerification);
                }

                // Re-reads the definition for whatever activity the batch now has, including an
                // unchanged one, so the log below names the current step.
                if (tempObj.Activity != null)
                {
                    tempObj.ActivityDefinition =
                        clusterPointer.ActivityDefinitions.SingleOrDefault(
                            ad => ad.ID == tempObj.Activity.DefinitionID);
                }

                // An empty hold id and a MinValue verification time are turned into null only
                // after the queue update, so WorkQueueLogic receives them as given and only the
                // caller's object sees null.
                if (tempObj.HoldId != null && tempObj.HoldId == Guid.Empty)
                {
                    tempObj.HoldId = null;
                }

                if (tempObj.ScheduledHoldVerification != null && tempObj.ScheduledHoldVerification == DateTime.MinValue)
                {
                    tempObj.ScheduledHoldVerification = null;
                }

                // The log line is tagged with the batch GUID; a batch without activity logs
                // Guid.Empty and empty definition fields.
                var workItemId = $"Set-Batch on Id: { tempObj.GUID}";
                var currentActivityId = tempObj.Activity == null ? Guid.Empty : tempObj.Activity.ID;
                var currentActivityDefinitionName = tempObj.ActivityDefinition == null ? "" : tempObj.ActivityDefinition.Name;
                var currentActivityDefinitionType = tempObj.ActivityDefinition == null ? "" : tempObj.ActivityDefinition.ActivityType.ToString();
                CoreLogger.LogBatchSet(
                    workItemId,
                    tempObj.GUID,
                    tempObj.Name,
                    tempObj.WorkItemType.ToString(),
                tempObj.ActivityProcess.ID,
                    tempObj.ActivityProcess.Name,
                    currentActivityId,
                    currentActivityDefinitionName,
                currentActivityDefinitionType,
                    tempObj.Status.ToString(),
                    true,
                    tempObj.GUID);

                // Archiving also writes an archived event carrying the process and the current
                // definition name.
                if (tempObj.Status == ItemStatus.Archive)
                {
                    clusterPointer.EventRouter
                        .WriteBatchArchivedEvent(
                                                    tempObj.GUID,
                                                    tempObj.Status.ToString(),
                                                    tempObj.ActivityProcess.ID,
                                                    tempObj.ActivityProcess.Name,
                                                    tempObj.ActivityProcess.Version,
                                                    currentActivityDefinitionName
                                                );
                }

                // Copies every change made above back into the caller's instance, which becomes
                // the payload.
                Api.WorkItems.Batch.Replace(tempObj, batchPointer);

                rtn.Payload = batchPointer;
            }
            catch (Exception e)
            {
                rtn.AddError(e);
            }
            return rtn;
        }

        /// <summary>
        /// Builds a name from PreciseDateTime's current time with millisecond precision, so two
        /// batches created within the same millisecond get the same name.
        /// </summary>
        private static string GenerateBatchName()
        {
            return PreciseDateTime.GetInstance().Now.ToString("yyyyMMdd-HHmmssfff");
        }
    }
}
