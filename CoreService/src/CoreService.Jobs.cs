/*
 * Exposes job scheduling operations (daily time windows, schedules, scripts and scheduled jobs) as
 * part of the CoreService partial class, each method forwarding its arguments by name to a static
 * logic class and passing Cluster as the first argument. Results come back in one of two forms:
 * Add, Get and most Set methods wrap the logic result's Payload in a DataOperationResult, while
 * Remove methods and the JobScript Set methods wrap the negation of HasError() as a bool. No
 * method validates, caches or changes state itself, so checks on ids, names and nullable fields
 * are left to the logic classes.
 */
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Jobs;
using CoreServiceTypes;
using System;
using System.Collections.Generic;
using CoreServiceTypes.Common;

namespace CoreService
{
    using JobSchedule = Capture.Core.Data.Api.Jobs.JobSchedule;
    using JobScheduleDaily = Capture.Core.Data.Api.Jobs.JobScheduleDaily;
    using JobScript = Capture.Core.Data.Api.Jobs.JobScript;
    using ScheduledJob = Capture.Core.Data.Api.Jobs.ScheduledJob;
    public partial class CoreService : ICoreService
    {
        #region JobScheduleDaily
        /// <summary>
        /// Every argument is nullable and passed on by name, so which fields change when one is
        /// null is decided by JobScheduleDailyLogic.Set; this method does not choose between the
        /// TimeSpan pair and the hour/minute/second values.
        /// </summary>
        public DataOperationResult<JobScheduleDaily> SetJobScheduleDailyById(Guid? id, TimeSpan? startTime,
            TimeSpan? endTime, int? startHour, int? startMinute, int? startSecond, int? endHour, int? endMinute, int? endSecond)
        {
            // Only the Payload of the logic result is wrapped, so a caller sees the updated daily
            // schedule but none of the error state the logic result carries.
            return new DataOperationResult<JobScheduleDaily>
            (JobScheduleDailyLogic.Set(
                Cluster,
                jobScheduleDailyId: id,
                startTime: startTime,
                endTime: endTime,
                startHour: startHour,
                startMinute: startMinute,
                startSecond: startSecond,
                endHour: endHour,
                endMinute: endMinute,
                endSecond: endSecond).Payload);
        }

        /// <summary>
        /// Remove JobScheduleDaily through passed object
        /// </summary>
        /// <param name="permanent">if true, will be permanently deleted</param>
        public DataOperationResult<bool> RemoveJobScheduleDailyByObject(JobScheduleDaily jobScheduleDaily, bool permanent)
        {

            // The bool is inverted from HasError(): a removal that reports an error yields false,
            // and one that reports none yields true, whether or not permanent was set.
            return new DataOperationResult<bool>(!JobScheduleDailyLogic.Remove(Cluster,
                jobScheduleDaily: jobScheduleDaily,
                permanent: permanent).HasError());
        }

        /// <summary>
        /// Remove JobScheduleDaily through passed by Id parameters
        /// </summary>
        /// <param name="permanent">if true, will be permanently deleted</param>
        public DataOperationResult<bool> RemoveJobScheduleDailyById(Guid? id, bool permanent)
        {
            // Uses the id-based Remove overload; a null id is forwarded unchanged and is handled
            // however JobScheduleDailyLogic.Remove treats it.
            return new DataOperationResult<bool>(!JobScheduleDailyLogic.Remove(Cluster,
                jobScheduleDailyId: id,
                permanent: permanent).HasError());
        }
        #endregion

        #region JobSchedule
        /// <summary>
        /// Add JobSchedule through passed parameters
        /// </summary>
        /// <param name="name">JobSchedule Name</param>
        /// <param name="displayName">JobSchedule Display Name</param>
        /// <param name="specifiedId">user can set specified Guid</param>
        /// <param name="systemCreated">sets system created flag</param>
        public DataOperationResult<JobSchedule> AddJobSchedule(string name, string displayName, Guid? specifiedId, string description, bool? systemCreated)
        {
            // The new schedule comes from the Payload alone; specifiedId and systemCreated are
            // passed through as nullable values, so any defaults for them are applied by
            // JobScheduleLogic.Add.
            return new DataOperationResult<JobSchedule>
            (JobScheduleLogic.Add(Cluster,
                name: name,
                displayName: displayName,
                specifiedId: specifiedId,
                description: description,
                systemCreated: systemCreated).Payload);
        }

        /// <summary>
        /// Returns an array because the parameters act as filters that may match several schedules;
        /// the includeSysCreated argument feeds the logic call's includeSystemCreated parameter.
        /// </summary>
        public DataOperationResult<JobSchedule[]> GetJobSchedule(Guid? id, string name, string displayName, bool? includeDeleted, bool? includeSysCreated)
        {
            // All five filters are forwarded even when null, so combining them (for example id
            // together with name) is resolved by JobScheduleLogic.Get.
            return new DataOperationResult<JobSchedule[]>
            (JobScheduleLogic.Get(Cluster,
                jobScheduleId: id,
                name: name,
                displayName: displayName,
                includeDeleted: includeDeleted,
                includeSystemCreated: includeSysCreated).Payload);
        }

        /// <summary>
        /// Update JobSchedule through passed Object
        /// </summary>
        public DataOperationResult<JobSchedule> SetJobScheduleByObject(JobSchedule jobSchedule)
        {
            // Update from a whole object; the Payload returned is the schedule as
            // JobScheduleLogic.Set produced it, which may differ from the object passed in.
            return new DataOperationResult<JobSchedule>
            (JobScheduleLogic.Set(Cluster,
                jobSchedule: jobSchedule).Payload);
        }

        /// <summary>
        /// Update JobSchedule through passed by Id parameters
        /// </summary>
        public DataOperationResult<JobSchedule> SetJobScheduleById(Guid? jobScheduleId, string name, string displayName)
        {
            // Only name and displayName can be changed through this id-based overload; other
            // schedule fields are reached through SetJobScheduleByObject.
            return new DataOperationResult<JobSchedule>
            (JobScheduleLogic.Set(Cluster,
                jobScheduleId: jobScheduleId,
                name: name,
                displayName: displayName).Payload);
        }

        /// <summary>
        /// Remove JobSchedule through passed object
        /// </summary>
        /// <param name="permanent">if true, will be permanently deleted</param>
        public DataOperationResult<bool> RemoveJobScheduleByObject(JobSchedule jobSchedule, bool permanent)
        {
            // As with the other Remove methods, true means HasError() returned false on the logic
            // result, not that a matching schedule was found.
            return new DataOperationResult<bool>(!JobScheduleLogic.Remove(Cluster,
                jobSchedule: jobSchedule,
                permanent: permanent).HasError());
        }

        /// <summary>
        /// Remove jobSchedule through passed by Id Parameters
        /// </summary>
        /// <param name="permanent">if true, will be permanently deleted</param>
        public DataOperationResult<bool> RemoveJobScheduleById(Guid? jobScheduleId, bool permanent)
        {
            // Same result rule as the object overload, with the lookup done by jobScheduleId
            // instead of by passing a JobSchedule instance.
            return new DataOperationResult<bool>(!
                JobScheduleLogic.Remove(Cluster,
                    jobScheduleId: jobScheduleId,
                    permanent: permanent).HasError());
        }
        #endregion

        #region JobScript
        /// <summary>
        /// Add JobScript through passed by Serialized Parameters
        /// </summary>
        public DataOperationResult<JobScript> AddJobScriptSerializedParameter(string name, string scriptBlock, string displayName, JobType jobType, JobScope jobScope, string parameterDefinition, bool isChildScript, bool useLegacy)
        {
            // Parameters arrive as one string in parameterDefinition, whereas
            // AddJobScriptParameter sends a List of ParameterBase; both pass isChildScript and
            // useLegacy unchanged.
            return new DataOperationResult<JobScript>
            (JobScriptLogic.Add(Cluster,
                name: name,
                scriptBlock: scriptBlock,
                displayName: displayName,
                jobType: jobType,
                jobScope: jobScope,
                parameterDefinition: parameterDefinition,
                isChildScript: isChildScript,
                useLegacy: useLegacy).Payload);
        }

        /// <summary>
        /// Add JobScript through passed by Parameters list
        /// </summary>
        public DataOperationResult<JobScript> AddJobScriptParameter(string name, string scriptBlock, string displayName, JobType jobType, JobScope jobScope, List<ParameterBase> parameterList, bool isChildScript, bool useLegacy)
        {
            // Differs from AddJobScriptSerializedParameter only in passing parameterList by name
            // in place of parameterDefinition, which selects the list-based JobScriptLogic.Add
            // overload.
            return new DataOperationResult<JobScript>
            (JobScriptLogic.Add(Cluster,
                name: name,
                scriptBlock: scriptBlock,
                displayName: displayName,
                jobType: jobType,
                jobScope: jobScope,
                parameterList: parameterList,
                isChildScript: isChildScript,
                useLegacy: useLegacy).Payload);
        }

        /// <summary>
        /// Get JobScripts through passed Parameters
        /// </summary>
        public DataOperationResult<JobScript[]> GetJobScript(Guid? id, string name, bool? includeDeleted, JobType? jobType)
        {
            // jobType is nullable so it can act as an optional filter; when it and the other
            // filters are null, what is returned depends on JobScriptLogic.Get.
            return new DataOperationResult<JobScript[]>
                (JobScriptLogic.Get(Cluster, jobScriptId: id, name: name, includeDeleted: includeDeleted, jobType: jobType).Payload);
        }

        /// <summary>
        /// Unlike SetJobScheduleByObject, this returns a bool instead of the updated object, so a
        /// caller that needs the stored script must call GetJobScript afterwards.
        /// </summary>
        public DataOperationResult<bool> SetJobScriptByObject(JobScript jobScript)
        {
            // Example: if JobScriptLogic.Set returns a result whose HasError() is true, the
            // negation gives false and the caller receives a DataOperationResult holding false.
            return new DataOperationResult<bool>(!
                JobScriptLogic.Set(Cluster, jobScript: jobScript).HasError());
        }

        /// <summary>
        /// Update JobScript through passed byId parameters
        /// </summary>
        public DataOperationResult<bool> SetJobScriptById(Guid? id, string name, string displayName, string scriptBlock, JobType? jobType, JobScope? jobScope)
        {
            // jobType and jobScope are nullable here but not in the Add methods, so a null value
            // can be passed for a field that is meant to stay as it is, subject to how
            // JobScriptLogic.Set treats nulls.
            return new DataOperationResult<bool>(!
                JobScriptLogic.Set(Cluster,
                    jobScriptId: id,
                    name: name,
                    displayName: displayName,
                    scriptBlock: scriptBlock,
                    jobType: jobType,
                    jobScope: jobScope).HasError());
        }

        /// <summary>
        /// Update JobScript with no values passed
        /// </summary>
        public DataOperationResult<bool> SetJobScriptSerializedParameter()
        {
            // Calls Set with Cluster alone, passing no script, id or parameters; the bool reflects
            // only whether that call reported an error.
            return new DataOperationResult<bool>(!
                JobScriptLogic.Set(Cluster).HasError());
        }

        /// <summary>
        /// Update JobScript through Parameters List
        /// </summary>
        public DataOperationResult<bool> SetJobScriptParameter(List<ParameterBase> parameterList)
        {
            // The parameter list is sent with no script or id, so the logic layer decides which
            // script it applies to; the result is true exactly when HasError() is false.
            return new DataOperationResult<bool>(!
                JobScriptLogic.Set(Cluster, parameterList: parameterList).HasError());
        }

        /// <summary>
        /// Removes JobScript through passed object
        /// </summary>
        /// <param name="permanent">if true, will be permanently deleted</param>
        public DataOperationResult<bool> RemoveJobScriptByObject(JobScript jobScript, bool permanent)
        {
            // Object-based removal; permanent is forwarded as given, and only the error flag of
            // the result reaches the caller.
            return new DataOperationResult<bool>(!
                JobScriptLogic.Remove(Cluster,
                    jobScript: jobScript,
                    permanent: permanent).HasError());
        }

        /// <summary>
        /// Remove JobScript through passed by id parameters
        /// </summary>
        /// <param name="permanent">if true, will be permanently deleted</param>
        public DataOperationResult<bool> RemoveJobScriptById(Guid? id, bool permanent)
        {
            // Id-based counterpart of RemoveJobScriptByObject, with the same inverted HasError()
            // result.
            return new DataOperationResult<bool>(!
                JobScriptLogic.Remove(Cluster,
                    jobScriptId: id,
                    permanent: permanent).HasError());
        }
        #endregion

        #region ScheduledJob

        /// <summary>
        /// Add ScheduledJob by passed object
        /// </summary>
        public DataOperationResult<ScheduledJob> AddScheduledJobByObject(JobScript jobScript, string name, JobSchedule jobSchedule, string displayName, DateTime? nextRuntime, bool? runNow, ParameterList parameterList, string parameters, string limiter, bool? enabled, Guid? specifiedId, bool? systemCreated)
        {
            // Script and schedule are given as objects; both parameterList and the parameters
            // string are forwarded, so how they are combined when both are set is left to
            // ScheduledJobLogic.Add.
            return new DataOperationResult<ScheduledJob>
                (ScheduledJobLogic.Add(Cluster,
                    jobScript: jobScript,
                    name: name,
                    jobSchedule: jobSchedule,
                    displayName: displayName,
                    nextRuntime: nextRuntime,
                    runNow: runNow,
                    parameterList: parameterList,
                    parameters: parameters,
                    limiter: limiter,
                    enabled: enabled,
                    specifiedId: specifiedId,
                    systemCreated: systemCreated).Payload);
        }

        /// <summary>
        /// Add ScheduledJob by passed by Id parameters
        /// </summary>
        public DataOperationResult<ScheduledJob> AddScheduledJobById(Guid? jobScriptId, Guid? jobScheduleId, string name, string displayName, DateTime? nextRuntime, bool? runNow, ParameterList parameterList, string parameters, string limiter, bool? enabled, Guid? specifiedId, bool? systemCreated)
        {
            // Same arguments as AddScheduledJobByObject except that jobScriptId and jobScheduleId
            // replace the two objects, which selects the id-based Add overload.
            return new DataOperationResult<ScheduledJob>
                (ScheduledJobLogic.Add(Cluster,
                    jobScriptId: jobScriptId,
                    jobScheduleId: jobScheduleId,
                    name: name,
                    displayName: displayName,
                    nextRuntime: nextRuntime,
                    runNow: runNow,
                    parameterList: parameterList,
                    parameters: parameters,
                    limiter: limiter,
                    enabled: enabled,
                    specifiedId: specifiedId,
                    systemCreated: systemCreated).Payload);
        }

        /// <summary>
        /// Get ScheduledJob through passed object 
        /// </summary>
        public DataOperationResult<ScheduledJob[]> GetScheduledJobByObject(JobScript jobScript, JobSchedule jobSchedule, Guid? id, ParameterList parameterList, string parameters, JobType? type)
        {
            // The scheduled job id and the type filter are forwarded as scheduledJobId and
            // jobType; the result is the Payload array from ScheduledJobLogic.Get.
            return new DataOperationResult<ScheduledJob[]>
                (ScheduledJobLogic.Get(Cluster,
                    jobScript: jobScript,
                    scheduledJobId: id,
                    jobSchedule: jobSchedule,
                    parameterList: parameterList,
                    parameters: parameters,
                    jobType: type).Payload);
        }

        /// <summary>
        /// Get ScheduledJobs through passed by Id parameters
        /// </summary>
        public DataOperationResult<ScheduledJob[]> GetScheduledJobById(Guid? jobScriptId, Guid? jobScheduleId, Guid? id, ParameterList parameterList, string parameters, JobType? type)
        {
            // jobScript and jobSchedule are set to null explicitly while the matching ids are
            // passed, so only the id filters reach Get and no object filter can take part in the
            // lookup.
            return new DataOperationResult<ScheduledJob[]>
                (ScheduledJobLogic.Get(Cluster,
                    jobScript: null,
                    jobScriptId: jobScriptId,
                    jobSchedule: null,
                    jobScheduleId: jobScheduleId,
                    scheduledJobId: id,
                    parameterList: parameterList,
                    parameters: parameters,
                    jobType: type).Payload);
        }
        #endregion
    }
}
