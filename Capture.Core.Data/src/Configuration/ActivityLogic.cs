/*
 * Adds, reads, updates and removes the activities of an activity process, and is marked for
 * generation as cmdlet and REST operations. Each method first unwraps its ApiParameter arguments
 * with GenerateApiHelper.GetApiParameterValue and a per-parameter default. It then records
 * missing-argument errors in an ApiReturn and returns early if any were recorded. Add and Set
 * check that next-activity links point at activities of the same process before they write through
 * the domain Activity with AddToDB or UpdateInDB. Any exception thrown inside a method is caught
 * and added to the returned errors rather than propagated.
 */
using System;
using System.Linq;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Utility;
using ApiActivity = Capture.Core.Data.Api.Configuration.Activity;
using ApiActivityProcess = Capture.Core.Data.Api.Configuration.ActivityProcess;

namespace Capture.Core.Data.Configuration
{
    [GenerateApi(ApiTarget.Cmdlet, ApiTarget.Rest)]
    public class ActivityLogic
    {
        /// <summary>
        /// Creates an activity in a process named by an ApiActivityProcess object (ByObject) or by
        /// its id (ById), and uses the object's Id when both are given. Checks run in this order:
        /// arguments, process lookup, definition lookup and worker assignment, the manual routing
        /// rule, then the positive and negative links. After the argument checks, the first failing
        /// check returns with exactly one error.
        /// </summary>
        [ApiMethod(Verb = "Add", Noun = "Activity")]
        public static ApiReturn<ApiActivity> Add(
            [SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline]
            [ParamSet("ByObject")]
            ApiParameter<ApiActivityProcess> activityProcess,
            [Pipeline]
            [ParamSet("ById")]
            ApiParameter<Guid?> activityProcessId,
            ApiParameter<Guid?> specifiedGuid,
            ApiParameter<Guid?> positiveNextActivity,
            ApiParameter<Guid?> negativeNextActivity,
            ApiParameter<short> retryCount,
            ApiParameter<Guid> activityDefinitionId,
            ApiParameter<string> activityParameters,
            ApiParameter<string> routingExpression,
            ApiParameter<string> metaData = null)
        {
            // Every outcome, early failures included, goes back through this object instead of
            // being thrown.
            ApiReturn<ApiActivity> apiReturn = new ApiReturn<ApiActivity>();

            try
            {
                // Omitted parameters take these defaults: null for references and nullable ids, 0
                // for retryCount, Guid.Empty for the definition id, and an empty string for the
                // three text fields.
                ICluster clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, null);
                ApiActivityProcess activityProcessPtr = GenerateApiHelper.GetApiParameterValue(activityProcess, null);
                Guid? activityProcessIdPtr = GenerateApiHelper.GetApiParameterValue(activityProcessId, null);
                Guid? specifiedGuidPtr = GenerateApiHelper.GetApiParameterValue(specifiedGuid, null);
                Guid? positiveNextActivityPtr = GenerateApiHelper.GetApiParameterValue(positiveNextActivity, null);
                Guid? negativeNextActivityPtr = GenerateApiHelper.GetApiParameterValue(negativeNextActivity, null);
                short retryCountPtr = GenerateApiHelper.GetApiParameterValue<short>(retryCount, 0);
                Guid activityDefinitionIdPtr = GenerateApiHelper.GetApiParameterValue(activityDefinitionId, Guid.Empty);
                string activityParametersPtr = GenerateApiHelper.GetApiParameterValue(activityParameters, "");
                string routingExpressionPtr = GenerateApiHelper.GetApiParameterValue(routingExpression, "");
                string metaDataPtr = GenerateApiHelper.GetApiParameterValue(metaData, "");

                // Both argument checks run before the HasErrors test, so a caller missing the
                // cluster and the process sees both errors at once.
                if (clusterPtr == null)
                {
                    apiReturn.AddError(
                        new ArgumentNullException(
                            "cluster"));
                }

                if (activityProcessPtr == null && !activityProcessIdPtr.HasValue)
                {
                    apiReturn.AddError(
                        new ArgumentException(
                            "ActivityProcess object or ActivityProcess Id required"));
                }

                if (GenerateApiHelper.HasErrors(apiReturn))
                {
                    return apiReturn;
                }

                var domainActivity = new Activity();

                // Takes the process id from the piped object if there is one, and otherwise from
                // activityProcessId, which the check above guarantees has a value on this path.
                var activityProcessDomainObject =
                    (ActivityProcess)
                        clusterPtr.GetActivityProcessWithRetry(
                            activityProcessPtr != null
                                ? activityProcessPtr.Id
                                : activityProcessIdPtr.Value,
                            false,
                            1,
                            false);

                // SingleOrDefault yields null when no definition has the id, which is reported as
                // not found below. It throws when two definitions share the id, and the catch
                // block turns that into an error.
                var activityDefinition =
                    (ActivityDefinition)
                        clusterPtr.ActivityDefinitions
                            .SingleOrDefault(
                                ad => ad.ID == activityDefinitionIdPtr);

                if (activityDefinition != null)
                {
                    // A definition with an empty RoleID has no worker definition assigned, as the
                    // message says, so it cannot back a new activity.
                    if (activityDefinition.RoleID == Guid.Empty)
                    {
                        apiReturn.AddError(
                            new Exception("Cannot create an Activity using a Activity Definition which is not assigned a WorkerDefinition."));
                        return apiReturn;
                    }
                }
                else
                {
                    apiReturn.AddError(new Exception("Activity Definition not found."));
                    return apiReturn;
                }

                // A Manual definition needs a null or empty routing expression. For example,
                // routingExpression "x" with a Manual definition is rejected, while the default ""
                // passes.
                if (activityDefinition.ActivityType == Capture.Core.Data.Contracts.Configuration.ActivityType.Manual
                    && !string.IsNullOrEmpty(routingExpressionPtr))
                {
                    apiReturn.AddError(new Exception("Manual activities cannot have a routing expression."));
                    return apiReturn;
                }

                // A null or Guid.Empty link means no next activity, and the lookup is skipped. Any
                // other id must resolve to an existing activity.
                if (positiveNextActivityPtr.HasValue && positiveNextActivityPtr != Guid.Empty)
                {
                    var activity = clusterPtr.GetActivityWithRetry(positiveNextActivityPtr.Value, 1, false);

                    // The target must belong to the process the new activity joins. A target that
                    // is missing, or that sits in another process, fails the call.
                    if (activity == null || activity.ActivityProcessID != activityProcessDomainObject.ID)
                    {
                        apiReturn.AddError(
                            new Exception(
                                "Attempting to add positive next Activity which does not exist on the current ActivityProcess."));
                        return apiReturn;
                    }
                }

                if (negativeNextActivityPtr.HasValue && negativeNextActivityPtr != Guid.Empty)
                {
                    var activity = clusterPtr.GetActivityWithRetry(negativeNextActivityPtr.Value, 1, false);

                    if (activity == null || activity.ActivityProcessID != activityProcessDomainObject.ID)
                    {
                        apiReturn.AddError(
                            new Exception(
                                "Attempting to add negative next Activity which does not exist on the current ActivityProcess."));
                        return apiReturn;
                    }
                }

                // Replaces the placeholder instance created above. The activity's name is taken
                // from the definition, and the caller has no parameter for it.
                domainActivity = new Activity(
                    specifiedGuidPtr,
                    activityProcessDomainObject,
                    retryCountPtr,
                    routingExpressionPtr,
                    positiveNextActivityPtr,
                    negativeNextActivityPtr,
                    activityDefinitionIdPtr,
                    activityParametersPtr,
                    activityDefinition.Name,
                    metaDataPtr,
                    false);

                // The database write comes before the in-memory list update. If AddToDB throws,
                // the catch runs and the process's Activities list stays unchanged.
                domainActivity.AddToDB();

                activityProcessDomainObject.Activities.Add(domainActivity);

                // Only the ByObject path has a caller object. Replace receives the domain process,
                // which now holds the new activity, together with that object.
                if (activityProcessPtr != null)
                {
                    ApiActivityProcess.Replace(activityProcessDomainObject, activityProcessPtr);
                }

                // The cast produces the API form of the new domain activity as the payload.
                apiReturn.Payload = (ApiActivity)domainActivity;
            }
            catch (Exception ex)
            {
                apiReturn.AddError(ex);
            }

            return apiReturn;
        }

        /// <summary>
        /// Returns the activities of one process as an array. With neither activityId nor name
        /// given it returns all of them, and otherwise it returns those matching either value.
        /// </summary>
        [ApiMethod(Verb = "Get", Noun = "Activity")]
        [DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<ApiActivity[]> Get(
            [SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline]
            [ParamSet("ByObject")]
            ApiParameter<ApiActivityProcess> activityProcess,
            [Pipeline]
            [ParamSet("ById")]
            ApiParameter<Guid?> activityProcessId,
            ApiParameter<string> name = null,
            ApiParameter<Guid?> activityId = null)
        {
            ApiReturn<ApiActivity[]> apiReturn = new ApiReturn<ApiActivity[]>();

            try
            {
                ICluster clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, null);
                ApiActivityProcess activityProcessPtr = GenerateApiHelper.GetApiParameterValue(activityProcess, null);
                Guid? activityProcessIdPtr = GenerateApiHelper.GetApiParameterValue(activityProcessId, null);
                string namePtr = GenerateApiHelper.GetApiParameterValue(name, "");
                Guid? idPtr = GenerateApiHelper.GetApiParameterValue(activityId, null);

                if (clusterPtr == null)
                {
                    apiReturn.AddError(
                        new ArgumentNullException(
                            "cluster"));
                }

                if (activityProcessPtr == null && !activityProcessIdPtr.HasValue)
                {
                    apiReturn.AddError(
                        new ArgumentException(
                            "ActivityProcess object or ActivityProcess Id required"));
                }

                if (GenerateApiHelper.HasErrors(apiReturn))
                {
                    return apiReturn;
                }

                // Collapses the two ways of naming the process into one id, with the object's Id
                // winning, so both lookup branches below compare against the same value.
                activityProcessIdPtr = activityProcessPtr != null ? (Guid?) activityProcessPtr.Id : activityProcessIdPtr;

                // SingleOrDefault returns null when the process is not in ActivityProcesses, and
                // that selects the fallback branch.
                var activityProcessDomainObject =
                    clusterPtr.ActivityProcesses.SingleOrDefault(
                        p => p.ID == activityProcessIdPtr);

                var activities = new System.Collections.Generic.List<ApiActivity>();

                if (activityProcessDomainObject != null)
                {
                    // With no id and an empty name, every activity passes. Otherwise an activity
                    // passes if its ID equals idPtr or its Name equals namePtr ignoring case. For
                    // example, name "Review" matches "review" and "REVIEW", and giving both an id
                    // and a name returns activities matching either.
                    foreach (var activity in 
                        activityProcessDomainObject.Activities
                            .Where(
                                pa => (idPtr != null || !String.IsNullOrEmpty(namePtr)) && (pa.ID == idPtr || string.Equals(pa.Name, namePtr, StringComparison.OrdinalIgnoreCase))
                                    || (idPtr == null && String.IsNullOrEmpty(namePtr))))
                    {
                        // The element is cast to the domain Activity first, and then converted to
                        // ApiActivity.
                        activities.Add((ApiActivity) (Activity) activity);
                    }
                }
                else
                {
                    // Fallback: scans the cluster's full activity list for the process id and
                    // applies the same filter. When nothing matches, the payload is an empty array
                    // rather than an error.
                    foreach (var activity in
                        clusterPtr.AllActivities
                            .Where(pa => pa.ActivityProcessID == activityProcessIdPtr)
                            .Where(
                                pa => (idPtr != null || !String.IsNullOrEmpty(namePtr)) && (pa.ID == idPtr || string.Equals(pa.Name, namePtr, StringComparison.OrdinalIgnoreCase))
                                    || (idPtr == null && String.IsNullOrEmpty(namePtr))))
                    {
                        activities.Add((ApiActivity) (Activity) activity);
                    }
                }

                apiReturn.Payload = activities.ToArray();
            }
            catch (Exception ex)
            {
                apiReturn.AddError(ex);
            }

            return apiReturn;
        }

        /// <summary>
        /// Updates an existing activity named by an ApiActivity object (ByObject) or by its id
        /// (ById). Next-activity links are checked the same way as in Add, and then seven fields
        /// are written in one database update.
        /// </summary>
        [ApiMethod(Verb = "Set", Noun = "Activity")]
        public static ApiReturn<ApiActivity> Set(
            [SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline]
            [ParamSet("ByObject")]
            ApiParameter<ApiActivity> activity,
            [Pipeline]
            [ParamSet("ById")]
            ApiParameter<Guid?> activityId,
            ApiParameter<Guid?> positiveNextActivity,
            ApiParameter<Guid?> negativeNextActivity,
            ApiParameter<Guid?> activityDefinitionId = null,
            ApiParameter<short?> retryCount = null,
            ApiParameter<string> metaData = null,
            ApiParameter<string> activityParameters = null,
            ApiParameter<string> routingExpression = null)
        {
            ApiReturn<ApiActivity> apiReturn = new ApiReturn<ApiActivity>();

            try
            {
                ICluster clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, null);
                ApiActivity activityPtr = GenerateApiHelper.GetApiParameterValue(activity, null);
                Guid? activityIdPtr = GenerateApiHelper.GetApiParameterValue(activityId, null);
                Guid? positiveNextActivityPtr = GenerateApiHelper.GetApiParameterValue(positiveNextActivity, null);
                Guid? negativeNextActivityPtr = GenerateApiHelper.GetApiParameterValue(negativeNextActivity, null);
                Guid? activityDefinitionIdPtr = GenerateApiHelper.GetApiParameterValue(activityDefinitionId, null);
                // Unlike Add, every optional value defaults to null, so a parameter that was never
                // supplied reaches Logic.SetHelper as null rather than as 0 or an empty string.
                short? retryCountPtr = GenerateApiHelper.GetApiParameterValue(retryCount, null);
                string metaDataPtr = GenerateApiHelper.GetApiParameterValue(metaData, null);
                string activityParametersPtr = GenerateApiHelper.GetApiParameterValue(activityParameters, null);
                string routingExpressionPtr = GenerateApiHelper.GetApiParameterValue(routingExpression, null);

                if (clusterPtr == null)
                {
                    apiReturn.AddError(
                        new ArgumentNullException(
                            "cluster"));
                }

                if (activityPtr == null && !activityIdPtr.HasValue)
                {
                    apiReturn.AddError(
                        new ArgumentException(
                            "ActivityProcess object or ActivityProcess Id required"));
                }

                if (GenerateApiHelper.HasErrors(apiReturn))
                {
                    return apiReturn;
                }

                // Whichever path runs, Single throws when zero or several activities match the id,
                // and the catch turns that into an error.
                Activity activityDomainObject = null;

                if (activityPtr == null)
                {
                    activityDomainObject =
                        (Activity)
                            clusterPtr.AllActivities
                                .Single(
                                    a => ((Activity)a).ID == activityIdPtr);
                }
                else
                {
                    activityDomainObject =
                        (Activity)
                            clusterPtr.AllActivities
                                .Single(
                                    a => ((Activity) a).ID == activityPtr.Id);
                }

                // In the ById path an ApiActivity is built from the domain object, so the
                // SetHelper calls below always have an ApiActivity to read field values from.
                if (activityPtr == null)
                {
                    activityPtr = new ApiActivity(activityDomainObject);
                }

                // Loads the owning process so each new link can be checked against its ID.
                var activityProcessDomainObject = clusterPtr.GetActivityProcessWithRetry(activityDomainObject.ActivityProcessID, false, 1, false);

                if (activityProcessDomainObject == null)
                {
                    apiReturn.AddError(
                        new Exception(
                            "No ActivityProcess exists for Activity"));

                    return apiReturn;
                }

                // Same link rule as Add: a null or empty id skips the check, and any other id must
                // name an activity in this activity's process.
                if (positiveNextActivityPtr.HasValue && positiveNextActivityPtr != Guid.Empty)
                {
                    var nextActivity = clusterPtr.GetActivityWithRetry(positiveNextActivityPtr.Value, 1, false);

                    if (nextActivity == null || nextActivity.ActivityProcessID != activityProcessDomainObject.ID)
                    {
                        apiReturn.AddError(
                            new Exception(
                                "Attempting to add positive next Activity which does not exist on the current ActivityProcess."));
                        return apiReturn;
                    }
                }

                if (negativeNextActivityPtr.HasValue && negativeNextActivityPtr != Guid.Empty)
                {
                    var nextActivity = clusterPtr.GetActivityWithRetry(negativeNextActivityPtr.Value, 1, false);

                    if (nextActivity == null || nextActivity.ActivityProcessID != activityProcessDomainObject.ID)
                    {
                        apiReturn.AddError(
                            new Exception(
                                "Attempting to add negative next Activity which does not exist on the current ActivityProcess."));
                        return apiReturn;
                    }
                }

                // Each field gets the result of Logic.SetHelper, which is given the ApiActivity's
                // value and the supplied parameter. All seven fields are set before the single
                // UpdateInDB call, and the name is not among them.
                activityDomainObject.SetProperty(nameof(activityDomainObject.PositiveNextActivity), Logic.SetHelper(activityPtr.PositiveNextActivity, positiveNextActivityPtr));
                activityDomainObject.SetProperty(nameof(activityDomainObject.NegativeNextActivity), Logic.SetHelper(activityPtr.NegativeNextActivity, negativeNextActivityPtr));
                activityDomainObject.SetProperty(nameof(activityDomainObject.RetryCount), Logic.SetHelper(activityPtr.RetryCount, retryCountPtr));
                activityDomainObject.SetProperty(nameof(activityDomainObject.RoutingExpression), Logic.SetHelper(activityPtr.RoutingExpression, routingExpressionPtr));
                activityDomainObject.SetProperty(nameof(activityDomainObject.DefinitionID), Logic.SetHelper(activityPtr.DefinitionID, activityDefinitionIdPtr));
                activityDomainObject.SetProperty(nameof(activityDomainObject.ActivityParameters), Logic.SetHelper(activityPtr.ActivityParameters, activityParametersPtr));
                activityDomainObject.SetProperty(nameof(activityDomainObject.MetaData), Logic.SetHelper(activityPtr.MetaData, metaDataPtr));
                activityDomainObject.UpdateInDB();

                if (activityPtr != null)
                {
                    // Passes the updated domain object and the ApiActivity, whether the caller's
                    // or the one built above, to Replace.
                    ApiActivity.Replace(activityDomainObject, activityPtr);
                }

                // The payload is the API form of the updated domain activity.
                apiReturn.Payload = (ApiActivity)activityDomainObject;
            }
            catch (Exception ex)
            {
                apiReturn.AddError(ex);
            }

            return apiReturn;
        }

        /// <summary>
        /// Deletes one activity named by object or id. It first takes the activity out of its
        /// process's Activities list and then deletes it from the database, and returns errors
        /// only, with no payload.
        /// </summary>
        [ApiMethod(Verb = "Remove", Noun = "Activity")]
        public static ApiReturn Remove(
            [SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline]
            [ParamSet("ByObject")]
            ApiParameter<ApiActivity> activity,
            [Pipeline]
            [ParamSet("ById")]
            ApiParameter<Guid?> activityId)
        {
            ApiReturn<ApiActivity> apiReturn = new ApiReturn<ApiActivity>();

            try
            {
                ICluster clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster, null);
                ApiActivity activityPtr = GenerateApiHelper.GetApiParameterValue(activity, null);
                Guid? activityIdPtr = GenerateApiHelper.GetApiParameterValue(activityId, null);

                if (clusterPtr == null)
                {
                    apiReturn.AddError(
                        new ArgumentNullException(
                            "cluster"));
                }

                if (activityPtr == null && !activityIdPtr.HasValue)
                {
                    apiReturn.AddError(
                        new ArgumentException(
                            "ActivityProcess object or ActivityProcess Id required"));
                }

                if (GenerateApiHelper.HasErrors(apiReturn))
                {
                    return apiReturn;
                }

                Activity domainActivity = null;

                // In the ById path a missing activity gets an explicit "Invalid ActivityId" error.
                // The ByObject path uses Single, which throws for a missing id, and the catch
                // reports that.
                if (activityPtr == null && activityIdPtr.HasValue)
                {
                    domainActivity =
                        (Activity)
                            clusterPtr.AllActivities
                                .FirstOrDefault(
                                    a => a.ID == activityIdPtr);

                    if (domainActivity == null)
                    {
                        apiReturn.AddError(
                            new Exception(
                                $"Invalid ActivityId: {activityId}"));
                        return apiReturn;
                    }
                }
                else
                {
                    domainActivity =
                        (Activity)
                            clusterPtr.AllActivities
                                .Single(
                                    a => a.ID == activityPtr.Id);
                }

                // Single throws if the owning process is not in ActivityProcesses, and the catch
                // reports that.
                ActivityProcess activityProcessDomainObject =
                    (ActivityProcess)
                        clusterPtr.ActivityProcesses
                            .Single(
                                p => p.ID == domainActivity.ActivityProcessID);

                // Finds the list entry by ID, so it is removed even when it is a different
                // instance from domainActivity.
                var activityToRemove = 
                    activityProcessDomainObject.Activities
                        .Single(
                            a => a.ID == domainActivity.ID);

                // The list change happens before RemoveFromDB. If the database delete throws, the
                // catch reports it after the activity has already left the list.
                activityProcessDomainObject.Activities.Remove(activityToRemove);

                domainActivity.RemoveFromDB();
            }
            catch (Exception ex)
            {
                apiReturn.AddError(ex);
            }

            return apiReturn;
        }
    }
}
