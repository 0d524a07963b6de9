/*
 * Manages a cluster's scheduled job records through static operations. They create, list, update,
 * delete, unlock and stop jobs, and run a paged search with a matching count. The six methods with
 * an ApiMethod attribute share one shape: unwrap each ApiParameter with a fallback value, add an
 * ArgumentNullException for each absent required input, return early if any error was recorded,
 * then call the cluster's CoreDB and turn any exception into an error on the returned ApiReturn
 * instead of throwing. Set, Remove and Stop reload the stored record by id through
 * GetScheduledJobs before acting on it, and Stop also finds the locking worker through WorkerLogic
 * and queues a directive through SystemDirectiveLogic. Search and SearchCount issue the same
 * CoreDB search and read its first and second tuple items, with no validation or exception
 * capture.
 */
namespace Capture.Core.Data.Jobs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ApiGenerator.Contracts.GenerationAttributes;
    using ApiGenerator.Contracts.GenerationAttributes.Class;
    using ApiGenerator.Contracts.GenerationAttributes.Method;
    using ApiGenerator.Contracts.GenerationAttributes.Parameter;
    using ApiGenerator.Contracts.Objects;
    using Configuration;
    using Contracts.Configuration;
    using Contracts.Jobs;
    using Contracts.WorkItems;

    [GenerateApi(ApiTarget.Rest, ApiTarget.PowerShell)]
    public class ScheduledJobLogic
    {
        /// <summary>
        /// Creates a scheduled job from a script that already exists in the cluster, optionally
        /// tied to one of its job schedules, writes it through CoreDB and returns the new object.
        /// The script may be named by object or by id and one of the two is required; the schedule
        /// is optional.
        /// </summary>
        [ApiMethod(Verb = "Add", Noun = "ScheduledJob")]
        [DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<Api.Jobs.ScheduledJob> Add(
            [SessionInject] ApiParameter<ICluster> cluster,
            [ParamSet("ByObject"), Required, Pipeline] ApiParameter<Api.Jobs.JobScript> jobScript = null,
            [ParamSet("ById"), Required, Pipeline] ApiParameter<Guid?> jobScriptId = null,
            [ParamSet("ById"), Pipeline] ApiParameter<Guid?> jobScheduleId = null,
            ApiParameter<string> name = null,
            [ParamSet("ByObject"), Pipeline] ApiParameter<Api.Jobs.JobSchedule> jobSchedule = null,
            [Required] ApiParameter<string> displayName = null,
            ApiParameter<DateTime?> nextRuntime = null,
            ApiParameter<bool?> runNow = null,
            ApiParameter<Api.Configuration.ParameterList> parameterList = null,
            ApiParameter<string> parameters = null,
            ApiParameter<string> limiter = null,
            ApiParameter<bool?> enabled = null,
            ApiParameter<Guid?> specifiedId = null,
            ApiParameter<bool?> systemCreated = null)
        {
            // Validation failures and any caught exception are both reported through this object,
            // and Payload is only assigned once the record has been written.
            var returnValue = new ApiReturn<Api.Jobs.ScheduledJob>();

            try
            {
                // Each value is unwrapped with the second argument as its fallback; here name,
                // displayName, parameters and limiter fall back to an empty string, runNow to
                // false and enabled to true.
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, (ICluster) null);
                var jobScriptPtr = GenerateApiHelper.GetApiParameterValue(jobScript, (Api.Jobs.JobScript) null);
                var jobScriptIdPtr = GenerateApiHelper.GetApiParameterValue(jobScriptId, (Guid?) null);
                var jobScheduleIdPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleId, (Guid?) null);
                var namePtr = GenerateApiHelper.GetApiParameterValue(name, string.Empty);
                var jobSchedulePtr = GenerateApiHelper.GetApiParameterValue(jobSchedule, (Api.Jobs.JobSchedule) null);
                var displayNamePtr = GenerateApiHelper.GetApiParameterValue(displayName, string.Empty);
                var nextRuntimePtr = GenerateApiHelper.GetApiParameterValue(nextRuntime, (DateTime?) null);
                var runNowPtr = GenerateApiHelper.GetApiParameterValue(runNow, false);
                var parameterListPtr = GenerateApiHelper.GetApiParameterValue(parameterList, (Api.Configuration.ParameterList) null);
                var parametersPtr = GenerateApiHelper.GetApiParameterValue(parameters, string.Empty);
                var limiterPtr = GenerateApiHelper.GetApiParameterValue(limiter, string.Empty);
                var enabledPtr = GenerateApiHelper.GetApiParameterValue(enabled, true);
                var specifiedIdPtr = GenerateApiHelper.GetApiParameterValue(specifiedId, (Guid?) null);
                var systemCreatedPtr = GenerateApiHelper.GetApiParameterValue(systemCreated, false);

                // All checks run before the single HasErrors test, so a caller missing both the
                // cluster and the script gets all three errors in one response.
                if (clusterPtr == null)
                {
                    returnValue.AddError(new ArgumentNullException("cluster"));
                }

                // Either the script object or its id is enough; when both are missing one error is
                // added per alternative so the caller sees both names.
                if (jobScriptPtr == null && jobScriptIdPtr == null)
                {
                    returnValue.AddError(new ArgumentNullException("jobScript"));
                    returnValue.AddError(new ArgumentNullException("jobScriptId"));
                }

                if (GenerateApiHelper.HasErrors(returnValue))
                {
                    return returnValue;
                }

                // A null or empty display name takes the job name, so name "Nightly" with no
                // displayName stores "Nightly" in both; if name was also omitted both stay empty
                // strings.
                if (string.IsNullOrEmpty(displayNamePtr))
                {
                    displayNamePtr = namePtr;
                }

                // An explicit jobScriptId wins over the id of a passed script object, which is
                // only read when no id came in; the validation above guarantees one of the two is
                // present.
                jobScriptIdPtr = jobScriptIdPtr ?? jobScriptPtr.Id;
                // For the schedule the precedence is reversed: a passed schedule object overrides
                // jobScheduleId, and with neither the id stays null.
                jobScheduleIdPtr = jobSchedulePtr == null ? jobScheduleIdPtr : jobSchedulePtr.Id;

                // SingleOrDefault over the cluster's JobScripts throws if two scripts share the id
                // and yields null if none matches; in that case reading its ID in the constructor
                // call throws and the catch records the failure.
                var jobScriptSource =
                    clusterPtr.JobScripts.SingleOrDefault(js => js.ID == (jobScriptIdPtr ?? Guid.Empty));

                // An unmatched schedule is allowed: when nothing is found the constructor below
                // receives Guid.Empty in its schedule id position.
                var jobScheduleSource =
                    clusterPtr.JobSchedules.SingleOrDefault(js => js.ID == jobScheduleIdPtr);

                // When specifiedId is supplied it is passed to the constructor in place of
                // Guid.Empty; nothing here checks for an existing record with that id.
                var scheduleIdPtr = specifiedIdPtr ?? Guid.Empty;

                // A null runNow becomes true only when no schedule object was passed, so a job
                // created without a schedule object is due immediately unless runNow is explicitly
                // false.
                runNowPtr = runNowPtr ?? (jobSchedulePtr == null);
                // The next runtime becomes now whenever runNow is true or no nextRuntime was
                // given. Example: runNow false with nextRuntime 02:00 keeps 02:00, while runNow
                // false with no nextRuntime still gets the current UTC time, so
                // nextRuntimePtr.Value below always has a value.
                if (runNowPtr.Value || !nextRuntimePtr.HasValue)
                {
                    nextRuntimePtr = DateTime.UtcNow;
                }

                // Script id, name, body, scope and type are copied from the cluster's script at
                // creation time. The parameter string is the ParameterList's text when one was
                // given, otherwise the raw parameters string, and a null enabled value becomes
                // true.
                var scheduledJob =
                    new Jobs.ScheduledJob(
                        jobScriptSource.ID,
                        jobScriptSource.Name,
                        jobScheduleSource == null ? Guid.Empty : jobScheduleSource.ID,
                        namePtr,
                        displayNamePtr,
                        jobScriptSource.Script,
                        limiterPtr,
                        jobScriptSource.JobScope,
                        jobScriptSource.JobType,
                        parameterListPtr?.ToString() ?? parametersPtr,
                        nextRuntimePtr.Value,
                        null,
                        scheduleIdPtr,
                        enabledPtr ?? true,
                        null,
                        sysCreated:systemCreatedPtr.Value);

                // The record is written first and the same in-memory object then becomes the
                // payload, so a failing write leaves Payload unassigned and only the exception
                // comes back.
                clusterPtr.CoreDB.CreateScheduledJob(scheduledJob);

                returnValue.Payload = scheduledJob;
            }
            catch(Exception ex)
            {
                returnValue.AddError(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Lists scheduled jobs by passing each filter straight to CoreDB.GetScheduledJobs; any
        /// filter left unset reaches it as null. Script and schedule may each be given by object or
        /// by id.
        /// </summary>
        [ApiMethod(Verb = "Get", Noun = "ScheduledJob")]
        [DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<Api.Jobs.ScheduledJob[]> Get(
            [SessionInject] ApiParameter<ICluster> cluster,
            [ParamSet("ByObject"), Pipeline] ApiParameter<Api.Jobs.JobScript> jobScript = null,
            [ParamSet("ById"), Pipeline] ApiParameter<Guid?> jobScriptId = null,
            [ParamSet("ByObject"), Pipeline] ApiParameter<Api.Jobs.JobSchedule> jobSchedule = null,
            [ParamSet("ById"), Pipeline] ApiParameter<Guid?> jobScheduleId = null,
            ApiParameter<Guid?> scheduledJobId = null,
            ApiParameter<Api.Configuration.ParameterList> parameterList = null,
            ApiParameter<string> parameters = null,
            ApiParameter<Contracts.Jobs.JobType?> jobType = null,
            ApiParameter<int?> lockedWorkerId = null,
            ApiParameter<Guid?> lockWorkerChildId = null)
        {
            var returnValue = new ApiReturn<Api.Jobs.ScheduledJob[]>();

            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, (ICluster) null);
                var jobScriptPtr = GenerateApiHelper.GetApiParameterValue(jobScript, (Api.Jobs.JobScript) null);
                var jobScriptIdPtr = GenerateApiHelper.GetApiParameterValue(jobScriptId, (Guid?) null);
                var jobSchedulePtr = GenerateApiHelper.GetApiParameterValue(jobSchedule, (Api.Jobs.JobSchedule) null);
                var jobScheduleIdPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleId, (Guid?) null);
                var scheduledJobIdPtr = GenerateApiHelper.GetApiParameterValue(scheduledJobId, (Guid?) null);
                var parameterListPtr = GenerateApiHelper.GetApiParameterValue(parameterList, (Api.Configuration.ParameterList) null);
                // Unlike Add, an omitted parameters string falls back to null rather than an empty
                // string, so null is what GetScheduledJobs receives.
                var parametersPtr = GenerateApiHelper.GetApiParameterValue(parameters, (string) null);
                // The type argument is written out because a bare null fallback gives the compiler
                // no type to infer the nullable enum from.
                var jobTypePtr = GenerateApiHelper.GetApiParameterValue<Contracts.Jobs.JobType?>(jobType, null);
                var lockedWorkerIdPtr = GenerateApiHelper.GetApiParameterValue(lockedWorkerId, (int?) null);
                var lockWorkerChildIdPtr = GenerateApiHelper.GetApiParameterValue(lockWorkerChildId, (Guid?) null);

                if (clusterPtr == null)
                {
                    returnValue.AddError(new ArgumentNullException("cluster"));
                }

                if (GenerateApiHelper.HasErrors(returnValue))
                {
                    return returnValue;
                }

                // For both script and schedule an explicit id wins, and the passed object's Id is
                // only read when no id was given.
                if (jobScriptIdPtr == null && jobScriptPtr != null)
                {
                    jobScriptIdPtr = jobScriptIdPtr ?? jobScriptPtr.Id;
                }

                if (jobScheduleIdPtr == null && jobSchedulePtr != null)
                {
                    jobScheduleIdPtr = jobScheduleIdPtr ?? jobSchedulePtr.Id;
                }

                var result = new List<Api.Jobs.ScheduledJob>();

                // The foreach variable's declared type makes C# cast each returned element to
                // Jobs.ScheduledJob before it joins the API-typed list; a failed cast is caught
                // below and reported as an error.
                foreach (Jobs.ScheduledJob scheduledJobItem in clusterPtr.CoreDB.GetScheduledJobs(
                    jobScriptIdPtr,
                    jobScheduleIdPtr,
                    scheduledJobIdPtr,
                    parameterListPtr?.ToString() ?? parametersPtr,
                    jobTypePtr,
                    lockedWorkerIdPtr,
                    lockWorkerChildIdPtr))
                {
                    result.Add(scheduledJobItem);
                }

                // With no matches the payload is an empty array, not null.
                returnValue.Payload = result.ToArray();
            }
            catch(Exception ex)
            {
                returnValue.AddError(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Updates one stored scheduled job found by id, changing only the fields whose parameters
        /// were supplied, saves it through CoreDB and returns the updated record. Every optional
        /// parameter falls back to null, which is how an omitted field is told apart from one being
        /// set.
        /// </summary>
        [ApiMethod(Verb = "Set", Noun = "ScheduledJob")]
        public static ApiReturn<Api.Jobs.ScheduledJob> Set(
            [SessionInject] ApiParameter<ICluster> cluster,
            [ParamSet("ByObject"), Pipeline] ApiParameter<Api.Jobs.ScheduledJob> scheduledJob = null,
            [ParamSet("ById"), Pipeline] ApiParameter<Guid?> scheduledJobId = null,
            [ParamSet("ById", "ByObject")] ApiParameter<string> displayName = null,
            [ParamSet("ById", "ByObject")] ApiParameter<DateTime?> nextRuntime = null,
            [ParamSet("ById", "ByObject")] ApiParameter<bool?> runNow = null,
            [ParamSet("ById", "ByObject")] ApiParameter<Api.Configuration.ParameterList> parameterList = null,
            [ParamSet("ById", "ByObject")] ApiParameter<string> parameterDefinition = null,
            [ParamSet("ById", "ByObject")] ApiParameter<string> limiter = null,
            [ParamSet("ById", "ByObject")] ApiParameter<ItemStatus?> status = null,
            [ParamSet("ById", "ByObject")] ApiParameter<bool?> enabled = null,
            [ParamSet("ById", "ByObject")] ApiParameter<string> scriptBlock = null,
            [ParamSet("ById", "ByObject")] ApiParameter<Guid?> jobScheduleId = null,
            [ParamSet("ById", "ByObject")] ApiParameter<bool?> systemCreated = null,
            [ParamSet("ById", "ByObject")] ApiParameter<Guid?> lockedWorkerChildId = null)
        {
            var returnValue = new ApiReturn<Api.Jobs.ScheduledJob>();

            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, (ICluster) null);
                var scheduledJobPtr = GenerateApiHelper.GetApiParameterValue(scheduledJob, (Api.Jobs.ScheduledJob) null);
                var scheduledJobIdPtr = GenerateApiHelper.GetApiParameterValue(scheduledJobId, (Guid?) null);
                var displayNamePtr = GenerateApiHelper.GetApiParameterValue(displayName, (string) null);
                var nextRuntimePtr = GenerateApiHelper.GetApiParameterValue(nextRuntime, (DateTime?) null);
                var runNowPtr = GenerateApiHelper.GetApiParameterValue(runNow, (bool?) null);
                var parameterListPtr = GenerateApiHelper.GetApiParameterValue(parameterList, (Api.Configuration.ParameterList) null);
                var parameterDefinitionPtr = GenerateApiHelper.GetApiParameterValue(parameterDefinition, (string) null);
                var limiterPtr = GenerateApiHelper.GetApiParameterValue(limiter, (string) null);
                var statusPtr = GenerateApiHelper.GetApiParameterValue(status, (ItemStatus?) null);
                var enabledPtr = GenerateApiHelper.GetApiParameterValue(enabled, (bool?) null);
                var scriptBlockPtr = GenerateApiHelper.GetApiParameterValue(scriptBlock, (string) null);
                var jobScheduleIdPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleId, (Guid?) null);
                var systemCreatedPtr = GenerateApiHelper.GetApiParameterValue(systemCreated, (bool?) null);
                var lockedWorkerChildIdPtr = GenerateApiHelper.GetApiParameterValue(lockedWorkerChildId, (Guid?) null);

                if (clusterPtr == null)
                {
                    returnValue.AddError(new ArgumentNullException("cluster"));
                }

                // The job may be named by object or by id; with neither, both errors are added and
                // nothing is loaded.
                if (scheduledJobPtr == null && scheduledJobIdPtr == null)
                {
                    returnValue.AddError(new ArgumentNullException("scheduledJob"));
                    returnValue.AddError(new ArgumentNullException("scheduledJobId"));
                }

                if (GenerateApiHelper.HasErrors(returnValue))
                {
                    return returnValue;
                }

                // An explicit scheduledJobId wins over the passed object's Id.
                scheduledJobIdPtr = scheduledJobIdPtr ?? scheduledJobPtr.Id;

                // The record is reloaded from CoreDB rather than taken from the passed object, so
                // stored values are the base of the update and fields not supplied keep what was
                // stored.
                var scheduledJobSource =
                    clusterPtr.CoreDB.GetScheduledJobs(
                        null,
                        null,
                        scheduledJobIdPtr)
                        .SingleOrDefault() as Jobs.ScheduledJob;

                // When only an id was given, the loaded record also stands in as the caller's
                // object, so the Replace call further down receives the same instance twice.
                if (scheduledJobPtr == null)
                {
                    scheduledJobPtr = scheduledJobSource;
                }

                // Next runtime precedence: runNow true sets it to now; otherwise a supplied
                // jobScheduleId recomputes it from that schedule; only when neither applies does
                // an explicit nextRuntime survive. Example: runNow false, jobScheduleId S and
                // nextRuntime 02:00 stores the time S computes, not 02:00.
                if (runNowPtr.HasValue && runNowPtr.Value)
                {
                    nextRuntimePtr = DateTime.UtcNow;
                }
                else if (jobScheduleIdPtr != null)
                {
                    // SingleOrDefault over the cluster's JobSchedules yields null for an unknown
                    // id, in which case the call on sched below throws and the catch reports it.
                    var sched =
                        clusterPtr.JobSchedules.SingleOrDefault(js => js.ID == (jobScheduleIdPtr ?? Guid.Empty));
                    // The next time is derived from the stored record's LastRun, with null passed
                    // as the second argument.
                    nextRuntimePtr = sched.NextScheduleTimeUTC(scheduledJobSource.LastRun, null);
                }

                // With no runNow, schedule id or nextRuntime supplied, the stored NextRuntime is
                // left unchanged.
                if (nextRuntimePtr.HasValue)
                {
                    scheduledJobSource.NextRuntime = nextRuntimePtr.Value;
                }

                if (statusPtr.HasValue)
                {
                    scheduledJobSource.Status = statusPtr.Value;
                }

                // A ParameterList wins over parameterDefinition, and parameterDefinition is only
                // tested for null, so an empty string does overwrite the stored parameters.
                if (parameterListPtr != null)
                {
                    scheduledJobSource.Parameters = parameterListPtr.ToString();
                }
                else if (parameterDefinitionPtr != null)
                {
                    scheduledJobSource.Parameters = parameterDefinitionPtr;
                }

                // Display name, limiter and script block are replaced only by non-blank text, so
                // none of them can be cleared or set to whitespace through this method.
                if (!String.IsNullOrWhiteSpace(displayNamePtr))
                {
                    scheduledJobSource.DisplayName = displayNamePtr;
                }

                if (!String.IsNullOrWhiteSpace(limiterPtr))
                {
                    scheduledJobSource.Limiter = limiterPtr;
                }

                if (!String.IsNullOrWhiteSpace(scriptBlockPtr))
                {
                    scheduledJobSource.ScriptBlock = scriptBlockPtr;
                }

                if (enabledPtr.HasValue)
                {
                    scheduledJobSource.Enabled = enabledPtr.Value;
                }

                // A supplied schedule id is stored here as well as being used above to recompute
                // NextRuntime.
                if (jobScheduleIdPtr.HasValue)
                {
                    scheduledJobSource.JobScheduleId = jobScheduleIdPtr.Value;
                }

                if (systemCreatedPtr.HasValue)
                {
                    scheduledJobSource.SystemCreated = systemCreatedPtr.Value;
                }

                if (lockedWorkerChildIdPtr.HasValue)
                {
                    scheduledJobSource.LockedWorkerChildId = lockedWorkerChildIdPtr.Value;
                }

                // The save happens before Replace is called, so an exception from the save leaves
                // the caller's object as it was.
                clusterPtr.CoreDB.UpdateScheduledJob(scheduledJobSource);

                if (scheduledJobPtr != null)
                {
                    Api.Jobs.ScheduledJob.Replace(scheduledJobSource, scheduledJobPtr);
                }

                // The payload is the reloaded and updated record, not the object the caller passed
                // in.
                returnValue.Payload = scheduledJobSource;
            }
            catch(Exception ex)
            {
                returnValue.AddError(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Asks CoreDB to unlock every job held by one worker, identified by its numeric id.
        /// </summary>
        [ApiMethod(Verb = "Unlock", Noun = "AllJobs")]
        public static ApiReturn UnlockAllJobs(
            [SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline] ApiParameter<int> workerId)
        {
            var returnValue = new ApiReturn();

            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, (ICluster) null);
                // Zero is the fallback and is treated as missing, so workerId 0 is rejected with
                // an ArgumentNullException; negative ids are passed on unchanged.
                var workerIdPtr = GenerateApiHelper.GetApiParameterValue(workerId, 0);

                if (clusterPtr == null)
                {
                    returnValue.AddError(new ArgumentNullException("cluster"));
                }

                if (workerIdPtr == 0)
                {
                    returnValue.AddError(new ArgumentNullException("workerId"));
                }

                if (GenerateApiHelper.HasErrors(returnValue))
                {
                    return returnValue;
                }

                // Nothing is put in a payload; success shows only as the absence of errors.
                clusterPtr.CoreDB.UnlockAllJobs(workerIdPtr);

            }
            catch(Exception ex)
            {
                returnValue.AddError(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Deletes one scheduled job named by object or by id and returns the record as it was
        /// loaded just before the delete.
        /// </summary>
        [ApiMethod(Verb = "Remove", Noun = "ScheduledJob")]
        public static ApiReturn Remove(
            [SessionInject] ApiParameter<ICluster> cluster,
            [ParamSet("ByObject"), Pipeline] ApiParameter<Api.Jobs.ScheduledJob> scheduledJob = null,
            [ParamSet("ById"), Pipeline] ApiParameter<Guid?> scheduledJobId = null)
        {
            // The generic ApiReturn built here is returned through the declared non-generic
            // ApiReturn type, so the deleted record travels in Payload even though the signature
            // does not show it.
            var returnValue = new ApiReturn<Api.Jobs.ScheduledJob>();

            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, (ICluster) null);
                var scheduledJobPtr = GenerateApiHelper.GetApiParameterValue(scheduledJob, (Api.Jobs.ScheduledJob) null);
                var scheduledJobIdPtr = GenerateApiHelper.GetApiParameterValue(scheduledJobId, (Guid?) null);

                if (clusterPtr == null)
                {
                    returnValue.AddError(new ArgumentNullException("cluster"));
                }

                if (scheduledJobPtr == null && scheduledJobIdPtr == null)
                {
                    returnValue.AddError(new ArgumentNullException("scheduledJob"));
                    returnValue.AddError(new ArgumentNullException("scheduledJobId"));
                }

                if (GenerateApiHelper.HasErrors(returnValue))
                {
                    return returnValue;
                }

                // As in Set, an explicit id wins over the passed object's Id.
                scheduledJobIdPtr = scheduledJobIdPtr ?? scheduledJobPtr.Id;

                // The record is loaded before the delete so the payload can carry its values; if
                // the id matches nothing, Payload is null but the delete is still issued.
                var scheduledJobSource =
                    clusterPtr.CoreDB.GetScheduledJobs(
                        null,
                        null,
                        scheduledJobIdPtr)
                        .SingleOrDefault() as Jobs.ScheduledJob;

                // The delete is keyed only by the scheduled job id, with null passed in the first
                // position.
                clusterPtr.CoreDB.DeleteScheduledJob(null, scheduledJobIdPtr);

                returnValue.Payload = scheduledJobSource;
            }
            catch(Exception ex)
            {
                returnValue.AddError(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Stops a scheduled job held by a worker child by queuing a "stopwork" directive for that
        /// worker's machine; the stored job record itself is not modified here.
        /// </summary>
        [ApiMethod(Verb = "Stop", Noun = "ScheduledJob")]
        public static ApiReturn<Api.Jobs.ScheduledJob> Stop(
            [SessionInject] ApiParameter<ICluster> cluster,
            [ParamSet("ByObject"), Pipeline] ApiParameter<Api.Jobs.ScheduledJob> scheduledJob = null,
            [ParamSet("ById"), Pipeline] ApiParameter<Guid?> scheduledJobId = null)
        {
            var returnValue = new ApiReturn<Api.Jobs.ScheduledJob>();

            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, (ICluster) null);
                var scheduledJobPtr = GenerateApiHelper.GetApiParameterValue(scheduledJob, (Api.Jobs.ScheduledJob) null);
                var scheduledJobIdPtr = GenerateApiHelper.GetApiParameterValue(scheduledJobId, (Guid?) null);

                if (clusterPtr == null)
                {
                    returnValue.AddError(new ArgumentNullException("cluster"));
                }

                if (scheduledJobPtr == null && scheduledJobIdPtr == null)
                {
                    returnValue.AddError(new ArgumentNullException("scheduledJob"));
                    returnValue.AddError(new ArgumentNullException("scheduledJobId"));
                }

                if (GenerateApiHelper.HasErrors(returnValue))
                {
                    return returnValue;
                }

                scheduledJobIdPtr = scheduledJobIdPtr ?? scheduledJobPtr.Id;

                // The record is reloaded by id, so the lock fields tested below are the stored
                // ones rather than those on the caller's object.
                var scheduledJobSource =
                    clusterPtr.CoreDB.GetScheduledJobs(
                        null,
                        null,
                        scheduledJobIdPtr)
                        .SingleOrDefault() as Jobs.ScheduledJob;

                // Only a job with a LockedWorkerChildId gets a directive; a job without one is
                // returned as loaded, with no error.
                if (scheduledJobSource.LockedWorkerChildId != null)
                {
                    // The worker is looked up by LockedWorkerId through WorkerLogic.Get, which
                    // receives the original cluster parameter rather than the unwrapped value.
                    var workers =
                        WorkerLogic.Get(cluster, new ApiParameter<int?>(scheduledJobSource.LockedWorkerId));
                    // The lookup's output records are copied onto this result before the match
                    // check, so the caller receives them on failure as well.
                    returnValue.AppendOutputRecords(workers.OutputRecords);
                    // With no worker found an error is added, and the early return below sends it
                    // back before any directive is queued.
                    if (workers.Payload.Count() == 0)
                    {
                        returnValue.AddError(
                            new Exception("Could not find associated worker."));
                    }

                    if (GenerateApiHelper.HasErrors(returnValue))
                    {
                        return returnValue;
                    }

                    // The directive targets the first matching worker's machine name and carries
                    // the child id as a string. cluster.Payload is cast to the concrete
                    // Configuration.Cluster, so any other ICluster implementation raises an
                    // InvalidCastException that the catch records.
                    SystemDirectiveLogic.Add(
                        (Configuration.Cluster) cluster.Payload,
                        workers.Payload.First().MachineName,
                        "stopwork",
                        scheduledJobSource.LockedWorkerChildId.ToString());
                }

                // Payload is the record as loaded; queuing the directive changes none of its
                // fields.
                returnValue.Payload = scheduledJobSource;
            }
            catch(Exception ex)
            {
                returnValue.AddError(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Runs a filtered, ordered and paged search over scheduled jobs and returns the records of
        /// the requested page. There is no cluster check and no try/catch here, so a null cluster
        /// or a failing query reaches the caller as an exception instead of an error on the
        /// ApiReturn.
        /// </summary>
        public static ApiReturn<List<Api.Jobs.ScheduledJob>> Search(
            [SessionInject] ApiParameter<ICluster> cluster,
            ApiParameter<string> name,
            ApiParameter<string> displayName,
            ApiParameter<int?> lockedWorkerId,
            ApiParameter<int?> status,
            ApiParameter<Guid?> jobInstanceId,
            ApiParameter<DateTime?> lastRuntimeFrom,
            ApiParameter<DateTime?> lastRuntimeTo,
            ApiParameter<DateTime?> nextRuntimeFrom,
            ApiParameter<DateTime?> nextRuntimeTo,
            ApiParameter<bool?> systemCreated,
            ApiParameter<string> orderByColumn,
            ApiParameter<string> orderByDirection,
            ApiParameter<int?> pageSize,
            ApiParameter<int?> pageNumber)
        {
            var returnValue = new ApiReturn<List<Api.Jobs.ScheduledJob>>();

            string namePtr = GenerateApiHelper.GetApiParameterValue(name, (string) null);
            string displayNamePtr = GenerateApiHelper.GetApiParameterValue(displayName, (string) null);
            int? lockedWorkerIdPtr = GenerateApiHelper.GetApiParameterValue(lockedWorkerId, (int?) null);
            // Status is taken as a raw int here, unlike the ItemStatus enum that Set accepts.
            int? statusPtr = GenerateApiHelper.GetApiParameterValue(status, (int?) null);
            Guid? jobInstanceIdPtr = GenerateApiHelper.GetApiParameterValue(jobInstanceId, (Guid?) null);
            DateTime? lastRuntimeFromPtr = GenerateApiHelper.GetApiParameterValue(lastRuntimeFrom, (DateTime?) null);
            DateTime? lastRuntimeToPtr = GenerateApiHelper.GetApiParameterValue(lastRuntimeTo, (DateTime?) null);
            DateTime? nextRuntimeFromPtr = GenerateApiHelper.GetApiParameterValue(nextRuntimeFrom, (DateTime?) null);
            DateTime? nextRuntimeToPtr = GenerateApiHelper.GetApiParameterValue(nextRuntimeTo, (DateTime?) null);
            bool? systemCreatedPtr = GenerateApiHelper.GetApiParameterValue(systemCreated, (bool?) null);
            string orderByColumnPtr = GenerateApiHelper.GetApiParameterValue(orderByColumn, (string) null);
            string orderByDirectionPtr = GenerateApiHelper.GetApiParameterValue(orderByDirection, default(string));
            int? pageSizePtr = GenerateApiHelper.GetApiParameterValue(pageSize, (int?) null);
            int? pageNumberPtr = GenerateApiHelper.GetApiParameterValue(pageNumber, (int?) null);

            // CoreDB is both the receiver and the first argument of SearchScheduledJobs. The
            // result is a tuple: Item1 holds the matching records iterated below and Item2 is the
            // integer that SearchCount returns.
            var records = cluster.Payload.CoreDB.SearchScheduledJobs(
                cluster.Payload.CoreDB,
                namePtr,
                displayNamePtr,
                lockedWorkerIdPtr,
                statusPtr,
                jobInstanceIdPtr,
                lastRuntimeFromPtr,
                lastRuntimeToPtr,
                nextRuntimeFromPtr,
                nextRuntimeToPtr,
                systemCreatedPtr,
                orderByColumnPtr,
                orderByDirectionPtr,
                pageSizePtr,
                pageNumberPtr);

            // An empty search yields an empty list rather than a null payload.
            returnValue.Payload = new List<Api.Jobs.ScheduledJob>();

            // As in Get, the foreach variable's type casts each record to Jobs.ScheduledJob before
            // it is added to the API-typed list.
            foreach (Jobs.ScheduledJob scheduledJob in records.Item1)
            {
                returnValue.Payload.Add(scheduledJob);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns only the count from the same search Search runs, taking the identical parameter
        /// list, ordering and paging included. Like Search, it has no cluster check or exception
        /// capture.
        /// </summary>
        public static ApiReturn<int> SearchCount(
            [SessionInject] ApiParameter<ICluster> cluster,
            ApiParameter<string> name,
            ApiParameter<string> displayName,
            ApiParameter<int?> lockedWorkerId,
            ApiParameter<int?> status,
            ApiParameter<Guid?> jobInstanceId,
            ApiParameter<DateTime?> lastRuntimeFrom,
            ApiParameter<DateTime?> lastRuntimeTo,
            ApiParameter<DateTime?> nextRuntimeFrom,
            ApiParameter<DateTime?> nextRuntimeTo,
            ApiParameter<bool?> systemCreated,
            ApiParameter<string> orderByColumn,
            ApiParameter<string> orderByDirection,
            ApiParameter<int?> pageSize,
            ApiParameter<int?> pageNumber)
        {
            var returnValue = new ApiReturn<int>();

            string namePtr = GenerateApiHelper.GetApiParameterValue(name, (string) null);
            string displayNamePtr = GenerateApiHelper.GetApiParameterValue(displayName, (string) null);
            int? lockedWorkerIdPtr = GenerateApiHelper.GetApiParameterValue(lockedWorkerId, (int?) null);
            int? statusPtr = GenerateApiHelper.GetApiParameterValue(status, (int?) null);
            Guid? jobInstanceIdPtr = GenerateApiHelper.GetApiParameterValue(jobInstanceId, (Guid?) null);
            DateTime? lastRuntimeFromPtr = GenerateApiHelper.GetApiParameterValue(lastRuntimeFrom, (DateTime?) null);
            DateTime? lastRuntimeToPtr = GenerateApiHelper.GetApiParameterValue(lastRuntimeTo, (DateTime?) null);
            DateTime? nextRuntimeFromPtr = GenerateApiHelper.GetApiParameterValue(nextRuntimeFrom, (DateTime?) null);
            DateTime? nextRuntimeToPtr = GenerateApiHelper.GetApiParameterValue(nextRuntimeTo, (DateTime?) null);
            bool? systemCreatedPtr = GenerateApiHelper.GetApiParameterValue(systemCreated, (bool?) null);
            string orderByColumnPtr = GenerateApiHelper.GetApiParameterValue(orderByColumn, (string) null);
            string orderByDirectionPtr = GenerateApiHelper.GetApiParameterValue(orderByDirection, default(string));
            int? pageSizePtr = GenerateApiHelper.GetApiParameterValue(pageSize, (int?) null);
            int? pageNumberPtr = GenerateApiHelper.GetApiParameterValue(pageNumber, (int?) null);

            var records = cluster.Payload.CoreDB.SearchScheduledJobs(
                cluster.Payload.CoreDB,
                namePtr,
                displayNamePtr,
                lockedWorkerIdPtr,
                statusPtr,
                jobInstanceIdPtr,
                lastRuntimeFromPtr,
                lastRuntimeToPtr,
                nextRuntimeFromPtr,
                nextRuntimeToPtr,
                systemCreatedPtr,
                orderByColumnPtr,
                orderByDirectionPtr,
                pageSizePtr,
                pageNumberPtr);
            // Only Item2 is kept and the records in Item1 are discarded, though the ordering and
            // paging values were still passed to the query.
            returnValue.Payload = records.Item2;

            return returnValue;
        }
    }
}
