/*
 * Exposes create, query, update, delete, copy and check-out/check-in operations on activity
 * processes as generated PowerShell cmdlets, each returning an ApiReturn that carries either a
 * payload or collected errors. Every method unpacks its ApiParameter wrappers with defaults,
 * validates them, and resolves the target process from the cluster's in-memory ActivityProcesses
 * collection (CheckOut and CheckIn go through GetActivityProcessWithRetry instead). Writes go to
 * the database first and the in-memory collection is adjusted afterwards. Versioning is done by
 * copying: CheckOut builds a new, higher-numbered copy whose BaseId points at the live process,
 * CheckIn releases the checkout flags on both, and UndoCheckOut deletes the copy.
 */
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Jobs;
using Capture.Core.DataLayer;
using Capture.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Capture.Core.Data.Configuration
{
    /// <summary>
    /// The activity process logic.
    /// </summary>
    [GenerateApi(ApiTarget.PowershellCmdlet, ApiTarget.PowershellDocumentation)]
    public class ActivityProcessLogic
    {
        /// <summary>
        /// The add.
        /// </summary>
        /// <param name="cluster">
        /// The cluster.
        /// </param>
        /// <param name="specifiedGuid">
        /// The specified guid.
        /// </param>
        /// <param name="activityProcessBaseId">
        /// The activity process base id.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="workItemType">
        /// The work item type.
        /// </param>
        /// <returns>
        /// Api return with an activity process.
        /// </returns>
        [ApiMethod(Verb = "Add", Noun = "ActivityProcess")]
        public static ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess> Add([SessionInject] ApiParameter<ICluster> cluster, ApiParameter<Guid?> specifiedGuid, ApiParameter<Guid?> activityProcessBaseId, ApiParameter<string> name, ApiParameter<WorkItemType> workItemType)
        {
            // Exceptions thrown anywhere below are caught and recorded on this object, so callers
            // inspect its errors rather than catching exceptions.
            var apiReturn = new ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess>();

            try
            {
                // Missing parameters fall back to these defaults: no specified or base GUID, an
                // empty name and the Document work item type.
                var clusterPtr = cluster.GetValue(null);
                var specifiedGuidPtr = specifiedGuid.GetValue(null);
                var activityProcessBaseIdPtr = activityProcessBaseId.GetValue(null);
                var namePtr = name.GetValue(string.Empty);
                var workItemTypePtr = workItemType.GetValue(WorkItemType.Document);

                // Guard condition to ensure cluster is valid object.
                if (clusterPtr == null)
                {
                    // Without a cluster there is no database to write to, so the method stops
                    // before building anything.
                    apiReturn.AddError(new ArgumentNullException(nameof(cluster)));
                    return apiReturn;
                }

                // Creating an activity process.
                var activityProcess = new ActivityProcess(clusterPtr.CoreDB, specifiedGuidPtr, activityProcessBaseIdPtr, 1, namePtr, workItemTypePtr, null, null, null);
                // A new process always starts at version 1, and the three trailing constructor
                // arguments are left null. The database insert runs first, so a failing insert
                // throws before the in-memory collection is touched.
                activityProcess.AddToDB();

                // The cluster's collection is what Get, Set, Remove and Copy search, so a process
                // left out of it would not be found by them even though it exists in the database.
                clusterPtr.ActivityProcesses.Add(activityProcess);

                // The domain object is converted into the API type that the cmdlet layer
                // serializes.
                apiReturn.Payload = (Capture.Core.Data.Api.Configuration.ActivityProcess)activityProcess;
            }
            catch (Exception exception)
            {
                apiReturn.AddError(exception);
            }

            return apiReturn;
        }

        /// <summary>
        /// The get an activity processes.
        /// </summary>
        /// <param name="cluster">
        /// The cluster.
        /// </param>
        /// <param name="activityProcessId">
        /// The activity process id.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        /// <param name="includePending">
        /// The include pending.
        /// </param>
        /// <returns>
        /// The <see cref="ApiReturn"/>.
        /// </returns>
        [ApiMethod(Verb = "Get", Noun = "ActivityProcess")]
        [DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess[]> Get([SessionInject] ApiParameter<ICluster> cluster, ApiParameter<Guid?> activityProcessId = null, ApiParameter<string> name = null, ApiParameter<int?> version = null, ApiParameter<bool?> includePending = null)
        {
            // The payload is an array; when nothing matches, it is an empty array rather than an
            // error.
            var apiReturn = new ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess[]>();

            try
            {
                // Unpack Parameters
                var clusterPtr = cluster.GetValue(null);
                // A version of 0 or null means latest per name, -1 means every version, and a
                // positive number means that exact version. includePending defaults to false,
                // which hides entries whose CheckOutUserId is -1.
                var activityProcessIdPtr = activityProcessId.GetValue(null);
                var namePtr = name.GetValue(string.Empty);
                var versionPtr = version.GetValue(0);
                var includePendingPtr = includePending.GetValue(false);

                // Verifying Connection is valid.
                if (clusterPtr == null || string.IsNullOrWhiteSpace(clusterPtr.ConnectionString))
                {
                    // A cluster without a connection string is treated the same as a missing
                    // cluster.
                    apiReturn.AddError(new ArgumentException("The Connection String is not valid or you did not provide a valid Cluster."));
                    return apiReturn;
                }

                ActivityProcess[] activityProcessesArray = null;

                // If version is null, default to the latest Activity Processes.
                if (!versionPtr.HasValue)
                {
                    // Kept so that an explicit null still maps to the latest-version branch.
                    versionPtr = 0;
                }

                // Version -1 returns every stored version that passes the id and name filters, and
                // ignores includePending entirely.
                if (versionPtr == -1)
                {
                    activityProcessesArray = clusterPtr.ActivityProcesses
                        .Where(p =>
                        {
                            // An id filter excludes every process with a different ID; a null id
                            // means no filter on ID.
                            if (activityProcessIdPtr != null && p.ID != activityProcessIdPtr)
                            {
                                return false;
                            }

                            if (!string.IsNullOrEmpty(namePtr))
                            {
                                // Names match case-insensitively. A trailing '*' turns the pattern
                                // into a substring test on the name with trailing stars removed,
                                // not a prefix test; for example "inv*" matches both "Invoice" and
                                // "MyInvoices".
                                return p.Name.ToLower().Equals(namePtr.ToLower()) ||
                                       (namePtr.EndsWith("*") && p.Name.ToLower()
                                            .Contains(namePtr.ToLower().TrimEnd('*')));
                            }

                            return true;
                        }).Cast<ActivityProcess>().ToArray();
                }
                else if (versionPtr == 0)
                {
                    // The latest-version branch first keeps only candidates that pass the id and
                    // name filters. It also keeps only versions above 0, and only those not
                    // pending unless includePending is true.
                    var filteredLatestActivityProcesses = clusterPtr.ActivityProcesses.Where(p =>
                    {
                        if (activityProcessIdPtr != null && p.ID != activityProcessIdPtr)
                        {
                            return false;
                        }

                        // Uses the same wildcard rule as the -1 branch, but an empty name accepts
                        // everything here rather than returning early.
                        if (string.IsNullOrEmpty(namePtr) || p.Name.ToLower().Equals(namePtr.ToLower()) ||
                            (namePtr.EndsWith("*") && p.Name.ToLower().Contains(namePtr.ToLower().TrimEnd('*'))))
                        {
                            // versionPtr is 0 in this branch, so this keeps any positive version.
                            // A pending entry is one whose CheckOutUserId is -1; other values,
                            // including null, count as not pending.
                            if (p.Version > versionPtr && (includePendingPtr == true || p.CheckOutUserId != -1))
                            {
                                return true;
                            }
                        }

                        return false;
                    });

                    // Keyed by the exact Name string, so one entry survives per distinct name
                    // spelling.
                    var activityProcesses = new Dictionary<string, IActivityProcess>();
                    foreach (var activityProcess in filteredLatestActivityProcesses)
                    {
                        if (activityProcesses.ContainsKey(activityProcess.Name))
                        {
                            // Keeps the highest version seen so far for each name. For example,
                            // versions 1, 3 and 2 of "Scan" arriving in that order leave version 3
                            // in the dictionary.
                            if (activityProcesses[activityProcess.Name].Version < activityProcess.Version)
                            {
                                activityProcesses[activityProcess.Name] = activityProcess;
                            }
                        }
                        else
                        {
                            activityProcesses.Add(activityProcess.Name, activityProcess);
                        }
                    }

                    // Dictionary order is not guaranteed, so callers should not rely on the order
                    // of the latest-version results.
                    activityProcessesArray = activityProcesses.Values.Cast<ActivityProcess>().ToArray();
                }
                else if (versionPtr > 0)
                {
                    // A positive version returns only entries with exactly that version number,
                    // across all names that pass the filter.
                    activityProcessesArray = clusterPtr.ActivityProcesses
                        .Where(p =>
                        {
                            if (activityProcessIdPtr != null && p.ID != activityProcessIdPtr)
                            {
                                return false;
                            }

                            // This branch uses a plain case-insensitive name comparison only; a
                            // trailing '*' is not treated as a wildcard here.
                            if (string.IsNullOrEmpty(namePtr) || p.Name.Equals(namePtr, StringComparison.CurrentCultureIgnoreCase))
                            {
                                if (p.Version == versionPtr && (includePendingPtr == true || p.CheckOutUserId != -1))
                                {
                                    return true;
                                }
                            }

                            return false;
                        }).Cast<ActivityProcess>().ToArray();
                }

                // Need to create a list with the cast types specified to allow for Serialization to work properly.
                var activityProcesses2 = new List<Capture.Core.Data.Api.Configuration.ActivityProcess>();
                // Each element goes through the explicit conversion to the API type one at a time
                // before being packed into the payload array.
                foreach (ActivityProcess activityProcess in activityProcessesArray)
                {
                    activityProcesses2.Add((Capture.Core.Data.Api.Configuration.ActivityProcess)activityProcess);
                }

                apiReturn.Payload = activityProcesses2.ToArray();
            }
            catch (Exception exception)
            {
                apiReturn.AddError(exception);
            }

            return apiReturn;
        }
        /// <summary>
        /// The set.
        /// </summary>
        /// <param name="cluster">
        /// The cluster.
        /// </param>
        /// <param name="activityProcess">
        /// The activity process.
        /// </param>
        /// <param name="activityProcessId">
        /// The activity process id.
        /// </param>
        /// <param name="firstActivityId">
        /// The first ActivityId.
        /// </param>
        /// <param name="workItemType">
        /// The work item type.
        /// </param>
        /// <returns>
        /// The <see cref="ApiReturn"/>.
        /// </returns>
        [ApiMethod(Verb = "Set", Noun = "ActivityProcess")]
        public static ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess> Set([SessionInject] ApiParameter<ICluster> cluster, [Pipeline] [ParamSet("ByObject")] ApiParameter<Capture.Core.Data.Api.Configuration.ActivityProcess> activityProcess, [Pipeline] [ParamSet("ById")] ApiParameter<Guid?> activityProcessId, [ParamSet("ById", "ByObject")] ApiParameter<Guid?> firstActivityId, [ParamSet("ById", "ByObject")] ApiParameter<WorkItemType?> workItemType)
        {
            // Set needs either the API object (ByObject) or an id (ById); firstActivityId and
            // workItemType are optional in both parameter sets.
            var apiReturn = new ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess>();

            try
            {
                // Unpack Parameters
                var clusterPtr = cluster.GetValue(null);
                // The parameters are unwrapped to null defaults, so later code can tell a
                // parameter that was not supplied from one that was.
                var activityProcessPtr = activityProcess.GetValue(null);
                var activityProcessIdPtr = activityProcessId.GetValue(null);
                var firstActivityIdPtr = firstActivityId.GetValue(null);
                var workItemTypePtr = workItemType.GetValue(null);

                if (clusterPtr == null)
                {
                    apiReturn.AddError(new ArgumentNullException(nameof(cluster)));
                }

                // Both checks run before returning, so a caller missing both the cluster and the
                // target gets both errors at once.
                if (activityProcessPtr == null && activityProcessIdPtr == null)
                {
                    apiReturn.AddError(new ArgumentException("ActivityProcess object or ActivityProcess Id required"));
                }

                if (apiReturn.HasErrors())
                {
                    return apiReturn;
                }

                ActivityProcess domainActivityProcess = null;

                // When an object is supplied, its Id wins over any separately supplied id.
                activityProcessIdPtr = activityProcessPtr != null ? activityProcessPtr.Id : activityProcessIdPtr;

                // SingleOrDefault throws if two cluster entries share an ID; the outer catch turns
                // that into an error on the return.
                domainActivityProcess = (ActivityProcess) clusterPtr.ActivityProcesses.SingleOrDefault(p => p.ID == activityProcessIdPtr);

                if (domainActivityProcess == null)
                {
                    apiReturn.AddError(new Exception($"ActivityProcess not found for Id: {activityProcessId}"));
                    return apiReturn;
                }

                // Step 1, set any changed parameters from API object to database object.
                if (activityProcessPtr == null)
                {
                    // In ById mode there is no caller object, so the current domain state,
                    // converted to the API type, serves as the baseline for the property merge.
                    activityProcessPtr = (Capture.Core.Data.Api.Configuration.ActivityProcess)domainActivityProcess;
                }

                Guid? domainFirstActivityId = null;
                if (activityProcessPtr != null)
                {
                    // These baseline values come from the supplied or converted API object, not
                    // directly from the domain object.
                    domainFirstActivityId = activityProcessPtr.FirstActivityID;
                }

                WorkItemType? domainWorkItemType = null;
                if (activityProcessPtr != null)
                {
                    domainWorkItemType = activityProcessPtr.ItemType;
                }

                // SetHelper combines the baseline value with the explicit parameter; the result is
                // the first activity id that the rest of this method validates and applies.
                var workingFirstActivityId = Logic.SetHelper(domainFirstActivityId, firstActivityIdPtr);

                object firstActivity = null;
                // The lookup only searches this process's own Activities, so an id belonging to
                // another process counts as missing.
                if (workingFirstActivityId != null)
                {
                    firstActivity = domainActivityProcess.Activities.SingleOrDefault(x => x.ID == (Guid)workingFirstActivityId);
                }

                // A non-empty id must refer to an activity of this process, otherwise nothing is
                // written and an error is returned.
                if (workingFirstActivityId != null && (Guid)workingFirstActivityId != Guid.Empty)
                {
                    if (firstActivity == null)
                    {
                        apiReturn.AddError(new Exception("FirstActivityId entered does not exist on the current ActivityProcess."));
                        return apiReturn;
                    }

                    // The property is set by name through SetProperty rather than by direct
                    // assignment.
                    domainActivityProcess.SetProperty("FirstActivityID", workingFirstActivityId);
                }

                // Guid.Empty is handled separately and is written as-is, which leaves the process
                // with no first activity instead of failing the existence check above.
                if ((Logic.SetHelper(domainFirstActivityId, firstActivityIdPtr) as Guid?) == Guid.Empty)
                {
                    domainActivityProcess.SetProperty("FirstActivityID", Guid.Empty);
                }

                // The work item type goes through the same SetHelper merge. It is written before
                // the single UpdateInDB call, so both property changes are saved together.
                domainActivityProcess.SetProperty("ItemType", Logic.SetHelper(domainWorkItemType, workItemTypePtr));

                // Step 2, update database object.
                domainActivityProcess.UpdateInDB();

                // Replace takes the updated domain object and the API object, so the caller's
                // pipeline object is passed along with the saved state.
                if (activityProcessPtr != null)
                {
                    Capture.Core.Data.Api.Configuration.ActivityProcess.Replace(domainActivityProcess, activityProcessPtr);
                }
                // The payload is a fresh conversion of the saved domain object.
                apiReturn.Payload = (Capture.Core.Data.Api.Configuration.ActivityProcess)domainActivityProcess;
            }

            catch (Exception exception)
            {
                apiReturn.AddError(exception);
            }

            return apiReturn;
        }
        /// <summary>
        /// The remove an activity process.
        /// </summary>
        /// <param name="cluster">
        /// The cluster.
        /// </param>
        /// <param name="activityProcess">
        /// The activity process.
        /// </param>
        /// <param name="activityProcessId">
        /// The activity process id.
        /// </param>
        /// <param name="includeActivities">
        /// The include activities.
        /// </param>
        /// <returns>
        /// The <see cref="ApiReturn"/>.
        /// </returns>
        [ApiMethod(Verb = "Remove", Noun = "ActivityProcess")]
        public static ApiReturn Remove([SessionInject] ApiParameter<ICluster> cluster, [Pipeline] [ParamSet("ByObject")] ApiParameter<Capture.Core.Data.Api.Configuration.ActivityProcess> activityProcess, [Pipeline] [ParamSet("ById")] ApiParameter<Guid?> activityProcessId, ApiParameter<bool> includeActivities)
        {
            // Remove returns a plain ApiReturn with no payload; success is the absence of errors.
            var apiReturn = new ApiReturn();

            try
            {
                // Unpack Parameters.
                var clusterPtr = cluster.GetValue(null);
                var activityProcessPtr = activityProcess.GetValue(null);
                var activityProcessIdPtr = activityProcessId.GetValue(null);
                // includeActivities defaults to false and is passed directly to
                // DeleteActivityProcess.
                var includeActivitiesPtr = includeActivities.GetValue(false);

                if (clusterPtr == null)
                {
                    apiReturn.AddError(new ArgumentNullException(nameof(cluster)));
                }

                if (activityProcessPtr == null && activityProcessIdPtr == null)
                {
                    apiReturn.AddError(new ArgumentException("ActivityProcess object or ActivityProcess Id required"));
                }

                // Stops here when the cluster or the target identification is missing, with every
                // validation error already collected.
                if (apiReturn.HasErrors())
                {
                    return apiReturn;
                }

                ActivityProcess domainActivityProcess = null;

                // As in Set, the object's Id takes precedence over a separately supplied id.
                activityProcessIdPtr = activityProcessPtr != null ? activityProcessPtr.Id : activityProcessIdPtr;

                // Only processes already loaded in the cluster collection can be removed by this
                // method.
                domainActivityProcess =  (ActivityProcess) clusterPtr.ActivityProcesses.SingleOrDefault(p => p.ID == activityProcessIdPtr);

                if (domainActivityProcess == null)
                {
                    apiReturn.AddError(new Exception($"ActivityProcess not found for Id: {activityProcessId}"));
                    return apiReturn;
                }

                // Check for associated scheduled jobs
                string activityProcessName = $"%$activityProcessName='{domainActivityProcess.Name}'%";
                // Scheduled jobs are found by passing a fragment of the form
                // $activityProcessName='<name>' wrapped in percent signs as the string filter,
                // with every other filter left empty. The match is therefore by process name, not
                // by ID, and applies to every version that shares the name.
                var jobsAssociatedWithActivityProcess = ScheduledJobLogic.Get(cluster, new ApiParameter<Api.Jobs.JobScript>(), new ApiParameter<Guid?>(), new ApiParameter<Api.Jobs.JobSchedule>(), new ApiParameter<Guid?>(), new ApiParameter<Guid?>(), new ApiParameter<ParameterList>(), new ApiParameter<string>(activityProcessName), new ApiParameter<Capture.Core.Data.Contracts.Jobs.JobType?>(), null, null);
                // The job query's output records are copied onto this return, so callers see them
                // even when the removal is refused.
                apiReturn.AppendOutputRecords(jobsAssociatedWithActivityProcess.OutputRecords);

                // If the job lookup itself fails, the removal stops here without deleting
                // anything.
                if (jobsAssociatedWithActivityProcess.HasErrors())
                {
                    return apiReturn;
                }

                if (jobsAssociatedWithActivityProcess.Payload != null)
                {
                    // Any associated job whose status is not Complete blocks the removal; a
                    // process whose only associated jobs are complete can still be removed.
                    if (jobsAssociatedWithActivityProcess.Payload.Any(sj => sj.Status != Capture.Core.Data.Contracts.WorkItems.ItemStatus.Complete))
                    {
                        apiReturn.AddError(new Exception($"Cannot remove ActivityProcess {domainActivityProcess.ID} due to active associated scheduled job(s)."));
                        return apiReturn;
                    }
                }

                // Check for associated work queues

                foreach (var workQueueReturn in domainActivityProcess.Activities.Select(activity => WorkQueueLogic.Search(cluster, null, null, null, activity.ID)))
                {
                    // Select is lazy, so WorkQueueLogic.Search runs for one activity at a time and
                    // no more searches run after the first activity that blocks or fails.
                    apiReturn.AppendOutputRecords(workQueueReturn.OutputRecords);

                    // A failed work queue search aborts the removal before anything is deleted.
                    if (workQueueReturn.HasErrors())
                    {
                        return apiReturn;
                    }

                    // Item1 of the search payload holds the matching work queue items; any match
                    // for any activity blocks deletion.
                    if (workQueueReturn.Payload.Item1.Any())
                    {
                        apiReturn.AddError(new Exception($"Cannot delete ActivityProcess {domainActivityProcess.ID} due to associated work queue item(s)."));
                        return apiReturn;
                    }
                }

                // Removing an activity process.
                clusterPtr.CoreDB.DeleteActivityProcess(domainActivityProcess, includeActivitiesPtr);
                // The in-memory entry is dropped only after the database delete returns. If
                // DeleteActivityProcess throws, the cluster collection still holds the process.
                clusterPtr.ActivityProcesses.Remove(domainActivityProcess);
            }
            catch (Exception exception)
            {
                apiReturn.AddError(exception);
            }

            return apiReturn;
        }
        /// <summary>
        /// The copy an activity process.
        /// This is not a deep copy, associations between jobs and activity processes are not copied.
        /// </summary>
        /// <param name="cluster">
        /// The cluster.
        /// </param>
        /// <param name="activityProcessFrom">
        /// The activity process from.
        /// </param>
        /// <param name="activityProcessFromId">
        /// The activity process from id.
        /// </param>
        /// <param name="copiedName">
        /// The copied name.
        /// </param>
        /// <param name="specifiedGuid">
        /// The specified guid.
        /// </param>
        /// <returns>
        /// The <see cref="ApiReturn"/>.
        /// </returns>
        [ApiMethod(Verb = "Copy", Noun = "ActivityProcess")]
        public static ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess> Copy([SessionInject] ApiParameter<ICluster> cluster, [Pipeline] [ParamSet("ByObject")] ApiParameter<Capture.Core.Data.Api.Configuration.ActivityProcess> activityProcessFrom, [Pipeline] [ParamSet("ById")] ApiParameter<Guid?> activityProcessFromId, ApiParameter<string> copiedName, ApiParameter<Guid?> specifiedGuid)
        {
            // Copy builds a brand-new process, version 1, whose BaseId is the source's ID, and
            // gives it fresh activities with their links remapped.
            var apiReturn = new ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess>();

            try
            {
                // Unpack parameters.
                var clusterPtr = cluster.GetValue(null);
                var activityProcessFromPtr = activityProcessFrom.GetValue(null);
                var activityProcessFromIdPtr = activityProcessFromId.GetValue(null);
                var copiedNamePtr = copiedName.GetValue(string.Empty);
                // No default is given, so a missing specifiedGuid yields null and a new GUID is
                // generated below.
                var specifiedGuidPtr = specifiedGuid.GetValue();

                if (clusterPtr == null)
                {
                    apiReturn.AddError(new ArgumentNullException(nameof(cluster)));
                }

                if (activityProcessFromPtr == null && activityProcessFromIdPtr == null)
                {
                    apiReturn.AddError(new ArgumentException("ActivityProcess object or ActivityProcess Id required"));
                }

                if (apiReturn.HasErrors())
                {
                    return apiReturn;
                }

                ActivityProcess domainActivityProcess = null;

                // The source is resolved the same way as in Set and Remove: the object's Id first,
                // then the supplied id.
                activityProcessFromIdPtr = activityProcessFromPtr != null ? activityProcessFromPtr.Id : activityProcessFromIdPtr;

                domainActivityProcess = (ActivityProcess) clusterPtr.ActivityProcesses.SingleOrDefault(p => p.ID == activityProcessFromIdPtr);

                if (domainActivityProcess == null)
                {
                    apiReturn.AddError(new Exception($"ActivityProcess not found for Id: {activityProcessFromId}"));
                    return apiReturn;
                }

                // Copying an activity process.
                ActivityProcess domainActivityProcessCopy = null;

                // Maps each source activity ID to the API object of its copy; both link remapping
                // and the link save below are driven from this dictionary.
                var domainActivityGuidToNewGuidMapping = new Dictionary<Guid, Capture.Core.Data.Api.Configuration.Activity>();

                // The copy keeps the source's item type but takes copiedName, which defaults to an
                // empty string when not supplied.
                domainActivityProcessCopy = new ActivityProcess(clusterPtr.CoreDB, specifiedGuidPtr ?? Guid.NewGuid(), domainActivityProcess.ID, 1, copiedNamePtr, domainActivityProcess.ItemType, null, null, null);
                // The copy is stored before its activities are added, because each
                // ActivityLogic.Add call refers to this process.
                domainActivityProcessCopy.AddToDB();

                // Copying the activities
                foreach (var domainActivity in domainActivityProcess.Activities)
                {
                    // Only retry count, definition, parameters and routing expression are carried
                    // over here; the activity id parameters are left null, so each copy gets its
                    // own new id.
                    var activityAddReturn = ActivityLogic.Add(cluster, new ApiParameter<Capture.Core.Data.Api.Configuration.ActivityProcess>((Capture.Core.Data.Api.Configuration.ActivityProcess)domainActivityProcessCopy), null, null, null, null, new ApiParameter<short>(domainActivity.RetryCount), new ApiParameter<Guid>(domainActivity.DefinitionID), new ApiParameter<string>(domainActivity.ActivityParameters), new ApiParameter<string>(domainActivity.RoutingExpression));
                    apiReturn.AppendOutputRecords(activityAddReturn.OutputRecords);

                    if (activityAddReturn.HasErrors())
                    {
                        return apiReturn;
                    }

                    if (activityAddReturn.Payload == null)
                    {
                        apiReturn.AddError(new Exception("Error adding Activity."));
                        return apiReturn;
                    }

                    var domainActivityCopy = activityAddReturn.Payload;

                    // Each source activity appears once in Activities, so this guard only matters
                    // if an ID repeats; the first copy then wins.
                    if (domainActivityGuidToNewGuidMapping.ContainsKey(domainActivity.ID) == false)
                    {
                        domainActivityGuidToNewGuidMapping.Add(domainActivity.ID, domainActivityCopy);
                    }
                }

                // Setting the positive next and negative next reference.
                foreach (var domainActivity in domainActivityProcess.Activities)
                {
                    // Links are rewired in a second pass because a link can point forward to an
                    // activity that had not been copied yet during the first pass. For example, if
                    // A links positively to B, A's copy is given B's copy's Id.
                    if (domainActivity.PositiveNextActivity != null && !(domainActivity.PositiveNextActivity == Guid.Empty))
                    {
                        domainActivityGuidToNewGuidMapping[domainActivity.ID].PositiveNextActivity = domainActivityGuidToNewGuidMapping[(Guid)domainActivity.PositiveNextActivity].Id;
                    }

                    // A link to an activity that is not part of this process has no mapping entry,
                    // so the indexer throws KeyNotFoundException, which the outer catch records.
                    if (domainActivity.NegativeNextActivity != null && !(domainActivity.NegativeNextActivity == Guid.Empty))
                    {
                        domainActivityGuidToNewGuidMapping[domainActivity.ID].NegativeNextActivity = domainActivityGuidToNewGuidMapping[(Guid)domainActivity.NegativeNextActivity].Id;
                    }
                }

                // Saving power links back out.
                foreach (var apiActivityKvp in domainActivityGuidToNewGuidMapping)
                {
                    // The rewired links exist so far only on the API objects; each copy is saved
                    // through ActivityLogic.Set with no other fields supplied.
                    var linkSetReturn = ActivityLogic.Set(cluster, new ApiParameter<Capture.Core.Data.Api.Configuration.Activity>(apiActivityKvp.Value), null, null, null, null, null, null, null, null);
                    apiReturn.AppendOutputRecords(linkSetReturn.OutputRecords);

                    if (linkSetReturn.HasErrors())
                    {
                        return apiReturn;
                    }
                }

                // Set First Activity
                if (domainActivityProcess.FirstActivityID != null && !(domainActivityProcess.FirstActivityID == Guid.Empty))
                {
                    // The first activity is applied through this class's own Set in ByObject mode,
                    // translating the source's first activity ID into its copy's Id.
                    var firstActivitySetReturn = Set(cluster, new ApiParameter<Capture.Core.Data.Api.Configuration.ActivityProcess>((Capture.Core.Data.Api.Configuration.ActivityProcess)domainActivityProcessCopy), new ApiParameter<Guid?>(), new ApiParameter<Guid?>(domainActivityGuidToNewGuidMapping[(Guid) domainActivityProcess.FirstActivityID].Id), new ApiParameter<WorkItemType?>());
                    apiReturn.AppendOutputRecords(firstActivitySetReturn.OutputRecords);

                    if (firstActivitySetReturn.HasErrors())
                    {
                        return apiReturn;
                    }
                }

                // The copy is added to the cluster collection only if no entry with its ID is
                // already there, so the collection never holds it twice.
                if (clusterPtr.ActivityProcesses.All(p => p.ID != domainActivityProcessCopy.ID))
                    clusterPtr.ActivityProcesses.Add(domainActivityProcessCopy);
                // The returned object reflects the domain copy as it stands after all the steps
                // above.
                apiReturn.Payload = (Capture.Core.Data.Api.Configuration.ActivityProcess)domainActivityProcessCopy;
            }
            catch (Exception exception)
            {
                apiReturn.AddError(exception);
            }

            return apiReturn;
        }
        /// <summary>
        /// Checks out an activity process
        /// </summary>
        /// <param name="cluster">API Cluster to use for this call</param>
        /// <param name="activityProcess">Activity Process to operate on</param>
        /// <param name="activityProcessId"></param>
        /// <param name="userToken">Use Token to check out</param>
        /// <returns></returns>
        [ApiMethod(Verb = "CheckOut", Noun = "ActivityProcess")]
        public static ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess> CheckOut([SessionInject] ApiParameter<ICluster> cluster, [Pipeline] [ParamSet("ByObject")] ApiParameter<Capture.Core.Data.Api.Configuration.ActivityProcess> activityProcess, [Pipeline] [ParamSet("ById")] ApiParameter<Guid?> activityProcessId, [Required] ApiParameter<string> userToken)
        {
            // CheckOut locks the live process to a user token and builds an editable copy with a
            // higher version; the copy, not the live process, is returned.
            var apiReturn = new ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess>();

            try
            {
                //Pull out params
                var clusterPtr = cluster.GetValue(null);
                var activityProcessPtr = activityProcess.GetValue(null);
                // userToken is required by the cmdlet layer and defaults to an empty string here.
                var activityProcessIdPtr = activityProcessId.GetValue();
                var userTokenPtr = userToken.GetValue(string.Empty);

                if (clusterPtr == null)
                {
                    apiReturn.AddError(new ArgumentNullException(nameof(cluster)));
                }

                if (activityProcessPtr == null && activityProcessIdPtr == null)
                {
                    apiReturn.AddError(new ArgumentException("ActivityProcess object or ActivityProcess Id required"));
                }

                if (apiReturn.HasErrors())
                {
                    return apiReturn;
                }

                // The cast to Guid below relies on the validation above, which guarantees that
                // either the object or the id was supplied.
                activityProcessIdPtr = activityProcessPtr != null ? activityProcessPtr.Id : activityProcessIdPtr;

                //Get the activity process from database. If not found, it won't be returned here.
                var domainActivityProcess = (ActivityProcess)clusterPtr.GetActivityProcessWithRetry((Guid)activityProcessIdPtr);
                // A null result from the retrying lookup means the process could not be loaded,
                // and the method ends with an error.
                if (domainActivityProcess == null)
                {
                    apiReturn.AddError(new Exception($"ActivityProcess not found for Id: {activityProcessId}"));
                    return apiReturn;
                }

                ActivityProcess checkedOutActivityProcess = null;
                try
                {
                    //This creates a new activity process just in case the checkin and edit takes a long time.
                    domainActivityProcess.CheckOut(clusterPtr.CoreDB, userTokenPtr);

                    // The copy is built only when the live process now carries this caller's
                    // token. If another token holds it, the inner block is skipped, no error is
                    // added, and the payload ends up built from a null process.
                    if (domainActivityProcess.CheckOutUserToken != null && domainActivityProcess.CheckOutUserToken == userTokenPtr)
                    {
                        // Versions are compared across every process in the cluster with the same
                        // name, case-insensitively. For example, if versions 1, 2 and 3 exist, the
                        // copy becomes version 4.
                        var highestVersion = clusterPtr.ActivityProcesses.Where(p =>
                            p.Name.Equals(domainActivityProcess.Name, StringComparison.CurrentCultureIgnoreCase))
                            .Max(p =>p.Version);

                        // New activity IDs are assigned up front so the copy's first activity and
                        // every link can be expressed in new IDs before the activities exist.
                        var activityGuidMapping = domainActivityProcess.Activities.ToDictionary(a => a.ID, a => Guid.NewGuid());

                        // The copy's BaseId is the live process's ID, which is how CheckIn and
                        // UndoCheckOut find the live process again. A null or empty first activity
                        // is kept as-is rather than looked up in the mapping.
                        checkedOutActivityProcess = new ActivityProcess(clusterPtr.CoreDB, Guid.NewGuid(),
                            domainActivityProcess.ID, highestVersion + 1, domainActivityProcess.Name,
                            domainActivityProcess.ItemType, (domainActivityProcess.FirstActivityID == null || domainActivityProcess.FirstActivityID == Guid.Empty) ? domainActivityProcess.FirstActivityID : activityGuidMapping[(Guid)domainActivityProcess.FirstActivityID], -1, null);
                        // The copy is stored and added to the cluster collection before its
                        // activities are added, because ActivityLogic.Add attaches each activity
                        // to this process.
                        checkedOutActivityProcess.AddToDB();
                        clusterPtr.ActivityProcesses.Add(checkedOutActivityProcess);

                        //Copy the activities.
                        foreach (var domainActivity in domainActivityProcess.Activities)
                        {
                            // Unlike Copy, this passes the pre-assigned ID and also carries over
                            // MetaData, so the copy's activity IDs match the mapping exactly.
                            var addResult = ActivityLogic.Add(cluster, new ApiParameter<Capture.Core.Data.Api.Configuration.ActivityProcess>((Capture.Core.Data.Api.Configuration.ActivityProcess)checkedOutActivityProcess),
                                null, new ApiParameter<Guid?>(activityGuidMapping[domainActivity.ID]), null,
                                null, new ApiParameter<short>(domainActivity.RetryCount),
                                new ApiParameter<Guid>(domainActivity.DefinitionID),
                                new ApiParameter<string>(domainActivity.ActivityParameters),
                                new ApiParameter<string>(domainActivity.RoutingExpression),
                                new ApiParameter<string>(domainActivity.MetaData));
                            apiReturn.AppendOutputRecords(addResult.OutputRecords);
                            // Failures are turned into exceptions so that control reaches the
                            // rollback catch below instead of returning with a half-built copy.
                            if (addResult.HasErrors())
                            {
                                throw new InvalidOperationException("Error adding Activity.");
                            }

                            // A missing payload also gets an explicit error message, since in that
                            // case the Add return may carry no errors of its own.
                            if (addResult.Payload == null)
                            {
                                apiReturn.AddError(new Exception("Error adding Activity."));
                                throw new InvalidOperationException("Error adding Activity.");
                            }
                        }

                        //Set positive and negative next activities
                        foreach (var domainActivity in domainActivityProcess.Activities)
                        {
                            // Activities without any links are skipped, so ActivityLogic.Set is
                            // called only where there is something to save.
                            if ((domainActivity.PositiveNextActivity != null && !(domainActivity.PositiveNextActivity == Guid.Empty)) || (domainActivity.NegativeNextActivity != null && !(domainActivity.NegativeNextActivity == Guid.Empty)))
                            {
                                // The copied activity is addressed by its mapped ID, and each link
                                // is translated through the same mapping; a side with no link is
                                // passed as null so it is left unset.
                                var setResult = ActivityLogic.Set(cluster, null, new ApiParameter<Guid?>(activityGuidMapping[domainActivity.ID]),
                                    (domainActivity.PositiveNextActivity == null || domainActivity.PositiveNextActivity == Guid.Empty) ? null : new ApiParameter<Guid?>(activityGuidMapping[(Guid)domainActivity.PositiveNextActivity]),
                                    (domainActivity.NegativeNextActivity == null || domainActivity.NegativeNextActivity == Guid.Empty) ? null : new ApiParameter<Guid?>(activityGuidMapping[(Guid)domainActivity.NegativeNextActivity]));

                                apiReturn.AppendOutputRecords(setResult.OutputRecords);

                                if (setResult.HasErrors())
                                {
                                    throw new InvalidOperationException("Error setting Activity.");
                                }

                                if (setResult.Payload == null)
                                {
                                    apiReturn.AddError(new Exception("Error setting Activity."));
                                    throw new InvalidOperationException("Error setting Activity.");
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // The rollback has its own try block, so a failure while undoing is logged and
                    // does not replace the checkout error reported below.
                    try
                    {
                        //Release the checkout on the live activity process
                        if (domainActivityProcess.CheckOutUserToken != null && domainActivityProcess.CheckOutUserToken == userTokenPtr)
                        {
                            // The live checkout is released only if it still carries this caller's
                            // token, so another user's lock is not cleared.
                            domainActivityProcess.CheckOutUserToken = null;
                            domainActivityProcess.CheckOutUserId = null;
                            domainActivityProcess.UpdateInDB();
                        }

                        //Delete partial activity process
                        if (checkedOutActivityProcess != null)
                        {
                            // Activities are removed one by one before the process itself, because
                            // the Remove call below is made with includeActivities left false.
                            foreach (Activity activity in checkedOutActivityProcess.Activities)
                            {
                                ActivityLogic.Remove(cluster, new ApiParameter<Capture.Core.Data.Api.Configuration.Activity>((Capture.Core.Data.Api.Configuration.Activity)activity), null);
                            }

                            // The partial copy is removed through this class's Remove, so the same
                            // scheduled job and work queue checks apply to it.
                            Remove(cluster, new ApiParameter<Capture.Core.Data.Api.Configuration.ActivityProcess>((Capture.Core.Data.Api.Configuration.ActivityProcess)checkedOutActivityProcess), new ApiParameter<Guid?>(), new ApiParameter<bool>());
                        }
                    }
                    catch (Exception exception)
                    {
                        try
                        {
                            // Rollback failures go to the core logger tagged with the operation
                            // name.
                            CoreLogger.LogActivityProcessError(exception.InnerException.ToString(), new[] { "CheckOutActivityProcess" });
                        }
                        catch (Exception)
                        {
                            // If the core logger throws, the Windows event log is used as the last
                            // place to record the error.
                            System.Diagnostics.EventLog.WriteEntry("AlvaDor", $"Error:\n{exception}", System.Diagnostics.EventLogEntryType.Error);
                        }
                    }

                    // The caller sees one generic checkout error, whatever the underlying
                    // exception was.
                    apiReturn.AddError(new Exception("Error attempting to checkout ActivityProcess."));
                    // Clearing the reference makes the payload below come from null instead of the
                    // rolled-back copy.
                    checkedOutActivityProcess = null;
                }

                // On success this is the new checked-out copy; the live process stays unchanged
                // apart from its checkout flags.
                apiReturn.Payload = (Capture.Core.Data.Api.Configuration.ActivityProcess)checkedOutActivityProcess;

            }
            catch (Exception exception)
            {
                apiReturn.AddError(exception);
            }

            return apiReturn;
        }
        /// <summary>
        /// Checks in an activity process
        /// </summary>
        /// <param name="cluster">API Cluster to use for this call</param>
        /// <param name="activityProcess">Checked out activity process associated with the live one, use null to call complete check in</param>
        /// <param name="activityProcessId"></param>
        /// <param name="userToken">Use Token to check out</param>
        /// <param name="updateInflight"></param>
        /// <param name="inFlightActivity"></param>
        /// <returns></returns>
        [ApiMethod(Verb = "CheckIn", Noun = "ActivityProcess")]
        public static ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess> CheckIn([SessionInject] ApiParameter<ICluster> cluster, [Pipeline] [ParamSet("ByObject")] ApiParameter<Capture.Core.Data.Api.Configuration.ActivityProcess> activityProcess, [Pipeline] [ParamSet("ById")] ApiParameter<Guid?> activityProcessId, [Required] ApiParameter<string> userToken, ApiParameter<bool?> updateInflight, ApiParameter<Capture.Core.Data.Api.Configuration.Activity> inFlightActivity)
        {
            // CheckIn expects the checked-out copy, not the live process, as its target.
            var apiReturn = new ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess>();

            try
            {
                //Pull out params
                var clusterPtr = cluster.GetValue(null);
                var activityProcessPtr = activityProcess.GetValue(null);
                var activityProcessIdPtr = activityProcessId.GetValue();
                var userTokenPtr = userToken.GetValue(string.Empty);
                // updateInflight defaults to false; the in-flight activity is only validated and
                // acted on when both it and the flag are supplied.
                var updateInflightPtr = updateInflight.GetValue(false);
                var inFlightActivityPtr = inFlightActivity.GetValue(null);

                if (clusterPtr == null)
                {
                    apiReturn.AddError(new ArgumentNullException(nameof(cluster)));
                }

                if (activityProcessPtr == null && activityProcessIdPtr == null)
                {
                    apiReturn.AddError(new ArgumentException("ActivityProcess object or ActivityProcess Id required"));
                }

                if (apiReturn.HasErrors())
                {
                    return apiReturn;
                }

                // The copy is resolved with the retrying lookup, and its BaseId then leads to the
                // live process.
                activityProcessIdPtr = activityProcessPtr != null ? activityProcessPtr.Id : activityProcessIdPtr;

                //Get the activity process from database. Use the get with retry function since we want to stop until this can happen.
                var domainActivityProcessCheckedOut = (ActivityProcess)clusterPtr.GetActivityProcessWithRetry((Guid)activityProcessIdPtr);

                // Single throws if the live process is missing from the cluster collection or
                // appears twice; the outer catch reports that.
                var liveVersion = (ActivityProcess) clusterPtr.ActivityProcesses.Single(p => p.ID == domainActivityProcessCheckedOut.BaseId);

                // The token is compared case-insensitively against the live process, not the copy.
                // A live process with a null token never matches a non-null caller token, because
                // string.Compare orders null before every string.
                if (string.Compare(liveVersion.CheckOutUserToken, userTokenPtr, true) != 0)
                {
                    apiReturn.AddError(new Exception($"UserToken: {userToken} does not have permission to check in ActivityProcess: {activityProcessIdPtr}"));
                    return apiReturn;
                }

                // An in-flight activity must belong to the checked-out copy; this check runs
                // before any flag is cleared.
                if (updateInflightPtr.Value && inFlightActivityPtr != null)
                {
                    if (domainActivityProcessCheckedOut.Activities.SingleOrDefault(x => x.ID == inFlightActivityPtr.Id) == null)
                    {
                        apiReturn.AddError(new Exception("InflightActivity entered does not exist on the current ActivityProcess."));
                        return apiReturn;
                    }
                }

                //Release the checkout on the item and the database object
                domainActivityProcessCheckedOut.CheckOutUserId = null;
                // Once CheckOutUserId is no longer -1, the copy passes Get's pending filter, so
                // with its higher version it becomes what Get returns as the latest version for
                // that name.
                domainActivityProcessCheckedOut.CheckOutUserToken = null;
                domainActivityProcessCheckedOut.UpdateInDB();

                // The live process's lock is released last, after the copy has been saved.
                liveVersion.CheckOutUserToken = null;
                liveVersion.CheckOutUserId = null;
                liveVersion.UpdateInDB();

                // The in-flight path releases the locks but returns no payload.
                if (updateInflightPtr.Value && inFlightActivityPtr != null)
                {
                    return apiReturn; //We aren't returning the activity process because it hasn't checked in yet.
                }

                // A normal check-in returns the formerly checked-out copy, now unlocked.
                apiReturn.Payload = (Capture.Core.Data.Api.Configuration.ActivityProcess)domainActivityProcessCheckedOut;
            }
            catch (Exception exception)
            {
                apiReturn.AddError(exception);
            }

            return apiReturn;
        }


        /// <summary>
        /// Undoes the check out of an activity process
        /// </summary>
        /// <param name="cluster">API Cluster to use for this call</param>
        /// <param name="activityProcess">Checked out activity process associated with the live one</param>
        /// <param name="activityProcessId"></param>
        /// <param name="userToken">Use Token that checked out</param>
        /// <returns></returns>
        [ApiMethod(Verb = "UndoCheckOut", Noun = "ActivityProcess")]
        public static ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess> UndoCheckOut([SessionInject] ApiParameter<ICluster> cluster, [Pipeline] [ParamSet("ByObject")] ApiParameter<Capture.Core.Data.Api.Configuration.ActivityProcess> activityProcess, [Pipeline] [ParamSet("ById")] ApiParameter<Guid?> activityProcessId, [Required] ApiParameter<string> userToken)
        {
            // UndoCheckOut discards the checked-out copy and its activities and unlocks the live
            // process, which is returned.
            var apiReturn = new ApiReturn<Capture.Core.Data.Api.Configuration.ActivityProcess>();

            try
            {
                //Pull out params
                var clusterPtr = cluster.GetValue(null);
                var activityProcessPtr = activityProcess.GetValue(null);
                var activityProcessIdPtr = activityProcessId.GetValue();
                var userTokenPtr = userToken.GetValue(string.Empty);

                if (clusterPtr == null)
                {
                    apiReturn.AddError(new ArgumentNullException(nameof(cluster)));
                }

                if (activityProcessPtr == null && activityProcessIdPtr == null)
                {
                    apiReturn.AddError(new ArgumentException("ActivityProcess object or ActivityProcess Id required"));
                }

                if (apiReturn.HasErrors())
                {
                    return apiReturn;
                }

                // Same id resolution as the other methods: the object's Id first, then the
                // supplied id.
                activityProcessIdPtr = activityProcessPtr != null ? activityProcessPtr.Id : activityProcessIdPtr;

                // Unlike CheckIn, the copy is looked up only in the in-memory collection, and
                // Single throws if it is absent.
                var domainActivityProcessCheckedOut = (ActivityProcess)clusterPtr.ActivityProcesses.Single(p => p.ID == activityProcessIdPtr);

                // The live process is found through the copy's BaseId, as set by CheckOut.
                var liveActivityProcess = (ActivityProcess)clusterPtr.ActivityProcesses.Single(p => p.ID == domainActivityProcessCheckedOut.BaseId);

                // Only the token that holds the live lock may undo it, compared
                // case-insensitively.
                if (string.Compare(liveActivityProcess.CheckOutUserToken, userTokenPtr, true) != 0)
                {
                    apiReturn.AddError(new Exception($"UserToken: {userToken} does not have permission to undocheckout ActivityProcess: {domainActivityProcessCheckedOut.ID}"));
                    return apiReturn;
                }

                //Remove the checked out activities
                while (ActivityLogic.Get(cluster, null, new ApiParameter<Guid?>(activityProcessIdPtr)).Payload.Length > 0)
                {
                    // The loop queries the activities again on every pass and removes the first
                    // activity of the copy's in-memory list, continuing until Get reports none
                    // left for this process id.
                    ActivityLogic.Remove(cluster, new ApiParameter<Capture.Core.Data.Api.Configuration.Activity>((Capture.Core.Data.Api.Configuration.Activity)(Activity) domainActivityProcessCheckedOut.Activities.First()), null);
                }

                // The copy is deleted from the database only after its activities are gone.
                domainActivityProcessCheckedOut.RemoveFromDB();

                // The live process is unlocked in the database before the in-memory cleanup of the
                // copy.
                liveActivityProcess.CheckOutUserToken = null;
                liveActivityProcess.CheckOutUserId = null;
                liveActivityProcess.UpdateInDB();

                //Make sure check out flag is off, then remove it from the collection
                domainActivityProcessCheckedOut.CheckOutUserId = null;
                // The discarded copy's flags are cleared in memory too, in case other code still
                // holds a reference to it, and then it is dropped from the collection.
                domainActivityProcessCheckedOut.CheckOutUserToken = null;
                clusterPtr.ActivityProcesses.Remove(domainActivityProcessCheckedOut);

                // The payload is the live process, since the copy no longer exists.
                apiReturn.Payload = (Capture.Core.Data.Api.Configuration.ActivityProcess)liveActivityProcess;

            }
            catch (Exception exception)
            {
                apiReturn.AddError(exception);
            }

            return apiReturn;
        }
    }
}
