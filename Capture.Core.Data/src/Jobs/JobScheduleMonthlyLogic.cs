#region Using Directives
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Api;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Jobs;
using Capture.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
#endregion

namespace Capture.Core.Data.Jobs
{
    #region Using Directives
    #endregion
    /// <summary>
    /// Defines additional, custom API for <see cref="JobScheduleMonthly" />
    /// </summary>
    /// <seealso cref="ApiGenerator.Contracts.GenerationAttributes.Class.GenerateApiAttribute" />
    [GenerateApi(ApiTarget.REST, ApiTarget.Powershell)]
    public class JobScheduleMonthlyLogic
    {
        #region Methods

        #region Add

        /// <summary>
        /// Adds new Job Schedule Month
        /// </summary>
        /// <param name="cluster">The cluster.</param>
        /// <param name="jobSchedule">The jobschedule</param>
        /// <param name="jobScheduleId">The Job Schedule id</param>
        /// <param name="day">The Day</param>
        /// <param name="lastDay">Is the Last Day</param>
        /// <param name="specifiedId">The specified Id</param>
        /// <returns></returns>
        [ApiMethod(Verb = "Add", Noun = "JobScheduleMonthly")]
        public static ApiReturn<Api.Jobs.JobScheduleMonthly> Add(
            [SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline] [ParamSet("ByObject")] ApiParameter<Api.Jobs.JobSchedule> jobSchedule,
            [Pipeline] [ParamSet("ById")] ApiParameter<Guid?> jobScheduleId = null,
            [Required] ApiParameter<int> day = null,
            [Required] ApiParameter<bool> lastDay = null,
            ApiParameter<Guid?> specifiedId = null)
        {
            // Adds a monthly entry under an existing schedule, found by object or by id.
            var result = new ApiReturn<Api.Jobs.JobScheduleMonthly>();
            try
            {
                //get parameters
                var cx = cluster.GetApiParameterValue();
                var jsx = jobSchedule.GetApiParameterValue();
                var jsIdX = jobScheduleId.GetApiParameterValue();
                var dayx = day.GetApiParameterValue(-1);
                var lastDayx = lastDay.GetApiParameterValue(false);
                var specIdx = specifiedId.GetApiParameterValue();

                //check for errors
                if (cx == null) result.AddError(new ArgumentNullException(nameof(cluster)));
                // At least one way to find the parent schedule is required.
                if (jsx == null && jsIdX == null) result.AddError(new ArgumentException("JobSchedule object or JobSchedule Id required"));
                // -1 is the not-supplied default read above, so -1 can never be passed as a real
                // day.
                if (dayx == -1) result.AddError(new ArgumentException("Day must be explicityly set"));

                if (result.HasErrors()) return result;

                // The object's Id wins over jobScheduleId when both are given, the reverse of
                // JobScheduleLogic.Set.
                var jx = cx.JobSchedules.SingleOrDefault(js => js.ID == (jsx?.Id ?? jsIdX)) as JobSchedule;
                // With no specified id, Guid.Empty is passed.
                var dx = new JobScheduleMonthly(cx, dayx, lastDayx, false, parentJobScheduleId: jx.ID, id: specIdx ?? Guid.Empty);
                // Stored before being attached to the parent, so a failed insert leaves the
                // parent's list unchanged.
                dx.AddToDB();
                jx.JobSchedulesMonthly.Add(dx);
                // Replace runs only when a parent object was passed; an id-only call has no caller
                // object.
                if (jsx != null) Api.Jobs.JobSchedule.Replace(jx, jsx);

                result.Payload = dx;
            }
            catch (Exception ex)
            {
                result.AddError(ex);
            }
            return result;
        }
        #endregion

        #region Get
        /// <summary>
        /// Gets the specified Job Schedule month
        /// </summary>
        /// <param name="cluster">The cluster.</param>
        /// <param name="jobSchedule">The jobschedule</param>
        /// <param name="jobScheduleId">The Job Schedule id</param>
        /// <param name="jobScheduleMonthlyId">The job schedule monthly id</param>
        /// <param name="includeDeleted">Include deleted Job Schedule Months</param>
        /// <returns></returns>
        [ApiMethod(Verb = "Get", Noun = "JobScheduleMonthly")]
        public static ApiReturn<Api.Jobs.JobScheduleMonthly[]> Get(
            [SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline] [ParamSet("ByObject")] [Required] ApiParameter<Api.Jobs.JobSchedule> jobSchedule,
            [Pipeline] [ParamSet("ById")] [Required] ApiParameter<Guid?> jobScheduleId = null,
            ApiParameter<Guid?> jobScheduleMonthlyId = null,
            ApiParameter<bool?> includeDeleted = null)
        {
            // Returns the monthly entries of one schedule, resolved the same way as in Add.
            var result = new ApiReturn<Api.Jobs.JobScheduleMonthly[]>();
            try
            {
                //get parameters
                var cx = cluster.GetApiParameterValue();
                var jsx = jobSchedule.GetApiParameterValue();
                var jsIdX = jobScheduleId.GetApiParameterValue();
                var jsmIdX = jobScheduleMonthlyId.GetApiParameterValue();
                // Deleted entries stay hidden unless includeDeleted is true.
                var incDelX = includeDeleted.GetApiParameterValue(false);

                //check for errors
                if (cx == null) result.AddError(new ArgumentNullException(nameof(cluster)));
                if (jsx == null && jsIdX == null) result.AddError(new ArgumentException("JobSchedule object or JobSchedule Id required"));
                if (result.HasErrors()) return result;

                // With no jobScheduleMonthlyId, every non-deleted entry of the schedule is
                // returned.
                var jsyrs = from jsd in (cx.JobSchedules.SingleOrDefault(js => js.ID == (jsx?.Id ?? jsIdX)) as JobSchedule).JobSchedulesMonthly where (jsmIdX == null || jsd.ID == jsmIdX) && (!jsd.Deleted || incDelX == true) select (Api.Jobs.JobScheduleMonthly)(jsd as JobScheduleMonthly);

                result.Payload = jsyrs.ToArray();
            }
            catch (Exception ex)
            {
                result.AddError(ex);
            }
            return result;
        }
        #endregion

        #region Set

        /// <summary>
        /// Sets the specified Job Schedule Month Property
        /// </summary>
        /// <param name="cluster">The cluster.</param>
        /// <param name="jobScheduleMonthly">The Job Schedule Month</param>
        /// <param name="jobScheduleMonthlyId">The Job Schedule month id</param>
        /// <param name="day">The day</param>
        /// <param name="lastDay">is last day</param>
        /// <returns></returns>
        [ApiMethod(Verb = "Set", Noun = "JobScheduleMonthly")]
        public static ApiReturn<Api.Jobs.JobScheduleMonthly> Set(
            [SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline] [ParamSet("ByObject")] ApiParameter<Api.Jobs.JobScheduleMonthly> jobScheduleMonthly,
            [Pipeline] [ParamSet("ById")] ApiParameter<Guid?> jobScheduleMonthlyId = null,
            ApiParameter<int?> day = null,
            ApiParameter<bool?> lastDay = null)
        {
            // Changes Day and LastDay of one monthly entry, found by object or by id.
            var result = new ApiReturn<Api.Jobs.JobScheduleMonthly>();
            try
            {
                //get parameters
                var cx = cluster.GetApiParameterValue();
                var jsdx = jobScheduleMonthly.GetApiParameterValue();
                var jsdIdX = jobScheduleMonthlyId.GetApiParameterValue();
                var dayX = day.GetApiParameterValue();
                var lastDayX = lastDay.GetApiParameterValue();

                //check for errors
                if (cx == null) result.AddError(new ArgumentNullException(nameof(cluster)));
                if (jsdx == null && jsdIdX == null) result.AddError(new ArgumentException("JobScheduleMonthly object or JobScheduleMonthly Id required"));

                if (result.HasErrors()) return result;

                JobScheduleMonthly jsmx = null;
                // By id, every schedule's monthly list is searched and the first match stops the
                // loop. By object, the parent is found directly through ParentJobScheduleId.
                if (jsdx == null)
                {
                    //try to find by id
                    foreach (IJobSchedule js in cx.JobSchedules)
                    {
                        jsmx = js.JobSchedulesMonthly.SingleOrDefault(w => w.ID == jsdIdX) as JobScheduleMonthly;
                        if (jsmx != null) break;
                    }
                }
                else {
                    //try using parent Id
                    var jsplx = (JobSchedule)cx.JobSchedules.SingleOrDefault(js => js.ID == jsdx.ParentJobScheduleId);
                    if (jsplx == null)
                    {
                        result.AddError(new Exception($"Could not find Job Schedule with Id: {jsdx.ParentJobScheduleId}"));
                        return result;
                    }

                    // This branch matches on the object's Id; jobScheduleMonthlyId is not
                    // consulted.
                    jsmx = (JobScheduleMonthly)jsplx.JobSchedulesMonthly.SingleOrDefault(jsd => jsd.ID == jsdx.Id);
                }

                if (jsmx == null)
                {
                    // jsdIdX is null only when an object was given, so the message always shows an
                    // id.
                    result.AddError(new Exception($"Could not find Job Schedule Monthly with Id: {(jsdIdX ?? jsdx.Id)}"));
                    return result;
                }

                //process
                if (jsdx == null) jsdx = jsmx;

                jsmx.SetProperty(nameof(jsmx.Day), Logic.SetHelper(jsdx.Day, dayX));
                jsmx.SetProperty(nameof(jsmx.LastDay), Logic.SetHelper(jsdx.LastDay, lastDayX));

                // Both properties are set before the single database update.
                jsmx.UpdateInDB();
                Api.Jobs.JobScheduleMonthly.Replace(jsmx, jsdx);

                result.Payload = jsmx;
            }
            catch (Exception ex)
            {
                result.AddError(ex);
            }
            return result;
        }
        #endregion

        #region Remove

        /// <summary>
        /// Removes the specified Job Schedule Monthly
        /// </summary>
        /// <param name="cluster">The cluster.</param>
        /// <param name="jobScheduleMonthly">The JobScheduleMonthly</param>
        /// <param name="jobScheduleMonthlyId">The JobScheduleMonthly Id</param>
        /// <param name="permanent">Remove all records from database (use with caution!)</param>
        /// <returns></returns>
        [ApiMethod(Verb = "Remove", Noun = "JobScheduleMonthly")]
        public static ApiReturn Remove(
            [SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline] [ParamSet("ByObject")] [Required] ApiParameter<Api.Jobs.JobScheduleMonthly> jobScheduleMonthly,
            [Pipeline] [ParamSet("ById")] [Required] ApiParameter<Guid?> jobScheduleMonthlyId = null,
            ApiParameter<bool> permanent = null)
        {
            // Removes one monthly entry, soft or permanent. Unlike Add, Get and Set, it returns no
            // payload.
            var result = new ApiReturn();
            try
            {
                //get parameters
                var cx = cluster.GetApiParameterValue();
                var dx = jobScheduleMonthly.GetApiParameterValue();
                var dIdX = jobScheduleMonthlyId.GetApiParameterValue();
                var permX = permanent.GetApiParameterValue(false);

                //check for errors
                if (cx == null) result.AddError(new ArgumentNullException(nameof(cluster)));
                if (dx == null && dIdX == null) result.AddError(new ArgumentException("JobScheduleMonthly object or JobScheduleMonthly Id required"));

                if (result.HasErrors()) return result;

                JobScheduleMonthly jsd = null;
                JobSchedule jss = null;

                if (dx == null)
                {
                    //find by Id
                    foreach (IJobSchedule js in cx.JobSchedules)
                    {
                        // jss tracks the schedule being searched, so after a match it holds the
                        // parent needed for the list removal below.
                        jss = js as JobSchedule;
                        jsd = js.JobSchedulesMonthly.SingleOrDefault(w => w.ID == dIdX) as JobScheduleMonthly;
                        if (jsd != null) {
                            // dx is pointed at the stored entry so that Replace below has an
                            // object when only an id was given.
                            dx = jsd;
                            break;
                        }
                    }
                }
                else {
                    //by parent Id
                    jss = (JobSchedule)cx.JobSchedules.SingleOrDefault(js => js.ID == dx.ParentJobScheduleId);
                    if (jss == null)
                    {
                        result.AddError(new Exception($"Could not find Job Schedule with Id: {dx.ParentJobScheduleId}"));
                        return result;
                    }

                    jsd = (JobScheduleMonthly)jss.JobSchedulesMonthly.SingleOrDefault(m => m.ID == dx.Id);
                }

                if (jsd == null)
                {
                    result.AddError(new Exception($"Could not find Job Schedule Monthly with Id: {(dIdX ?? dx.Id)}"));
                    return result;
                }

                //process
                jsd.Deleted = true;

                // Deleted was set just above in both modes; permanent removes the row, otherwise
                // the flag is saved.
                if (permX) jsd.RemoveFromDB();
                else jsd.UpdateInDB();

                Api.Jobs.JobScheduleMonthly.Replace(jsd, dx);
                // The entry leaves its parent's in-memory list in both modes.
                jss.JobSchedulesMonthly.Remove(jsd);

            }
            catch (Exception ex)
            {
                result.AddError(ex);
            }
            return result;
        }
        #endregion

        #endregion
    }
}
