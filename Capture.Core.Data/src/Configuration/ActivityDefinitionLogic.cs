using System;
using System.Collections.Generic;
using System.Linq;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.DataLayer;
using Capture.Core.Utility;

namespace Capture.Core.Data.Configuration
{
    /// <summary>
    /// Provides functionality to create, manage and execute activities.
    /// </summary>
    [GenerateApi(ApiTarget.PowerShell, ApiTarget.PowerShellExcel)]
    public class ActivityDefinitionLogic
    {
        /// <summary>
        /// Adds an Activity Definition to the cluster's configuration.
        /// </summary>
        /// <param name="cluster">The Cluster in which to add the Activity Definition.</param>
        /// <param name="definitionBaseId">The DefinitionBaseId to used for the new Activity Definition. If left null a new DefinitionBaseId will be generated.</param>
        /// <param name="version">The Version of the Activity Definition being added.</param>
        /// <param name="name">The Name of the Activity Definition being added.</param>
        /// <param name="activityScope">The Scope of the Activity Definition being added.</param>
        /// <param name="activityType">The Type of the Activity Definition being added.</param>
        /// <param name="specifiedId">Optional. The Id that you wish to use for the new Activity Definition.</param>
        /// <param name="active">Optional. If true, the Activity Definition being added will be active, otherwise, it will be inactive.</param>
        /// <param name="roleId">Optional. The associated RoleId required to Activate workitems for the Activity Definition being added.</param>
        /// <param name="scriptBlock">Optional. The script to be executed for workitem for the Activity Definition being added.</param>
        /// <param name="category">Optional. The category to be associated with the Activity Definition being added.</param>
        /// <param name="initScript">Optional. The script to be executed before the activity is started.</param>
        /// <param name="parametersList">Optional. Parameter of type List of ParameterBase</param>
        /// <param name="useLegacy">Optional. If set will force the workers to use only the legacy notation for the Property</param>
        /// <returns>The configured Activity Definition</returns>
        [ApiMethod(Verb = "Add", Noun = "ActivityDefinition")]
        [DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<Capture.Core.Data.Api.Configuration.ActivityDefinition> Add(
            [SessionInject] ApiParameter<Capture.Core.Data.Contracts.Configuration.ICluster> cluster,
            ApiParameter<Guid?> definitionBaseId,
            ApiParameter<int> version,
            [Required] ApiParameter<string> name,
            [Required] ApiParameter<ActivityScope> activityScope,
            [Required] ApiParameter<ActivityType> activityType,
            ApiParameter<Guid?> specifiedId,
            ApiParameter<bool> active,
            ApiParameter<Guid> roleId,
            ApiParameter<string> scriptBlock,
            ApiParameter<string> category,
            ApiParameter<string> initScript,
            ApiParameter<bool> useLegacy,
            [ParamSet("SerializedParameter")]
            ApiParameter<string> parameterDefinition,
            [ParamSet("Parameter")]
            ApiParameter<List<ParameterBase>> parametersList = null)
        {
            ApiReturn<Capture.Core.Data.Api.Configuration.ActivityDefinition> retVal = new ApiReturn<Api.Configuration.ActivityDefinition>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var definitionBaseIdPtr = GenerateApiHelper.GetApiParameterValue(definitionBaseId);
                // -1 marks a version that was not supplied. It is rejected below, so version 0 is
                // the lowest accepted value.
                var versionPtr = GenerateApiHelper.GetApiParameterValue(version, -1);
                var namePtr = GenerateApiHelper.GetApiParameterValue(name);
                var activityScopesPtr = GenerateApiHelper.GetApiParameterValue(activityScope, default(ActivityScope));
                var activityTypePtr = GenerateApiHelper.GetApiParameterValue(activityType, default(ActivityType));
                var specifiedIdPtr = GenerateApiHelper.GetApiParameterValue(specifiedId);
                // A definition added without an explicit value starts active.
                var activePtr = GenerateApiHelper.GetApiParameterValue(active, true);
                var roleIdPtr = GenerateApiHelper.GetApiParameterValue(roleId);
                var scriptBlockPtr = GenerateApiHelper.GetApiParameterValue(scriptBlock, "");
                var categoryPtr = GenerateApiHelper.GetApiParameterValue(category, "");
                var parameterDefinitionPtr = GenerateApiHelper.GetApiParameterValue(parameterDefinition, "");
                var parameterListPtr = GenerateApiHelper.GetApiParameterValue(parametersList);
                var initScriptPtr = GenerateApiHelper.GetApiParameterValue(initScript, "");
                var useLegacyPtr = GenerateApiHelper.GetApiParameterValue(useLegacy, false);

                // Errors are collected rather than returned one at a time, so the caller sees
                // every missing argument at once. The HasErrors check below returns before
                // clusterPtr is dereferenced.
                if (clusterPtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(cluster)));
                }
                // A missing base id is filled in here, so the constructor's fallback to
                // specifiedId never applies on this path. The new definition gets a base id
                // different from its own ID even when specifiedId is given.
                if (!definitionBaseIdPtr.HasValue)
                {
                    definitionBaseIdPtr = Guid.NewGuid();
                }
                if (versionPtr < 0)
                {
                    retVal.AddError(new ArgumentNullException(nameof(version)));
                }
                if (namePtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(name)));
                }

                if (retVal.HasErrors())
                {
                    return retVal;
                }

                ActivityDefinition definition;
                // A parameter list takes precedence. The serialized parameterDefinition is used
                // only when no list was given, and it defaults to an empty string, giving a null
                // ParameterList.
                if (parameterListPtr != null)
                {
                    definition = new ActivityDefinition(clusterPtr.CoreDB, definitionBaseIdPtr, roleIdPtr, versionPtr, namePtr, activityScopesPtr, parameterListPtr, scriptBlockPtr, activityTypePtr, activePtr, categoryPtr, initScriptPtr, specifiedIdPtr, useLegacyPtr);
                }
                else
                {
                    definition = new ActivityDefinition(clusterPtr.CoreDB, definitionBaseIdPtr, roleIdPtr, versionPtr, namePtr, activityScopesPtr,
                       parameterDefinitionPtr, scriptBlockPtr, activityTypePtr, activePtr, categoryPtr, initScriptPtr, specifiedIdPtr, useLegacyPtr);
                }

                // The database write comes first. If it throws, the cluster's in-memory
                // ActivityDefinitions is left unchanged and the exception is returned as an error.
                definition.AddToDB();
                clusterPtr.ActivityDefinitions.Add(definition);
                retVal.Payload = definition;
            }
            catch (Exception e)
            {
                retVal.AddError(e);
            }
            return retVal;
        }

        /// <summary>
        /// Gets all Activity Definitions configured on the specified cluster.
        /// </summary>
        /// <param name="cluster">The cluster containing the Activity Definitions.</param>
        /// <param name="activityDefinitionId">The Id of the Activity Definition to get.</param>
        /// <param name="name">The name of the Activity Definition(s) to get.</param>
        /// <param name="activity">The value of the activity definition that needs returned</param>        
        /// <returns>List of configured Activity Definitions</returns>
        [ApiMethod(Verb = "Get", Noun = "ActivityDefinition")]
        [DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<Capture.Core.Data.Api.Configuration.ActivityDefinition[]> Get(
            [SessionInject] ApiParameter<Capture.Core.Data.Contracts.Configuration.ICluster> cluster,
            ApiParameter<Guid?> activityDefinitionId,
            [Position(0)]
            ApiParameter<string> name,
            [Pipeline]
            ApiParameter<Capture.Core.Data.Api.Configuration.Activity> activity)
        {
            var retVal = new ApiReturn<Capture.Core.Data.Api.Configuration.ActivityDefinition[]>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var activityDefinitionIdPtr = GenerateApiHelper.GetApiParameterValue(activityDefinitionId);
                var namePtr = GenerateApiHelper.GetApiParameterValue(name, "");
                var activityPtr = GenerateApiHelper.GetApiParameterValue(activity);

                // This returns immediately, unlike the other methods, because nothing else is
                // validated and the query below needs the cluster.
                if (clusterPtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(cluster)));
                    return retVal;
                }

                List<Api.Configuration.ActivityDefinition> query = new List<Api.Configuration.ActivityDefinition>();
                var activityDefId = Guid.Empty;
                // A piped Activity narrows the result to the definition it references via its
                // DefinitionID. Guid.Empty stands for no filter.
                if (activityPtr != null)
                    activityDefId = activityPtr.DefinitionID;
                // The filters combine with AND, and each one is ignored when it is unset. Example:
                // name "Scan" with no id returns every definition named Scan in any letter case,
                // compared under the current culture.
                foreach (var retrievedParameter in clusterPtr.ActivityDefinitions.Where(w =>
                    (
                        !activityDefinitionIdPtr.HasValue ||
                        w.ID.Equals((Guid)activityDefinitionIdPtr)
                    )
                    &&
                    (
                        string.IsNullOrWhiteSpace(namePtr) ||
                        w.Name.Equals(namePtr, StringComparison.CurrentCultureIgnoreCase)
                    )
                    && (activityDefId == Guid.Empty || w.ID == activityDefId)
                ).Cast<ActivityDefinition>())
                {
                    query.Add(retrievedParameter);
                }

                retVal.Payload = query.ToArray();
            }
            catch (Exception e)
            {
                retVal.AddError(e);
            }

            return retVal;
        }

        /// <summary>
        /// Sets an Activity Definition to the cluster's configuration.
        /// </summary>
        /// <param name="cluster">The Cluster in which to add the Activity Definition.</param>
        /// <param name="activityDefinition">The Activity Definition to be modified and saved.</param>
        /// <param name="roleId">Optional. The associated RoleId required to Activate workitems for the Activity Definition being modified.</param>
        /// <param name="version">Optional. The Version of the Activity Definition being modified.</param>
        /// <param name="name">Optional. The Name of the Activity Definition being modified.</param>
        /// <param name="activityScope">Optional. The Scope of the Activity Definition being modifed</param>
        /// <param name="scriptBlock">Optional. The script to be executed for workitem for the Activity Definition being modified.</param>
        /// <param name="activityType">Optional. The Type of the Activity Definition being modified.</param>
        /// <param name="active">Optional. If true, the Activity Definition will be active, otherwise, it will be inactive.</param>
        /// <param name="category">Optional. The category to be associated with the Activity Definition being modified.</param>
        /// <param name="initScript">Optional. The script to be executed before the activity is started.</param>
        /// <param name="parameters">List of ParameterBase. Optional overrides parameterDefinition.</param>
        /// <param name="parameterDefinition">Optional. A Serialized Representation of the parameters required as input when activating a workitem for the Activity Definition created.</param>
        /// <param name="useLegacy">Optional. If True will set all workitems associated to this Activity Definition to use legacy property values</param>
        /// <returns>The specified Activity Definition</returns>
        [ApiMethod(Verb = "Set", Noun = "ActivityDefinition")]
        [DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<Api.Configuration.ActivityDefinition> Set(
            [SessionInject] ApiParameter<Capture.Core.Data.Contracts.Configuration.ICluster> cluster,
            [Pipeline, Required] ApiParameter<Capture.Core.Data.Api.Configuration.ActivityDefinition> activityDefinition,
            ApiParameter<Guid?> roleId = null,
            ApiParameter<int?> version = null,
            ApiParameter<string> name = null,
            ApiParameter<ActivityScope?> activityScope = null,
            ApiParameter<string> scriptBlock = null,
            ApiParameter<ActivityType?> activityType = null,
            ApiParameter<bool?> active = null,
            ApiParameter<string> category = null,
            ApiParameter<string> initScript = null,
            ApiParameter<bool?> useLegacy = null,
            [ParamSet("Parameter")]
            ApiParameter<List<ParameterBase>> parameters = null,
            [ParamSet("SerializedParameter")]
            ApiParameter<string> parameterDefinition = null
            )
        {
            var retVal = new ApiReturn<Api.Configuration.ActivityDefinition>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var activityDefinitionPtr = GenerateApiHelper.GetApiParameterValue(activityDefinition);
                var roleIdPtr = GenerateApiHelper.GetApiParameterValue(roleId);
                var versionPtr = GenerateApiHelper.GetApiParameterValue(version);
                var namePtr = GenerateApiHelper.GetApiParameterValue(name);
                var activityScopesPtr = GenerateApiHelper.GetApiParameterValue(activityScope);
                var scriptBlockPtr = GenerateApiHelper.GetApiParameterValue(scriptBlock);
                var activityTypePtr = GenerateApiHelper.GetApiParameterValue(activityType);
                var activePtr = GenerateApiHelper.GetApiParameterValue(active);
                var parametersPtr = GenerateApiHelper.GetApiParameterValue(parameters);
                var parameterDefnPtr = GenerateApiHelper.GetApiParameterValue(parameterDefinition);
                var categoryPtr = GenerateApiHelper.GetApiParameterValue(category);
                var initScriptPtr = GenerateApiHelper.GetApiParameterValue(initScript);
                var useLegacyPtr = GenerateApiHelper.GetApiParameterValue(useLegacy);

                if (clusterPtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (activityDefinitionPtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(activityDefinition)));
                }

                if (retVal.HasErrors())
                {
                    return retVal;
                }

                // The stored instance, looked up by the piped object's Id, is the one that gets
                // changed and saved. Single throws when no entry or more than one entry matches,
                // and the catch returns that as an error.
                ActivityDefinition reference = (ActivityDefinition)clusterPtr.ActivityDefinitions.Single(ad => ad.ID == activityDefinitionPtr.Id);

                if (activityDefinitionPtr == null)
                    activityDefinitionPtr = reference;

                // Each value starts from the piped object and is combined with the matching
                // optional argument through SetHelper. SetProperty writes it onto the stored
                // instance by property name, so these strings must match property names exactly.
                reference.SetProperty("RoleID", activityDefinitionPtr.RoleID.SetHelper(roleIdPtr));
                reference.SetProperty("Version", activityDefinitionPtr.Version.SetHelper(versionPtr));
                reference.SetProperty("Name", activityDefinitionPtr.Name.SetHelper(namePtr));
                reference.SetProperty("ActivityScope", activityDefinitionPtr.ActivityScope.SetHelper(activityScopesPtr));

                // A parameter list is serialized with the stored instance's shared serializer and
                // takes precedence over parameterDefinition. Setting ParameterDefinition also
                // rebuilds ParameterList through its setter.
                if (parametersPtr != null)
                    reference.SetProperty("ParameterDefinition", activityDefinitionPtr.ParameterDefinition.SetHelper(reference.GetParametersString(parametersPtr)));
                else
                    reference.SetProperty("ParameterDefinition", activityDefinitionPtr.ParameterDefinition.SetHelper(parameterDefnPtr));

                reference.SetProperty("ScriptBlock", activityDefinitionPtr.ScriptBlock.SetHelper(scriptBlockPtr));
                reference.SetProperty("ActivityType", activityDefinitionPtr.ActivityType.SetHelper(activityTypePtr));
                reference.SetProperty("Active", activityDefinitionPtr.Active.SetHelper(activePtr));
                reference.SetProperty("Category", activityDefinitionPtr.Category.SetHelper(categoryPtr));
                reference.SetProperty("InitScript", activityDefinitionPtr.InitScript.SetHelper(initScriptPtr));
                reference.SetProperty("UseLegacy", activityDefinitionPtr.UseLegacy.SetHelper(useLegacyPtr));

                // Saved before workers are synced, so each worker's Sync runs after the new values
                // are stored. If worker lookup then fails, the database change has already been
                // made.
                reference.UpdateInDB();

                //Notify workers on the definition update
                var workers = WorkerLogic.Get(cluster);
                retVal.AppendOutputRecords(workers.OutputRecords);
                if (retVal.HasErrors())
                    return retVal;
                // Every worker returned for the cluster is synced, not just those using this
                // definition.
                foreach (var worker in workers.Payload)
                {
                    WorkerLogic.Sync((Cluster)clusterPtr, worker, null);
                }

                // Only an explicit true re-activates the work queues of activities built on this
                // definition. False, or an omitted value, leaves those queues as they are.
                if (activePtr.HasValue)
                {
                    var activities = clusterPtr.AllActivities.Where(a => a.DefinitionID == reference.ID).ToList();
                    activities.ForEach(a =>
                    {
                        if (activePtr.Value)
                            WorkQueueLogic.Set(cluster, updatedBy: a.ID, active: true);
                    });
                }

                // Copies the saved state back into the piped object, so a caller holding that
                // object sees the stored values.
                if (activityDefinitionPtr != null)
                    Api.Configuration.ActivityDefinition.Replace(reference, activityDefinitionPtr);

                retVal.Payload = reference;
            }
            catch (Exception e)
            {
                retVal.AddError(e);
            }

            return retVal;
        }

        /// <summary>
        /// Removes the specified Activity Definition from the cluster's configuration.
        /// </summary>
        /// <param name="cluster">The Cluster containing the Activity Definition.</param>
        /// <param name="activityDefinition">The ActivityDefinition object to be removed.</param>
        /// <param name="activityDefinitionId">The Id of the Activity Definition to be removed if no object is specified.</param>
        [ApiMethod(Verb = "Remove", Noun = "ActivityDefinition")]
        public static ApiReturn Remove(
            [SessionInject] ApiParameter<Capture.Core.Data.Contracts.Configuration.ICluster> cluster,
            [Pipeline]
            [ParamSet("ByObject")]
            ApiParameter<Capture.Core.Data.Api.Configuration.ActivityDefinition> activityDefinition,
            [Pipeline]
            [ParamSet("ById")]
            ApiParameter<Guid?> activityDefinitionId = null)
        {
            ApiReturn retVal = new ApiReturn();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var activityDefinitionPtr = GenerateApiHelper.GetApiParameterValue(activityDefinition);
                var activityDefinitionIdPtr = GenerateApiHelper.GetApiParameterValue(activityDefinitionId);

                if (clusterPtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (activityDefinitionPtr == null && !activityDefinitionIdPtr.HasValue)
                {
                    retVal.AddError(new ArgumentException("ActivityDefinition object or ActivityDefinition Id required"));
                }

                // When an Id is given it takes precedence, and the object is replaced by the
                // definition found by that Id in the cluster.
                if (activityDefinitionIdPtr.HasValue)
                {
                    activityDefinitionPtr = clusterPtr.ActivityDefinitions.SingleOrDefault(ad => ad.ID == activityDefinitionIdPtr) as ActivityDefinition;
                    if (activityDefinitionPtr == null)
                    {
                        retVal.AddError(new ArgumentException($"Could not find ActivityDefinition with Id: {activityDefinitionIdPtr}"));
                    }
                }
                if (retVal.HasErrors())
                {
                    return retVal;
                }

                activityDefinitionIdPtr = activityDefinitionPtr != null ? activityDefinitionPtr.Id : activityDefinitionIdPtr;

                // The in-use check covers every activity in the cluster. A definition referenced
                // by any activity's DefinitionID is refused before anything is deleted.
                if (clusterPtr.AllActivities.Any(ws => ws.DefinitionID.Equals(activityDefinitionIdPtr)))
                {
                    retVal.AddError(new ArgumentException($"An attempt was made to remove an activity definition that is in use.  Please remove any activities that require this definition before attempting to remove it."));
                    return retVal;
                }

                // The stored instance is fetched again so that the object actually removed is the
                // cluster's own entry, not a piped copy.
                var definition = (ActivityDefinition)clusterPtr.ActivityDefinitions.SingleOrDefault(ad => ad.ID == (activityDefinitionPtr != null ? activityDefinitionPtr.Id : activityDefinitionIdPtr));
                if (definition == null)
                {
                    retVal.AddError(new Exception($"ActivityDefinition not found for Id: {activityDefinitionIdPtr}"));
                    return retVal;
                }

                // Deleted from the database first. If that throws, the in-memory collection still
                // holds the definition and the error is returned.
                definition.RemoveFromDB();
                clusterPtr.ActivityDefinitions.Remove(definition);
            }
            catch (Exception e)
            {
                retVal.AddError(e);
            }

            return retVal;
        }
    }
}
