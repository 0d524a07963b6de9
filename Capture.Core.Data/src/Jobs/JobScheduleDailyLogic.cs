/*
 * Provides add, get, set and remove operations for daily time windows that hang off job schedules
 * in a cluster, marked for generation as API and PowerShell commands. Every method follows the
 * same path: it unwraps each ApiParameter through GenerateApiHelper, collects argument errors on
 * an ApiReturn, and returns early if any were added. Otherwise it works on the cluster's in-memory
 * JobSchedules collection and keeps that collection in step with its database calls. A target can
 * be named either by an API object or by an Id, and the object's Id wins when both are given.
 * Exceptions are caught and added to the returned errors rather than thrown, and payloads are the
 * internal records converted to API types.
 */
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using ApiJobSchedule = Capture.Core.Data.Api.Jobs.JobSchedule;
using ApiJobScheduleDaily = Capture.Core.Data.Api.Jobs.JobScheduleDaily;

namespace Capture.Core.Data.Jobs
{
    /// <summary>
    /// Holds no state; every operation is a static method whose only context is the cluster
    /// injected from the session.
    /// </summary>
    [GenerateApi(new[] { ApiTarget.API, ApiTarget.PowerShell })]
    public class JobScheduleDailyLogic
    {        
        // Creates a daily window under an existing parent schedule, identified by an API object
        // (ByObject) or by its Id (ById). The window is given either as full startTime and endTime
        // values or as separate hour, minute and second parts. specifiedId, when given, becomes
        // the new record's id; otherwise Guid.Empty is passed.
        [ApiMethod(Verb = "Add", Noun = "JobScheduleDaily")]
        public static ApiReturn<ApiJobScheduleDaily> Add([SessionInject] ApiParameter<ICluster> cluster,
            [Required]
            [Pipeline]
            [ParamSet("ByObject")]
            ApiParameter<ApiJobSchedule> jobSchedule,
            [Required]
            [Pipeline]
            [ParamSet("ById")]
            ApiParameter<Guid? > jobScheduleId = null,
            [ParamSet("ById")]
            ApiParameter<TimeSpan? > startTime = null,
            [ParamSet("ById")]
            ApiParameter<TimeSpan? > endTime = null,
            [ParamSet("ById")]
            ApiParameter<int? > startHour = null,
            [ParamSet("ById")]
            ApiParameter<int? > startMinute = null,
            [ParamSet("ById")]
            ApiParameter<int? > startSecond = null,
            [ParamSet("ById")]
            ApiParameter<int? > endHour = null,
            [ParamSet("ById")]
            ApiParameter<int? > endMinute = null,
            [ParamSet("ById")]
            ApiParameter<int? > endSecond = null,
            ApiParameter<Guid? > specifiedId = null)
        {
            var output = new ApiReturn<ApiJobScheduleDaily>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var jobSchedulePtr = GenerateApiHelper.GetApiParameterValue(jobSchedule);
                var jobScheduleIdPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleId);
                var startTimePtr = GenerateApiHelper.GetApiParameterValue(startTime);
                var endTimePtr = GenerateApiHelper.GetApiParameterValue(endTime);
                // The parts default to 0, so they always have values. For example, supplying only
                // startHour 8 and endHour 17 yields a window from 08:00:00 to 17:00:00.
                var startHourPtr = GenerateApiHelper.GetApiParameterValue(startHour, 0);
                var startMinutePtr = GenerateApiHelper.GetApiParameterValue(startMinute, 0);
                var startSecondPtr = GenerateApiHelper.GetApiParameterValue(startSecond, 0);
                var endHourPtr = GenerateApiHelper.GetApiParameterValue(endHour, 0);
                var endMinutePtr = GenerateApiHelper.GetApiParameterValue(endMinute, 0);
                var endSecondPtr = GenerateApiHelper.GetApiParameterValue(endSecond, 0);
                var specifiedIdPtr = GenerateApiHelper.GetApiParameterValue(specifiedId);
                if (clusterPtr == null)
                {
                    output.AddError(new ArgumentNullException(nameof(cluster)));
                }
                // Both errors are added when neither identifier is present, so the caller sees
                // that either one would satisfy the requirement.
                if (jobSchedulePtr == null && !jobScheduleIdPtr.HasValue)
                {
                    output.AddError(new ArgumentNullException(nameof(jobSchedule)));
                    output.AddError(new ArgumentNullException(nameof(jobScheduleId)));
                }                
                // Supplying exactly one of startTime and endTime is rejected; they must come as a
                // pair.
                if ((!startTimePtr.HasValue && endTimePtr.HasValue) || (startTimePtr.HasValue && !endTimePtr.HasValue))
                {
                    output.AddError(new ArgumentException("Please provide both startTime and endTime."));
                }
                // The separate parts are used only when neither full time was given, so parts
                // passed alongside startTime and endTime are ignored.
                if (!startTimePtr.HasValue && !endTimePtr.HasValue)
                {
                    // The TimeSpan constructor carries overflow upward. For example, endHour 25
                    // becomes 1.01:00:00, which the days check below then rejects.
                    startTimePtr = new TimeSpan(0, startHourPtr.Value, startMinutePtr.Value, startSecondPtr.Value);
                    endTimePtr = new TimeSpan(0, endHourPtr.Value, endMinutePtr.Value, endSecondPtr.Value);
                }
                // Equal start and end times pass this check, so a zero-length window is accepted.
                if (startTimePtr > endTimePtr)
                {
                    output.AddError(new ArgumentException("startTime cannot be after endTime"));
                }
                if (startTimePtr.Value.Days > 0 || endTimePtr.Value.Days > 0)
                {
                    output.AddError(new ArgumentException("startTime / endTime cannot include days."));
                }
                // Returning here keeps the cluster lookup and the database write from running on
                // invalid input.
                if (GenerateApiHelper.HasErrors(output))
                {
                    return output;
                }
                // In the ByObject set the parent Id comes from the supplied schedule object.
                jobScheduleIdPtr = jobScheduleIdPtr ?? jobSchedulePtr.Id;
                // SingleOrDefault throws if more than one schedule shares the Id, and the catch
                // block below turns that into a returned error.
                var jobScheduleInternal = clusterPtr.JobSchedules.SingleOrDefault(js => js.ID == jobScheduleIdPtr) as JobSchedule;
                var ownerId = specifiedIdPtr ?? Guid.Empty;
                // The new window starts as not deleted and records its parent's Id.
                var jobScheduleDailyInternal = new JobScheduleDaily(clusterPtr, startTimePtr.Value, endTimePtr.Value, deleted: false, parentJobScheduleId: jobScheduleInternal.ID, id: ownerId);
                
                // save the schedule
                jobScheduleDailyInternal.AddToDB();
                // The in-memory collection is extended only after AddToDB returns. Without this
                // step, later Get, Set or Remove calls on this cluster object would not see the
                // new window. If the database write throws, the collection is left unchanged.
                jobScheduleInternal.JobSchedulesDaily.Add(jobScheduleDailyInternal);
                if (jobSchedulePtr != null)
                {
                    // The parent is passed to ApiJobSchedule.Replace only when the caller supplied
                    // a schedule object.
                    ApiJobSchedule.Replace(jobScheduleInternal, jobSchedulePtr);
                }
                // The payload is the internal record converted to its API form.
                output.Payload = (ApiJobScheduleDaily) jobScheduleDailyInternal;
            }
            catch (Exception ex)
            {
                output.AddError(ex);
            }
            return output;
        }

        // Lists the daily windows of one parent schedule. Results can be narrowed to a single
        // window Id, and deleted windows are left out unless includeDeleted is true.
        [ApiMethod(Verb = "Get", Noun = "JobScheduleDaily")]
        public static ApiReturn<ApiJobScheduleDaily[]> Get([SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline]
            [ParamSet("ByObject")]
            ApiParameter<ApiJobSchedule> jobSchedule,
            [Pipeline]
            [ParamSet("ById")]
            ApiParameter<Guid? > jobScheduleId,
            ApiParameter<Guid? > jobScheduleDailyId,
            ApiParameter<bool? > includeDeleted)
        {
            var output = new ApiReturn<ApiJobScheduleDaily[]>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var jobSchedulePtr = GenerateApiHelper.GetApiParameterValue(jobSchedule);
                var jobScheduleIdPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleId);
                var jobScheduleDailyIdPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleDailyId);
                // includeDeleted defaults to false, so soft-deleted windows are hidden unless the
                // caller asks for them.
                var includeDeletedPtr = GenerateApiHelper.GetApiParameterValue(includeDeleted, false);
                if (clusterPtr == null)
                {
                    output.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (jobSchedulePtr == null && !jobScheduleIdPtr.HasValue)
                {
                    output.AddError(new ArgumentException("JobSchedule object or JobSchedule Id required."));
                }
                if (GenerateApiHelper.HasErrors(output))
                {
                    return output;
                }
                jobScheduleIdPtr = jobScheduleIdPtr ?? jobSchedulePtr.Id;
                var jobScheduleInternal = clusterPtr.JobSchedules.SingleOrDefault(js => js.ID == jobScheduleIdPtr) as JobSchedule;
                // An unknown parent schedule is reported as an error here rather than surfacing as
                // an exception later.
                if (jobScheduleInternal == null)
                {
                    output.AddError(new Exception($"Could not find Job Schedule with Id: {jobScheduleIdPtr}"));
                    return output;
                }
                
                // A window is kept when the Id filter is absent or matches, and when it is not
                // deleted or includeDeleted is true. For example, with no Id and no
                // includeDeleted, every non-deleted window of the schedule is returned.
                var jobScheduleDailies = new List<ApiJobScheduleDaily>();

                // grab the schedules that match parameters
                foreach (JobScheduleDaily jobScheduleDaily in jobScheduleInternal
                    .JobSchedulesDaily.Where(jsd =>
                    (!jobScheduleDailyIdPtr.HasValue || jsd.ID == jobScheduleDailyIdPtr)
                    && (!jsd.Deleted || includeDeletedPtr == true))
                    .Cast<JobScheduleDaily>())
                {
                    jobScheduleDailies.Add((ApiJobScheduleDaily)jobScheduleDaily);
                }

                // When nothing matches, the payload is an empty array, not an error.
                output.Payload = jobScheduleDailies.ToArray();
            }
            catch (Exception ex)
            {
                output.AddError(ex);
            }
            return output;
        }

        // Changes the start and/or end of an existing window, which may sit under any schedule in
        // the cluster. The window is identified by an API object or by an Id, and each side of the
        // window is resolved on its own from the inputs and the stored values.
        [ApiMethod(Verb = "Set", Noun = "JobScheduleDaily")]
        public static ApiReturn<ApiJobScheduleDaily> Set([SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline]
            [ParamSet("ByObject")]
            ApiParameter<ApiJobScheduleDaily> jobScheduleDaily = null,
            [Pipeline]
            [ParamSet("ById")]
            ApiParameter<Guid? > jobScheduleDailyId = null,
            [ParamSet("ById")]
            ApiParameter<TimeSpan? > startTime = null,
            [ParamSet("ById")]
            ApiParameter<TimeSpan? > endTime = null,
            [ParamSet("ById")]
            ApiParameter<int? > startHour = null,
            [ParamSet("ById")]
            ApiParameter<int? > startMinute = null,
            [ParamSet("ById")]
            ApiParameter<int? > startSecond = null,
            [ParamSet("ById")]
            ApiParameter<int? > endHour = null,
            [ParamSet("ById")]
            ApiParameter<int? > endMinute = null,
            [ParamSet("ById")]
            ApiParameter<int? > endSecond = null)
        {
            var output = new ApiReturn<ApiJobScheduleDaily>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var jobScheduleDailyPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleDaily);
                var jobScheduleDailyIdPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleDailyId);
                var startTimePtr = GenerateApiHelper.GetApiParameterValue(startTime);
                var endTimePtr = GenerateApiHelper.GetApiParameterValue(endTime);
                // Unlike Add, these parts get no default. A missing part has to stay
                // distinguishable so it can be filled from the stored window below.
                var startHourPtr = GenerateApiHelper.GetApiParameterValue(startHour);
                var startMinutePtr = GenerateApiHelper.GetApiParameterValue(startMinute);
                var startSecondPtr = GenerateApiHelper.GetApiParameterValue(startSecond);
                var endHourPtr = GenerateApiHelper.GetApiParameterValue(endHour);
                var endMinutePtr = GenerateApiHelper.GetApiParameterValue(endMinute);
                var endSecondPtr = GenerateApiHelper.GetApiParameterValue(endSecond);
                if (clusterPtr == null)
                {
                    output.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (jobScheduleDailyPtr == null && !jobScheduleDailyIdPtr.HasValue)
                {
                    output.AddError(new ArgumentNullException(nameof(jobScheduleDaily)));
                    output.AddError(new ArgumentNullException(nameof(jobScheduleDailyId)));
                }
                if (GenerateApiHelper.HasErrors(output))
                {
                    return output;
                }
                // When an object is supplied, its Id overrides any explicit jobScheduleDailyId.
                jobScheduleDailyIdPtr = jobScheduleDailyPtr != null ? jobScheduleDailyPtr.Id : jobScheduleDailyIdPtr;
                JobScheduleDaily foundScheduleDaily = null;
                // Every parent schedule is searched, and the loop stops at the first schedule that
                // contains the Id.
                foreach (var jobSchedule in clusterPtr.JobSchedules)
                {
                    foundScheduleDaily = jobSchedule.JobSchedulesDaily.SingleOrDefault(jsd => jsd.ID == jobScheduleDailyIdPtr) as JobScheduleDaily;
                    if (foundScheduleDaily != null)
                    {
                        break;
                    }
                }

                // Start time precedence: an explicit startTime wins first. Next comes the supplied
                // object's StartTime, but only when no start parts were passed. Last, the given
                // parts are merged with the stored start. For example, a stored 08:30:15 with only
                // startMinute 45 becomes 08:45:15.
                if (!startTimePtr.HasValue && jobScheduleDailyPtr != null && !startHourPtr.HasValue && !startMinutePtr.HasValue && !startSecondPtr.HasValue)
                {
                    startTimePtr = jobScheduleDailyPtr.StartTime;
                }
                if (!startTimePtr.HasValue)
                {
                    if (!startHourPtr.HasValue)
                    {
                        startHourPtr = foundScheduleDaily.StartTime.Hours;
                    }
                    if (!startMinutePtr.HasValue)
                    {
                        startMinutePtr = foundScheduleDaily.StartTime.Minutes;
                    }
                    if (!startSecondPtr.HasValue)
                    {
                        startSecondPtr = foundScheduleDaily.StartTime.Seconds;
                    }
                    startTimePtr = new TimeSpan(0, startHourPtr.Value, startMinutePtr.Value, startSecondPtr.Value);
                }

                // The end time is resolved with the same precedence as the start time above, using
                // the end parts and the stored EndTime.
                if (!endTimePtr.HasValue && jobScheduleDailyPtr != null && !endHourPtr.HasValue && !endMinutePtr.HasValue && !endSecondPtr.HasValue)
                {
                    endTimePtr = jobScheduleDailyPtr.EndTime;
                }
                if (!endTimePtr.HasValue)
                {
                    if (!endHourPtr.HasValue)
                    {
                        endHourPtr = foundScheduleDaily.EndTime.Hours;
                    }
                    if (!endMinutePtr.HasValue)
                    {
                        endMinutePtr = foundScheduleDaily.EndTime.Minutes;
                    }
                    if (!endSecondPtr.HasValue)
                    {
                        endSecondPtr = foundScheduleDaily.EndTime.Seconds;
                    }
                    endTimePtr = new TimeSpan(0, endHourPtr.Value, endMinutePtr.Value, endSecondPtr.Value);
                }
                // The same ordering and no-days checks as Add are applied, here to the merged
                // values.
                if (startTimePtr > endTimePtr)
                {
                    output.AddError(new ArgumentException("startTime cannot be after endTime"));
                }
                if (startTimePtr.Value.Days > 0 || endTimePtr.Value.Days > 0)
                {
                    output.AddError(new ArgumentException("startTime / endTime cannot include days."));
                }
                if (GenerateApiHelper.HasErrors(output))
                {
                    return output;
                }

                // When the caller identified the window by Id, an API object is built from the
                // stored record. Logic.SetHelper then has a current value to pair with the
                // resolved times.
                if (jobScheduleDailyPtr == null)
                {
                    jobScheduleDailyPtr = new ApiJobScheduleDaily(foundScheduleDaily);
                }

                // Both times are resolved by this point. Each property is written through
                // SetProperty with the value Logic.SetHelper returns for the object's current time
                // and the resolved time.
                if (startTimePtr.HasValue) { foundScheduleDaily.SetProperty(nameof(foundScheduleDaily.StartTime),
                    Logic.SetHelper(jobScheduleDailyPtr.StartTime, startTimePtr)); }
                if (endTimePtr.HasValue) { foundScheduleDaily.SetProperty(nameof(foundScheduleDaily.EndTime),
                    Logic.SetHelper(jobScheduleDailyPtr.EndTime, endTimePtr)); }
                // Both properties are set before the single UpdateInDB call, so they are persisted
                // together.
                foundScheduleDaily.UpdateInDB();
                if (jobScheduleDailyPtr != null)
                {
                    ApiJobScheduleDaily.Replace(foundScheduleDaily, jobScheduleDailyPtr);
                }
                // The payload reflects the updated stored record, not the caller's input object.
                output.Payload = (ApiJobScheduleDaily)foundScheduleDaily;
            }
            catch (Exception ex)
            {
                output.AddError(ex);
            }
            return output;
        }

        // Deletes a window found anywhere in the cluster. The window is always flagged Deleted;
        // permanent controls whether its row is removed or only updated, and in both cases it is
        // detached from its parent's in-memory collection.
        [ApiMethod(Verb = "Remove", Noun = "JobScheduleDaily")]
        public static ApiReturn<ApiJobScheduleDaily> Remove([SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline]
            [ParamSet("ByObject")]
            ApiParameter<ApiJobScheduleDaily> jobScheduleDaily = null,
            [Pipeline]
            [ParamSet("ById")]
            ApiParameter<Guid? > jobScheduleDailyId = null,
            ApiParameter<bool> permanent = null)
        {
            var output = new ApiReturn<ApiJobScheduleDaily>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var jobScheduleDailyPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleDaily);
                var jobScheduleDailyIdPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleDailyId);
                // permanent defaults to false, which makes a soft delete the default.
                var permanentPtr = GenerateApiHelper.GetApiParameterValue(permanent, false);
                if (clusterPtr == null)
                {
                    output.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (jobScheduleDailyPtr == null && !jobScheduleDailyIdPtr.HasValue)
                {
                    output.AddError(new ArgumentNullException(nameof(jobScheduleDaily)));
                    output.AddError(new ArgumentNullException(nameof(jobScheduleDailyId)));
                }
                if (GenerateApiHelper.HasErrors(output))
                {
                    return output;
                }
                // An Id taken from a supplied object overrides an explicit jobScheduleDailyId, as
                // in Set.
                jobScheduleDailyIdPtr = jobScheduleDailyPtr != null ? jobScheduleDailyPtr.Id : jobScheduleDailyIdPtr;
                JobSchedule foundJobSchedule = null;
                JobScheduleDaily foundScheduleDaily = null;
                // The parent is kept along with the child so the child can be detached from it
                // after the database step.
                foreach (var jobSchedule in clusterPtr.JobSchedules)
                {
                    foundScheduleDaily = jobSchedule.JobSchedulesDaily.SingleOrDefault(jsd => jsd.ID == jobScheduleDailyIdPtr) as JobScheduleDaily;
                    if (foundScheduleDaily != null)
                    {
                        // store the job schedule to remove the child (daily)
                        foundJobSchedule = jobSchedule as JobSchedule;

                        // make sure the object has the reference
                        jobScheduleDailyPtr = (ApiJobScheduleDaily)foundScheduleDaily;
                        break;
                    }
                }

                // Unlike Set, a missing window is reported as an explicit error before anything is
                // changed.
                if (foundScheduleDaily == null)
                {
                    output.AddError(new Exception($"Could not find Job Schedule Daily with Id: {jobScheduleDailyIdPtr}"));
                    return output;
                }

                // set deleted
                foundScheduleDaily.Deleted = true;

                // permanent / soft delete
                if (permanentPtr)
                {
                    // Deleted is set before either branch, so the returned payload shows the
                    // window as deleted after both a hard and a soft delete. The soft branch
                    // relies on UpdateInDB to persist that flag.
                    foundScheduleDaily.RemoveFromDB();
                }
                else
                {
                    foundScheduleDaily.UpdateInDB();
                }

                // update provided object
                ApiJobScheduleDaily.Replace(foundScheduleDaily, jobScheduleDailyPtr);
                // The window leaves the in-memory collection in both branches. Get reads that
                // collection, so on this cluster object it no longer returns the window, even with
                // includeDeleted.
                foundJobSchedule.JobSchedulesDaily.Remove(foundScheduleDaily);
                // The payload is a conversion of the removed record, carrying its Deleted flag.
                output.Payload = (ApiJobScheduleDaily) foundScheduleDaily;
            }
            catch (Exception ex)
            {
                output.AddError(ex);
            }
            return output;
        }
    }
}
