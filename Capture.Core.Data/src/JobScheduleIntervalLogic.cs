/*
 * Provides add, get, set and remove operations for the intervals attached to job schedules, marked
 * for API generation for PowerShell and Custom targets. Each method reads its ApiParameter
 * wrappers, collects validation errors into an ApiReturn and returns early if there are any. It
 * then looks up the target schedule or interval in the session cluster's JobSchedules. Changes are
 * written to the database first and then mirrored in the owning schedule's in-memory
 * JobSchedulesInterval collection. Any exception thrown inside a method is caught and added to its
 * ApiReturn, so callers read failures from the result rather than from a throw.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;

using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;

using Capture.Core.Utility;
#endregion Using Statements

namespace Capture.Core.Data
{
    namespace Jobs
    {
        #region Job Schedule Interval Api

        /// <summary>
        /// Holds only static methods and no fields, so each call works solely from the cluster and
        /// parameters it is given.
        /// </summary>
        [GenerateApi(ApiTarget.PowerShell, ApiTarget.Custom)]
        public class JobScheduleIntervalLogic
        {
            /// <summary>
            /// Creates an interval for a schedule chosen by object (ByObject set) or by Id (ById
            /// set), persists it, attaches it to the schedule and returns it as the API type.
            /// </summary>
            [ApiMethod(Verb = "Add", Noun = "JobScheduleInterval")]
            public static ApiReturn<Api.Jobs.JobScheduleInterval> Add([SessionInject] ApiParameter<Capture.Core.Data.Contracts.Configuration.ICluster> cluster,
                                                                      [Pipeline] [ParamSet("ByObject")] ApiParameter<Api.Jobs.JobSchedule> jobSchedule,
                                                                      [Pipeline] [ParamSet("ById")] ApiParameter<Guid?> jobScheduleId,
                                                                      [Required] ApiParameter<TimeSpan> interval,
                                                                      ApiParameter<Guid?> specifiedId)
            {
                ApiReturn<Api.Jobs.JobScheduleInterval> objNm = new ApiReturn<Api.Jobs.JobScheduleInterval>();
                try
                {
                    Contracts.Configuration.ICluster objClusterPtr = cluster.GetApiParameterValue();

                    Api.Jobs.JobSchedule jobSchedulePtr = jobSchedule.GetApiParameterValue();
                    Guid? jobScheduleIdPtr = jobScheduleId.GetApiParameterValue();
                    Guid? specifiedIdPtr = specifiedId.GetApiParameterValue();
                    TimeSpan intervalPtr = interval.GetApiParameterValue();

                    // The checks do not stop at the first failure: each failing check adds its own
                    // error, so a call missing both the cluster and the schedule reports both
                    // before the HasErrors return.
                    if (objClusterPtr == null)
                    {
                        objNm.AddError(new ArgumentNullException("cluster"));
                    }
                    if (jobSchedulePtr == null && jobScheduleIdPtr == null)
                    {
                        objNm.AddError(new ArgumentException("JobSchedule object or JobSchedule Id required"));
                    }
                    // Tests the wrapper rather than intervalPtr, because a TimeSpan read from it
                    // can never be null and cannot show whether a value was supplied.
                    if (!interval.HasValue)
                    {
                        objNm.AddError(new ArgumentNullException("interval"));
                    }
                    if (objNm.HasErrors())
                    {
                        return objNm;
                    }

                    // When both an object and an Id are passed, the object's Id is used.
                    // SingleOrDefault throws if two schedules share an ID, and that exception is
                    // caught below and returned as an error.
                    JobSchedule objJsPtr = objClusterPtr.JobSchedules.SingleOrDefault(js => js.ID == (jobSchedulePtr == null
                                                                                                          ? jobScheduleIdPtr
                                                                                                          : jobSchedulePtr.Id)) as JobSchedule;

                    // A caller-supplied specifiedId is used as the new interval's Id when present.
                    Guid idPtr = specifiedIdPtr ?? new Guid();

                    // The row is stored with AddToDB before the interval joins the schedule's
                    // in-memory list, so a failed insert leaves that list unchanged.
                    var objJsdPtr = new JobScheduleInterval(objClusterPtr, intervalPtr, false, objJsPtr.ID, idPtr);
                    objJsdPtr.AddToDB();
                    objJsPtr.JobSchedulesInterval.Add(objJsdPtr);

                    // Only the ByObject path has a caller object, so Replace is called with the
                    // stored schedule and that object in that case alone.
                    if (jobSchedulePtr != null)
                    {
                        Api.Jobs.JobSchedule.Replace(objJsPtr, jobSchedulePtr);
                    }

                    objNm.Payload = (Api.Jobs.JobScheduleInterval)objJsdPtr;
                }
                catch (Exception objAe)
                {
                    objNm.AddError(objAe);
                }
                return objNm;
            }

            /// <summary>
            /// Returns the intervals of one schedule, optionally narrowed to a single interval Id.
            /// The Id filter and includeDeleted carry Exclude(ApiTarget.Custom).
            /// </summary>
            [ApiMethod(Verb = "Get", Noun = "JobScheduleInterval")]
            public static ApiReturn<Api.Jobs.JobScheduleInterval[]> Get([SessionInject] ApiParameter<Capture.Core.Data.Contracts.Configuration.ICluster> cluster,
                                                                           [Pipeline] [ParamSet("ByObject")] ApiParameter<Api.Jobs.JobSchedule> jobSchedule,
                                                                           [Pipeline] [ParamSet("ById")] ApiParameter<Guid?> jobScheduleId,
                                                                           [Exclude(ApiTarget.Custom)] ApiParameter<Guid?> jobScheduleIntervalId,
                                                                           [Exclude(ApiTarget.Custom)] ApiParameter<bool?> includeDeleted)
            {
                ApiReturn<Api.Jobs.JobScheduleInterval[]> objNm = new ApiReturn<Api.Jobs.JobScheduleInterval[]>();
                try
                {
                    Contracts.Configuration.ICluster objClusterPtr = cluster.GetApiParameterValue();

                    Api.Jobs.JobSchedule jobSchedulePtr = jobSchedule.GetApiParameterValue();
                    Guid? jobScheduleIdPtr = jobScheduleId.GetApiParameterValue();
                    Guid? jobScheduleIntervalIdPtr = jobScheduleIntervalId.GetApiParameterValue();
                    // includeDeleted falls back to false when not given, so deleted intervals stay
                    // hidden unless they are asked for.
                    bool? includeDeletedPtr = includeDeleted.GetApiParameterValue(false);

                    if (objClusterPtr == null)
                    {
                        objNm.AddError(new ArgumentNullException("cluster"));
                    }
                    if (jobSchedulePtr == null && jobScheduleIdPtr == null)
                    {
                        objNm.AddError(new ArgumentException("JobSchedule object or JobSchedule Id required"));
                    }
                    if (objNm.HasErrors())
                    {
                        return objNm;
                    }

                    // Filter example: a schedule has intervals A, B (deleted) and C. With no
                    // interval Id and includeDeleted unset, the query yields A and C. With
                    // includeDeleted true it yields all three, and with B's Id and includeDeleted
                    // true it yields just B.
                    IEnumerable<Api.Jobs.JobScheduleInterval> objEnumPtr
                        = (objClusterPtr.JobSchedules.SingleOrDefault(js => js.ID == (jobSchedulePtr == null
                                                                                      ? jobScheduleIdPtr
                                                                                      : jobSchedulePtr.Id)) as JobSchedule)
                              .JobSchedulesInterval.Where(jsd => (jobScheduleIntervalIdPtr == null || jsd.ID == jobScheduleIntervalIdPtr)
                                                                && (jsd.Deleted ? includeDeletedPtr == true : true) )
                                                  .Select(jsd => (Api.Jobs.JobScheduleInterval)(jsd as JobScheduleInterval));

                    // The query is lazy, so ToArray runs it here inside the try, letting errors
                    // from the lookup or the casts be caught and reported.
                    objNm.Payload = objEnumPtr.ToArray();
                }
                catch (Exception objAe)
                {
                    objNm.AddError(objAe);
                }
                return objNm;
            }

            /// <summary>
            /// Changes the Interval of an existing interval found by Id or by object, persists it
            /// and returns the stored state.
            /// </summary>
            [ApiMethod(Verb = "Set", Noun = "JobScheduleInterval")]
            public static ApiReturn<Api.Jobs.JobScheduleInterval> Set([SessionInject] ApiParameter<Capture.Core.Data.Contracts.Configuration.ICluster> cluster,
                                                                         [Pipeline] [ParamSet("ByObject")] ApiParameter<Api.Jobs.JobScheduleInterval> jobScheduleInterval,
                                                                         [Pipeline] [ParamSet("ById")] ApiParameter<Guid?> jobScheduleIntervalId = null,
                                                                         ApiParameter<TimeSpan?> interval = null)
            {
                ApiReturn<Api.Jobs.JobScheduleInterval> objNm = new ApiReturn<Api.Jobs.JobScheduleInterval>();
                try
                {
                    Contracts.Configuration.ICluster objClusterPtr = cluster.GetApiParameterValue();

                    Api.Jobs.JobScheduleInterval jobScheduleIntervalPtr = jobScheduleInterval.GetApiParameterValue();
                    Guid? jobScheduleIntervalIdPtr = jobScheduleIntervalId.GetApiParameterValue();
                    TimeSpan? intervalPtr = interval.GetApiParameterValue();

                    if (objClusterPtr == null)
                    {
                        objNm.AddError(new ArgumentNullException("cluster"));
                    }
                    if (jobScheduleIntervalPtr == null && jobScheduleIntervalIdPtr == null)
                    {
                        objNm.AddError(new ArgumentException("JobScheduleInterval object or JobScheduleInterval Id required"));
                    }
                    if (objNm.HasErrors())
                    {
                        return objNm;
                    }

                    JobScheduleInterval objJsdPtr = null;

                    // A given Id takes precedence over the object, and every schedule is scanned
                    // until the first one holding that interval. The object path instead goes
                    // straight to the schedule named by ParentJobScheduleId.
                    if (jobScheduleIntervalIdPtr != null)
                    {
                        foreach (var objJsPtr in objClusterPtr.JobSchedules)
                        {
                            objJsdPtr = objJsPtr.JobSchedulesInterval.SingleOrDefault(w => w.ID == jobScheduleIntervalIdPtr) as JobScheduleInterval;
                            if (objJsdPtr != null)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        JobSchedule objJsPtr = (JobSchedule)objClusterPtr.JobSchedules.SingleOrDefault(js => js.ID == jobScheduleIntervalPtr.ParentJobScheduleId);
                        if (objJsPtr == null)
                        {
                            // A missing parent schedule returns at once with its own message,
                            // before any interval lookup.
                            objNm.AddError(new Exception(string.Format("Could not find Job Schedule with Id: {0}", jobScheduleIntervalPtr.ParentJobScheduleId)));
                            return objNm;
                        }

                        objJsdPtr = (JobScheduleInterval)objJsPtr.JobSchedulesInterval.SingleOrDefault(jsd => jsd.ID == jobScheduleIntervalPtr.Id);
                    }

                    if (objJsdPtr == null)
                    {
                        // The message shows the Id that was searched for: the given Id if there is
                        // one, otherwise the object's Id.
                        objNm.AddError(new Exception(string.Format("Could not find Job Schedule Interval with Id: {0}", (jobScheduleIntervalIdPtr ?? jobScheduleIntervalPtr.Id))));
                        return objNm;
                    }

                    if (jobScheduleIntervalPtr == null) // if JobScheduleInterval not provided but found using id.
                    {
                        jobScheduleIntervalPtr = (Api.Jobs.JobScheduleInterval)(objJsdPtr);
                    }

                    // SetHelper receives the current Interval, taken from the caller's object or
                    // from the stored copy in the ById case, together with the optional new value.
                    // SetProperty then writes the result onto the stored interval before
                    // UpdateInDB persists it.
                    objJsdPtr.SetProperty("Interval", Utility.Logic.SetHelper(jobScheduleIntervalPtr.Interval, intervalPtr));

                    objJsdPtr.UpdateInDB();

                    // Replace runs after the database write, so if the update throws, Replace is
                    // skipped.
                    Api.Jobs.JobScheduleInterval.Replace(objJsdPtr, jobScheduleIntervalPtr);

                    objNm.Payload = (Api.Jobs.JobScheduleInterval)objJsdPtr;
                }
                catch (Exception objAe)
                {
                    objNm.AddError(objAe);
                }
                return objNm;
            }

            /// <summary>
            /// Marks an interval deleted and then either deletes its row (permanent) or saves the
            /// flag. In both cases it drops the interval from its schedule's in-memory list.
            /// </summary>
            [ApiMethod(Verb = "Remove", Noun = "JobScheduleInterval")]
            public static ApiReturn Remove([SessionInject] ApiParameter<Capture.Core.Data.Contracts.Configuration.ICluster> cluster,
                                              [Pipeline] [ParamSet("ByObject")] ApiParameter<Api.Jobs.JobScheduleInterval> jobScheduleInterval,
                                              [Pipeline] [ParamSet("ById")] ApiParameter<Guid?> jobScheduleIntervalId = null,
                                              ApiParameter<bool>permanent = null)
            {
                ApiReturn objNm = new ApiReturn();
                try
                {
                    Contracts.Configuration.ICluster objClusterPtr = cluster.GetApiParameterValue();

                    Api.Jobs.JobScheduleInterval jobScheduleIntervalPtr = jobScheduleInterval.GetApiParameterValue();
                    Guid? jobScheduleIntervalIdPtr = jobScheduleIntervalId.GetApiParameterValue();
                    // permanent defaults to false, so a soft delete is the default.
                    bool permanentPtr = permanent.GetApiParameterValue(false);

                    if (objClusterPtr == null)
                    {
                        objNm.AddError(new ArgumentNullException("cluster"));
                    }
                    if (jobScheduleIntervalPtr == null && jobScheduleIntervalIdPtr == null)
                    {
                        objNm.AddError(new ArgumentException("JobScheduleInterval object or JobScheduleInterval Id required"));
                    }
                    if (objNm.HasErrors())
                    {
                        return objNm;
                    }

                    JobScheduleInterval objJsdPtr = null;
                    JobSchedule objJsPtr = null;

                    if (jobScheduleIntervalIdPtr != null)
                    {
                        foreach (var objJss in objClusterPtr.JobSchedules)
                        {
                            // objJsPtr is assigned before each search so that on break it still
                            // points at the schedule that owns the found interval, which the final
                            // Remove needs.
                            objJsPtr = objJss as JobSchedule;

                            objJsdPtr = objJss.JobSchedulesInterval.SingleOrDefault(w => w.ID == jobScheduleIntervalIdPtr) as JobScheduleInterval;
                            if (objJsdPtr != null)
                            {
                                // The ById path has no caller object, so the stored interval is
                                // converted to fill that role for Replace below.
                                jobScheduleIntervalPtr = (Api.Jobs.JobScheduleInterval)objJsdPtr;
                                break;
                            }
                        }
                    }
                    else
                    {
                        objJsPtr = (JobSchedule)objClusterPtr.JobSchedules.SingleOrDefault(js => js.ID == jobScheduleIntervalPtr.ParentJobScheduleId);
                        if (objJsPtr == null)
                        {
                            objNm.AddError(new Exception(string.Format("Could not find Job Schedule with Id: {0}", jobScheduleIntervalPtr.ParentJobScheduleId)));
                            return objNm;
                        }

                        objJsdPtr = (JobScheduleInterval)objJsPtr.JobSchedulesInterval.SingleOrDefault(jsd => jsd.ID == jobScheduleIntervalPtr.Id);
                    }

                    if (objJsdPtr == null)
                    {
                        objNm.AddError(new Exception(string.Format("Could not find Job Schedule Interval with Id: {0}", (jobScheduleIntervalIdPtr ?? jobScheduleIntervalPtr.Id))));
                        return objNm;
                    }

                    // Deleted is set before the branch, so in a soft delete UpdateInDB persists
                    // the flag.
                    objJsdPtr.Deleted = true;

                    if (permanentPtr)
                    {
                        objJsdPtr.RemoveFromDB();
                    }
                    else
                    {
                        objJsdPtr.UpdateInDB();
                    }

                    Api.Jobs.JobScheduleInterval.Replace(objJsdPtr, jobScheduleIntervalPtr);

                    // Removal from the in-memory collection comes last, only after the database
                    // call has succeeded, and it happens for soft deletes as well.
                    objJsPtr.JobSchedulesInterval.Remove(objJsdPtr);
                }
                catch (Exception objAe)
                {
                    objNm.AddError(objAe);
                }
                return objNm;
            }
        }

        #endregion Job Schedule Interval Api
    }
}
