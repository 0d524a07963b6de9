/*
 * Exposes add, get, set and remove operations on a cluster's job schedules as generated API
 * methods. Each returns an ApiReturn that carries either a payload or collected errors instead of
 * throwing. Every method unwraps its ApiParameter arguments through GenerateApiHelper and records
 * argument errors, returning early if there are any. It then works on the cluster's in-memory
 * JobSchedules collection together with the database. Set and Remove find their target by ID,
 * preferring an explicit ID over the passed object's Id. Remove first hands the daily, weekly,
 * monthly and interval children to their own logic classes, then flags or deletes the schedule
 * itself.
 */
using System;
using System.Linq;
using ApiGenerator.Contracts;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using DataAccess = Capture.Core.Data.Contracts.Access;
using Logic = Capture.Core.Utility.Logic;

namespace Capture.Core.Data.Jobs
{
    [GenerateApi(ApiTarget.WcfImplementation, ApiTarget.RestClient)]
    public class JobScheduleLogic
    {
        #region Api Methods (Add/Get/Set/Remove)

        /// <summary>
        /// Creates a schedule that needs a non-blank name; displayName falls back to the name, and
        /// systemCreated falls back to false. The database insert runs before the schedule joins
        /// the cluster's collection. If AddToDB throws, the collection is unchanged and the
        /// exception comes back as an error on the result.
        /// </summary>
        [ApiMethod(Verb = "Add", Noun = "JobSchedule")]
        public static ApiReturn<Api.Jobs.JobSchedule> Add([SessionInject] ApiParameter<ICluster> cluster,
            ApiParameter<string> name, ApiParameter<string> displayName, ApiParameter<Guid?> specifiedId, ApiParameter<string> description, ApiParameter<bool?> systemCreated)
        {
            var ret = new ApiReturn<Api.Jobs.JobSchedule>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var namePtr = GenerateApiHelper.GetApiParameterValue(name, "");
                var displayNamePtr = GenerateApiHelper.GetApiParameterValue(displayName, "");
                var specifiedIdPtr = GenerateApiHelper.GetApiParameterValue(specifiedId);
                var descriptionPtr = GenerateApiHelper.GetApiParameterValue(description, "");
                var systemCreatedPtr = GenerateApiHelper.GetApiParameterValue(systemCreated);

                // Both checks run before the early return, so the caller learns of every missing
                // argument at once. A whitespace-only name such as "  " counts as missing.
                if (clusterPtr == null)
                    ret.AddError(new ArgumentNullException(nameof(cluster)));
                if (string.IsNullOrWhiteSpace(namePtr))
                    ret.AddError(new ArgumentNullException(nameof(name)));

                if (GenerateApiHelper.HasErrors(ret))
                    return ret;

                // Name "Backup" with no displayName gives DisplayName "Backup". A display name
                // made only of spaces is kept as given, because this test is IsNullOrEmpty rather
                // than IsNullOrWhiteSpace.
                if (string.IsNullOrEmpty(displayNamePtr))
                    displayNamePtr = namePtr;

                var newJobSchedule = new JobSchedule(clusterPtr, namePtr, displayNamePtr, false,
                    specifiedIdPtr.HasValue ? specifiedIdPtr.Value : new Guid(), descriptionPtr, systemCreatedPtr.HasValue ? systemCreatedPtr.Value : false);
                newJobSchedule.AddToDB();
                clusterPtr.JobSchedules.Add(newJobSchedule);

                ret.Payload = (Api.Jobs.JobSchedule)newJobSchedule;
            }
            catch (Exception exc)
            {
                // Any exception, including a database failure, becomes an error on the result
                // rather than propagating to the caller.
                ret.AddError(exc);
            }
            return ret;
        }

        /// <summary>
        /// Returns every schedule in the cluster's collection that passes all given filters, and a
        /// filter left out matches everything. Called with only the cluster, it returns every
        /// schedule that is not deleted, system-created ones included.
        /// </summary>
        [ApiMethod(Verb = "Get", Noun = "JobSchedule")]
        public static ApiReturn<Api.Jobs.JobSchedule[]> Get([SessionInject] ApiParameter<ICluster> cluster,
            ApiParameter<Guid?> jobScheduleId,
            ApiParameter<string> name = null, ApiParameter<string> displayName = null,
            ApiParameter<bool?> includeDeleted = null,
            ApiParameter<bool?> includeSystemCreated = null)
        {
            var ret = new ApiReturn<Api.Jobs.JobSchedule[]>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var jobScheduleIdPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleId);
                var namePtr = GenerateApiHelper.GetApiParameterValue(name, "");
                var displayNamePtr = GenerateApiHelper.GetApiParameterValue(displayName, "");
                var includeDeletedPtr = GenerateApiHelper.GetApiParameterValue(includeDeleted);
                var includeSystemCreatedPtr = GenerateApiHelper.GetApiParameterValue(includeSystemCreated);

                if (clusterPtr == null)
                    ret.AddError(new ArgumentNullException(nameof(cluster)));

                if (GenerateApiHelper.HasErrors(ret))
                    return ret;

                // Deleted schedules are left out unless includeDeleted is explicitly true.
                // System-created ones are kept unless includeSystemCreated is explicitly false.
                bool castBool = includeDeletedPtr.HasValue && includeDeletedPtr.Value;
                bool sysBool = !includeSystemCreatedPtr.HasValue || includeSystemCreatedPtr.Value;

                var setter = new System.Collections.Generic.List<Api.Jobs.JobSchedule>();
                // Name and display name match by substring, using a case-sensitive current-culture
                // comparison. For example, the filter "Night" matches "Nightly Backup" but "night"
                // does not. A given ID narrows the result to the schedules with that ID.
                foreach (JobSchedule js in clusterPtr.JobSchedules.Where(js =>
                    (!jobScheduleIdPtr.HasValue || js.ID == jobScheduleIdPtr.Value) &&
                    (string.IsNullOrEmpty(namePtr) || js.Name.IndexOf(namePtr, StringComparison.CurrentCulture) > -1) &&
                    (string.IsNullOrEmpty(displayNamePtr) || js.DisplayName.IndexOf(displayNamePtr, StringComparison.CurrentCulture) > -1) &&
                    (!js.Deleted || castBool) &&
                    (!js.SystemCreated || sysBool)
                    ))
                {
                    setter.Add((Api.Jobs.JobSchedule)js);
                }

                // When nothing matches, the payload is an empty array, not null.
                ret.Payload = setter.ToArray();
            }
            catch (Exception exc)
            {
                ret.AddError(exc);
            }
            return ret;
        }

        /// <summary>
        /// Updates the name and display name of one schedule, identified either by an API object or
        /// by an ID. The stored object is changed, written with a single UpdateInDB call and
        /// returned in its API form.
        /// </summary>
        [ApiMethod(Verb = "Set", Noun = "JobSchedule")]
        public static ApiReturn<Api.Jobs.JobSchedule> Set([SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline][ParamSet("ByObject")] ApiParameter<Api.Jobs.JobSchedule> jobSchedule = null, [Pipeline][ParamSet("ById")] ApiParameter<Guid?> jobScheduleId = null,
            ApiParameter<string> name = null, ApiParameter<string> displayName = null)
        {
            var ret = new ApiReturn<Api.Jobs.JobSchedule>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var jobSchedulePtr = GenerateApiHelper.GetApiParameterValue(jobSchedule);
                var jobScheduleIdPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleId);
                var namePtr = GenerateApiHelper.GetApiParameterValue(name);
                var displayNamePtr = GenerateApiHelper.GetApiParameterValue(displayName);

                if (clusterPtr == null)
                    ret.AddError(new ArgumentNullException(nameof(cluster)));
                // At least one of the object or the ID must be given. If neither is, an error is
                // recorded for each.
                if (jobSchedulePtr == null && !jobScheduleIdPtr.HasValue)
                {
                    ret.AddError(new ArgumentNullException(nameof(jobSchedule)));
                    ret.AddError(new ArgumentNullException(nameof(jobScheduleId)));
                }

                if (GenerateApiHelper.HasErrors(ret))
                    return ret;

                // An explicit ID wins over the object's Id. Passing an object with Id A together
                // with jobScheduleId B updates schedule B.
                jobScheduleIdPtr = new Guid?(jobScheduleIdPtr.HasValue ? jobScheduleIdPtr.Value : jobSchedulePtr.Id);
                
                // When only an ID was passed, a new empty API object provides the current Name and
                // DisplayName values that are handed to SetHelper.
                if (jobSchedulePtr == null)
                    jobSchedulePtr = new Api.Jobs.JobSchedule();

                var jobScheduleSysObj =
                    clusterPtr.JobSchedules.SingleOrDefault(js => jobScheduleIdPtr.HasValue && js.ID == jobScheduleIdPtr.Value) as JobSchedule;

                if (jobSchedulePtr == null)
                    jobSchedulePtr = (Api.Jobs.JobSchedule)jobScheduleSysObj;

                // Each property gets the result of Logic.SetHelper, which receives the passed
                // object's value and the new parameter. Both properties are set before the one
                // database write.
                jobScheduleSysObj.SetProperty("Name", Logic.SetHelper(jobSchedulePtr.Name, namePtr));
                jobScheduleSysObj.SetProperty("DisplayName", Logic.SetHelper(jobSchedulePtr.DisplayName, displayNamePtr));
                jobScheduleSysObj.UpdateInDB();

                Api.Jobs.JobSchedule.Replace(jobScheduleSysObj, jobSchedulePtr);

                ret.Payload = (Api.Jobs.JobSchedule)jobScheduleSysObj;
            }
            catch (Exception exc)
            {
                ret.AddError(exc);
            }
            return ret;
        }

        /// <summary>
        /// Removes a schedule together with its children. With permanent true the schedule is
        /// deleted from the database; otherwise it is flagged Deleted and updated in place. Either
        /// way it leaves the cluster's JobSchedules collection, so a later Get over that collection
        /// no longer lists it.
        /// </summary>
        [ApiMethod(Verb = "Remove", Noun = "JobSchedule")]
        public static ApiReturn Remove([SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline][ParamSet("ByObject")] ApiParameter<Api.Jobs.JobSchedule> jobSchedule = null, [Pipeline][ParamSet("ById")]ApiParameter<Guid?> jobScheduleId = null, ApiParameter<bool> permanent = null)
        {
            var ret = new ApiReturn<Api.Jobs.JobSchedule>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var jobSchedulePtr = GenerateApiHelper.GetApiParameterValue(jobSchedule);
                var jobScheduleIdPtr = GenerateApiHelper.GetApiParameterValue(jobScheduleId);
                var permanentPtr = GenerateApiHelper.GetApiParameterValue(permanent, false);

                if (clusterPtr == null)
                    ret.AddError(new ArgumentNullException(nameof(cluster)));
                if (jobSchedulePtr == null && !jobScheduleIdPtr.HasValue)
                {
                    ret.AddError(new ArgumentNullException(nameof(jobSchedule)));
                    ret.AddError(new ArgumentNullException(nameof(jobScheduleId)));
                }

                if (GenerateApiHelper.HasErrors(ret))
                    return ret;

                // As in Set, an explicit ID takes precedence over the passed object's Id.
                jobScheduleIdPtr = new Guid?(jobScheduleIdPtr.HasValue ? jobScheduleIdPtr.Value : jobSchedulePtr.Id);

                var jobScheduleSysObj =
                    clusterPtr.JobSchedules.SingleOrDefault(js => jobScheduleIdPtr.HasValue && js.ID == jobScheduleIdPtr.Value) as JobSchedule;

                // The caller's object is replaced by the API form of the stored schedule, so the
                // child collections walked below come from the stored schedule rather than from
                // what the caller sent.
                jobSchedulePtr = (Api.Jobs.JobSchedule)jobScheduleSysObj;

                //enumerate and remove all foreign keyed children

                foreach (var jobScheduleDaily in jobSchedulePtr.JobSchedulesDaily)
                {
                    // Each child is removed through its own logic class with the same cluster and
                    // permanent parameters, so children follow the parent's choice between soft
                    // and permanent removal.
                    JobScheduleDailyLogic.Remove(cluster,
                        new ApiParameter<Api.Jobs.JobScheduleDaily>(jobScheduleDaily), new ApiParameter<Guid?>() { HasValue = false },
                        permanent);
                }

                foreach (var jobScheduleWeekly in jobSchedulePtr.JobSchedulesWeekly)
                {
                    JobScheduleWeeklyLogic.Remove(cluster,
                        new ApiParameter<Api.Jobs.JobScheduleWeekly>(jobScheduleWeekly), new ApiParameter<Guid?>() { HasValue = false },
                        permanent);
                }

                foreach (var jobScheduleMonthly in jobSchedulePtr.JobSchedulesMonthly)
                {
                    JobScheduleMonthlyLogic.Remove(cluster,
                        new ApiParameter<Api.Jobs.JobScheduleMonthly>(jobScheduleMonthly), new ApiParameter<Guid?>(),
                        permanent);
                }

                foreach (var jobScheduleInterval in jobSchedulePtr.JobSchedulesInterval)
                {
                    JobScheduleIntervalLogic.Remove(cluster,
                        new ApiParameter<Api.Jobs.JobScheduleInterval>(jobScheduleInterval), new ApiParameter<Guid?>(),
                        permanent);
                }

                // Deleted is set before either branch. In the soft case UpdateInDB writes the
                // flag, and in both cases the object carries Deleted true afterwards.
                jobScheduleSysObj.Deleted = true;
                if (permanentPtr)
                    jobScheduleSysObj.RemoveFromDB();
                else
                    jobScheduleSysObj.UpdateInDB();
                Api.Jobs.JobSchedule.Replace(jobScheduleSysObj, jobSchedulePtr);

                // The in-memory removal comes after the database call. If that call throws, the
                // schedule stays in the collection and the exception is reported on the result.
                clusterPtr.JobSchedules.Remove(jobScheduleSysObj);

                ret.Payload = (Api.Jobs.JobSchedule)jobScheduleSysObj;
            }
            catch (Exception exc)
            {
                ret.AddError(exc);
            }
            return ret;
        }

        #endregion
    }
}
