using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Jobs;
using Capture.Core.Utility;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using EVVIVO.Logging.Contracts;


namespace Capture.Core.Data.Jobs
{
#region jobscheduleweekly
/// <summary>
/// Contains the logic for the Job Schedule Weekly object
/// </summary>
[GenerateApi(ApiTarget.Api, ApiTarget.PowerShell)]
public class JobScheduleWeeklyLogic
{
    /// <summary>
    /// Add a Job Schedule Weekly
    /// </summary>
    /// <param name="cluster">The configuration cluster.</param>
    /// <param name="jobSchedule">The job schedule to be added. [ByObject]</param>
    /// <param name="jobScheduleId">The id of the job schedule to be added. [ById]</param>
    /// <param name="dayOfWeek">The day of the week to be added, required.</param>
    /// <param name="specifiedId">User specified GUID to use when adding to DB</param>
    /// <returns>The added job schedule weekly</returns>
    [ApiMethod(Verb = "Add", Noun = "JobScheduleWeekly")]
    public static ApiReturn<Api.Jobs.JobScheduleWeekly> Add([SessionInject]ApiParameter<ICluster> cluster,
                                                       [Pipeline][ParamSet("ByObject")] ApiParameter<Api.Jobs.JobSchedule> jobSchedule,
                                                       [Pipeline][ParamSet("ById")] ApiParameter<Guid?> jobScheduleId = null,
                                                       ApiParameter<Day?> dayOfWeek = null,
                                                       ApiParameter<Guid?> specifiedId = null)
    {
        ApiReturn<Api.Jobs.JobScheduleWeekly> authRet = new ApiReturn<Api.Jobs.JobScheduleWeekly>();
        try
        {
            #region Null Check
            ICluster clusterPtr = GenerateApiHelper.GetApiParameterValue<ICluster>(cluster);
            Api.Jobs.JobSchedule jobSchedulePtr = GenerateApiHelper.GetApiParameterValue<Api.Jobs.JobSchedule>(jobSchedule);
            Guid? jobScheduleIdPtr = GenerateApiHelper.GetApiParameterValue<Guid?>(jobScheduleId);
            Day? dayOfWeekPtr = GenerateApiHelper.GetApiParameterValue<Day?>(dayOfWeek);
            Guid? specifiedIdPtr = GenerateApiHelper.GetApiParameterValue<Guid?>(specifiedId);
            if (clusterPtr == null)
            {
                authRet.AddError(new ArgumentNullException(nameof(cluster)));
            }
            if ((jobSchedulePtr == null) && !jobScheduleIdPtr.HasValue)
            {
                authRet.AddError(new ArgumentNullException(nameof(jobSchedule)));
                authRet.AddError(new ArgumentNullException(nameof(jobScheduleId)));
            }
            if(!dayOfWeekPtr.HasValue)
            {
                authRet.AddError(new ArgumentNullException(nameof(dayOfWeek)));
            }
            if (authRet.HasErrors())
            {
                return authRet;
            }
            #endregion


            jobScheduleIdPtr = jobScheduleIdPtr ?? jobSchedulePtr.Id;
            JobSchedule jsd = clusterPtr.JobSchedules.SingleOrDefault(js => js.ID == jobScheduleIdPtr) as JobSchedule;
            JobScheduleWeekly ret = new JobScheduleWeekly(clusterPtr, dayOfWeekPtr.Value, false, jsd.ID, specifiedIdPtr ?? Guid.Empty);
            ret.AddToDB();

            jsd.JobSchedulesWeekly.Add(ret);

            // update the created version on the passed object
            if (jobSchedulePtr != null)
            {
                Api.Jobs.JobSchedule.Replace(jsd, jobSchedulePtr);
            }

            authRet.Payload = (Api.Jobs.JobScheduleWeekly)ret;
        } catch (Exception ex)
        {
            authRet.AddError(ex);
        }
        return authRet;
    }
    /// <summary>
    /// Get the Job Schedule Weekly
    /// </summary>
    /// <param name="cluster">The configuration cluster.</param>
    /// <param name="jobSchedule">The job schedule to be used for finding the weekly schedule. [ByObject]</param>
    /// <param name="jobScheduleId">The id of the job schedule to be used for finding the weekly schedule. [ById]</param>
    /// <param name="jobScheduleWeeklyId">The id of the job schedule weekly to be gotten, optional. If not gotten, then gets all job schedule weeklys under the specified job schedule.</param>
    /// <param name="includeDeleted">Set to true to also get deleted job schedule weeklys, optional.</param>
    /// <returns>The gotten job schedule weekly(s)</returns>
    [ApiMethod(Verb = "Get", Noun = "JobScheduleWeekly")]
    public static ApiReturn<Api.Jobs.JobScheduleWeekly[]> Get([SessionInject]ApiParameter<ICluster> cluster,
                                                       [Pipeline][ParamSet("ByObject")] ApiParameter<Api.Jobs.JobSchedule> jobSchedule,
                                                       [Pipeline][ParamSet("ById")] ApiParameter<Guid?> jobScheduleId = null,
                                                       ApiParameter<Guid?> jobScheduleWeeklyId = null,
                                                       ApiParameter<bool?> includeDeleted = null)
    {
        ApiReturn<Api.Jobs.JobScheduleWeekly[]> authRet = new ApiReturn<Api.Jobs.JobScheduleWeekly[]>();
        try
        {
            #region Null Check
            ICluster clusterPtr = GenerateApiHelper.GetApiParameterValue<ICluster>(cluster);
            Api.Jobs.JobSchedule jobSchedulePtr = GenerateApiHelper.GetApiParameterValue<Api.Jobs.JobSchedule>(jobSchedule);
            Guid? jobScheduleIdPtr = GenerateApiHelper.GetApiParameterValue<Guid?>(jobScheduleId);
            Guid? jobScheduleWeeklyIdPtr =GenerateApiHelper.GetApiParameterValue<Guid?>(jobScheduleWeeklyId);
            bool? includeDeletedPtr = GenerateApiHelper.GetApiParameterValue<bool?>(includeDeleted, false);
            if (clusterPtr == null)
            {
                authRet.AddError(new ArgumentNullException(nameof(cluster)));
            }
            if ((jobSchedulePtr == null) && !jobScheduleIdPtr.HasValue)
            {
                authRet.AddError(new ArgumentNullException(nameof(jobSchedule)));
                authRet.AddError(new ArgumentNullException(nameof(jobScheduleId)));
            }
            if (authRet.HasErrors())
            {
                return authRet;
            }
            #endregion

            jobScheduleIdPtr = jobScheduleIdPtr ?? jobSchedulePtr.Id;
            JobSchedule jsd = clusterPtr.JobSchedules.SingleOrDefault(js => js.ID == jobScheduleIdPtr) as JobSchedule;

            if (jsd == null)
            {
                authRet.AddError(new Exception(string.Format("Could not find Job Schedule with Id: {0}", jobScheduleIdPtr)));
                return authRet;
            }

            List<Api.Jobs.JobScheduleWeekly> ret = new List<Api.Jobs.JobScheduleWeekly>();
            foreach (JobScheduleWeekly jsdw in jsd.JobSchedulesWeekly.Where(jsw => {

                // if Id is defined and not equal, skip the item
                if (jobScheduleWeeklyIdPtr.HasValue && (jsw.ID != jobScheduleWeeklyIdPtr))
                    return false;

                // item already deleted, only returned if requested to get deleted
                if (jsw.Deleted)
                    return includeDeletedPtr ?? false;
                return true;
            }))
            {
                ret.Add((Api.Jobs.JobScheduleWeekly)jsdw);
            }
            authRet.Payload = ret.ToArray();
        }
        catch (Exception ex)
        {
            authRet.AddError(ex);
        }
        return authRet;
    }
    /// <summary>
    /// Set the Job Schedule Weekly
    /// </summary>
    /// <param name="cluster">The configuration cluster.</param>
    /// <param name="jobScheduleWeekly">The job schedule weekly to be set, optional. If not sent, then jobScheduleWeeklyId is required.</param>
    /// <param name="jobScheduleWeeklyId">The id of the job schedule weekly to set, optional.</param>
    /// <param name="dayOfWeek">The day that will be set for the schedule weekly, optional.</param>
    /// <returns>The status of the set</returns>
    [ApiMethod(Verb = "Set", Noun = "JobScheduleWeekly")]
    public static ApiReturn<Api.Jobs.JobScheduleWeekly> Set([SessionInject]ApiParameter<ICluster> cluster,
                                                    [Pipeline][ParamSet("ByObject")] ApiParameter<Api.Jobs.JobScheduleWeekly> jobScheduleWeekly,
                                                    [ParamSet("ById")] ApiParameter<Guid?> jobScheduleWeeklyId = null,
                                                    [ParamSet("ById", "ByObject")]ApiParameter<Day?> dayOfWeek = null)
    {
        ApiReturn<Api.Jobs.JobScheduleWeekly> authRet = new ApiReturn<Api.Jobs.JobScheduleWeekly>();
        try
        {
            #region Null Check
            ICluster clusterPtr = GenerateApiHelper.GetApiParameterValue<ICluster>(cluster);
            Api.Jobs.JobScheduleWeekly jobScheduleWeeklyPtr = GenerateApiHelper.GetApiParameterValue<Api.Jobs.JobScheduleWeekly>(jobScheduleWeekly);
            Guid? jobScheduleWeeklyIdPtr = GenerateApiHelper.GetApiParameterValue<Guid?>(jobScheduleWeeklyId);
            Day? dayOfWeekPtr = GenerateApiHelper.GetApiParameterValue<Day?>(dayOfWeek);
            if (clusterPtr == null)
            {
                authRet.AddError(new ArgumentNullException(nameof(cluster)));
            }
            if ((jobScheduleWeeklyPtr == null) && !jobScheduleWeeklyIdPtr.HasValue)
            {
                authRet.AddError(new ArgumentNullException(nameof(jobScheduleWeekly)));
                authRet.AddError(new ArgumentNullException(nameof(jobScheduleWeeklyId)));
            }
            if (authRet.HasErrors())
            {
                return authRet;
            }
            #endregion

            jobScheduleWeeklyIdPtr = jobScheduleWeeklyPtr != null ? jobScheduleWeeklyPtr.Id : jobScheduleWeeklyIdPtr;
            JobScheduleWeekly jsdToSet = null;
            foreach (IJobSchedule js in clusterPtr.JobSchedules)
            {
                jsdToSet = js.JobSchedulesWeekly.SingleOrDefault(jsd => ( jsd.ID == jobScheduleWeeklyIdPtr)) as JobScheduleWeekly;
                    if (jsdToSet != null)
                break;
            }

            // merge the input
            if (jobScheduleWeeklyPtr == null)
                jobScheduleWeeklyPtr = (Api.Jobs.JobScheduleWeekly)jsdToSet;

            jsdToSet.SetProperty("DayOfWeek", jobScheduleWeeklyPtr.DayOfWeek.SetHelper(dayOfWeekPtr));

            jsdToSet.UpdateInDB();

            // update the created version on the passed object
            if (jobScheduleWeeklyPtr != null)
            {
                Api.Jobs.JobScheduleWeekly.Replace(jsdToSet, jobScheduleWeeklyPtr);
            }

            authRet.Payload = (Api.Jobs.JobScheduleWeekly)jsdToSet;
        }
        catch (Exception ex)
        {
            authRet.AddError(ex);
        }
        return authRet;
    }
    /// <summary>
    /// Remove the Job Schedule Weekly
    /// </summary>
    /// <param name="cluster">The configuration cluster.</param>
    /// <param name="jobScheduleWeekly">The job schedule weekly to be removed. [ByObject]</param>
    /// <param name="jobScheduleWeeklyId">The job schedule weekly to be removed. [ById]</param>
    /// <param name="permanent">Set permanent to true to remove the record from the database, if any.</param>
    /// <returns>The status of the result</returns>
    [ApiMethod(Verb = "Remove", Noun = "JobScheduleWeekly")]
    public static ApiReturn Remove([SessionInject]ApiParameter<ICluster> cluster,
                                                    [Pipeline][ParamSet("ByObject")] ApiParameter<Api.Jobs.JobScheduleWeekly> jobScheduleWeekly,
                                                    [Pipeline][ParamSet("ById")] ApiParameter<Guid?> jobScheduleWeeklyId = null,
                                                    ApiParameter<bool> permanent = null)
    {
        ApiReturn authRet = new ApiReturn();
        try
        {
            #region Null Check
            ICluster clusterPtr = GenerateApiHelper.GetApiParameterValue<ICluster>(cluster);
            Api.Jobs.JobScheduleWeekly jobScheduleWeeklyPtr = GenerateApiHelper.GetApiParameterValue<Api.Jobs.JobScheduleWeekly>(jobScheduleWeekly);
            Guid? jobScheduleWeeklyIdPtr = GenerateApiHelper.GetApiParameterValue<Guid?>(jobScheduleWeeklyId);
            bool removePermanentlyPtr = GenerateApiHelper.GetApiParameterValue<bool>(permanent, false);
            if (clusterPtr == null)
            {
                authRet.AddError(new ArgumentNullException(nameof(cluster)));
            }
            if ((jobScheduleWeeklyPtr == null) && !jobScheduleWeeklyIdPtr.HasValue)
            {
                authRet.AddError(new ArgumentNullException(nameof(jobScheduleWeekly)));
                authRet.AddError(new ArgumentNullException(nameof(jobScheduleWeeklyId)));
            }
            if (authRet.HasErrors())
            {
                return authRet;
            }
            #endregion

            jobScheduleWeeklyIdPtr = jobScheduleWeeklyPtr != null ? jobScheduleWeeklyPtr.Id : jobScheduleWeeklyIdPtr;
            JobSchedule jsd = null;
            JobScheduleWeekly jsdToRem = null;
            foreach (IJobSchedule js in clusterPtr.JobSchedules)
            {
                jsdToRem = js.JobSchedulesWeekly.SingleOrDefault(jsdw => (jsdw.ID == jobScheduleWeeklyIdPtr)) as JobScheduleWeekly;
                if (jsdToRem != null)
                {
                    jsd = js as JobSchedule;
                    jobScheduleWeeklyPtr = (Api.Jobs.JobScheduleWeekly)jsdToRem;
                    break;
                }
            }
            if (jsdToRem == null)
            {
                authRet.AddError(new Exception(string.Format("Could not find Job Schedule Weekly with Id: {0}", jobScheduleWeeklyIdPtr)));
                return authRet;
            }

            jsdToRem.Deleted = true;
            // remove from Db if permanent is true, set to deleted otherwise
            if (removePermanentlyPtr)
                jsdToRem.RemoveFromDB();
            else
                jsdToRem.UpdateInDB();

            Api.Jobs.JobScheduleWeekly.Replace(jsdToRem, jobScheduleWeeklyPtr);
            jsd.JobSchedulesWeekly.Remove(jsdToRem);
        }
        catch (Exception ex)
        {
            authRet.AddError(ex);
        }
        return authRet;
    }

    #endregion
}
}
