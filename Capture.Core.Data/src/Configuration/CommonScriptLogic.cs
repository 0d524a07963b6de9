/*
 * Provides add, get, set and remove operations for CommonScript records, each marked for the API
 * generator and each taking a session-injected cluster. Each method unwraps its ApiParameter
 * arguments and checks that a cluster was supplied. It returns early with the collected errors
 * before touching any data. Add and Remove change the database through the script's AddToDB or
 * RemoveFromDB and mirror the change in the cluster's CommonScripts collection. Set finds the
 * script in that collection, changes its properties, then calls UpdateInDB, and Get only filters
 * the collection. Exceptions are caught and returned as errors on the ApiReturn rather than thrown
 * to the caller.
 */
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration
{
    [GenerateApi(ApiTarget.Data)]
    public class CommonScriptLogic
    {
        /// <summary>
        /// Adds a new CommonScript
        /// </summary>
        /// <param name="cluster">Obtain cluster object via Get-Cluster</param>
        /// <param name="id">An optional (but recommended) static Guid to associate with this CommonScript.</param>
        /// <param name="scriptBlock">The Powershell script block as a string</param>
        /// <param name="worker">worker object</param>
        /// <param name="workerId">Optional Id of worker</param>
        /// <param name="active">active defaults to true</param>
        /// <param name="name">Friendly name of the script</param>
        /// <returns></returns>
        [ApiMethod(Verb = "Add", Noun = "CommonScript")]
        [DefaultParamSet(ParamSet = "none")]
        public static ApiReturn<Api.Configuration.CommonScript> Add([SessionInject] ApiParameter<ICluster> cluster,
            ApiParameter<Guid?> id,
            [Required] ApiParameter<string> scriptBlock,
            [Required]
            [ParamSet("ByObject")]
            ApiParameter<Api.Configuration.Worker> worker,
            [Required]
            [ParamSet("ById")]
            ApiParameter<int?> workerId,
            ApiParameter<bool?> active,
            [Required] ApiParameter<string> name)
        {
            // Errors are collected on this object, so callers check HasErrors on the result
            // instead of catching exceptions.
            var apiReturn = new ApiReturn<Api.Configuration.CommonScript>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var idPtr = GenerateApiHelper.GetApiParameterValue(id);
                // scriptBlock and name are read with an empty-string fallback, while the nullable
                // arguments stay null when not supplied.
                var scriptBlockPtr = GenerateApiHelper.GetApiParameterValue(scriptBlock, "");
                var workerPtr = GenerateApiHelper.GetApiParameterValue(worker);
                var workerIdPtr = GenerateApiHelper.GetApiParameterValue(workerId);
                var activePtr = GenerateApiHelper.GetApiParameterValue(active);
                var namePtr = GenerateApiHelper.GetApiParameterValue(name, "");
                if (clusterPtr == null)
                    apiReturn.AddError(new ArgumentNullException("cluster"));
                // Returning here keeps the code below from dereferencing a null cluster.
                if (apiReturn.HasErrors()) return apiReturn;

                // In Add an explicit workerId takes precedence, and the worker object's Id is used
                // only when no workerId was given.
                if (workerIdPtr == null && workerPtr != null) workerIdPtr = workerPtr.Id;

                var coreDBPtr = clusterPtr.CoreDB;
                // The id is passed through even when null. When no worker was identified,
                // GetValueOrDefault gives worker id 0, and active defaults to true when not given.
                var commonScript = new CommonScript(coreDBPtr,
                    idPtr,
                    null,
                    namePtr,
                    scriptBlockPtr,
                    workerIdPtr.GetValueOrDefault(),
                    activePtr.GetValueOrDefault(true));
                // The database insert comes before the collection add, so if AddToDB throws, the
                // collection is left unchanged and the exception is returned as an error.
                commonScript.AddToDB();
                clusterPtr.CommonScripts.Add(commonScript);
                apiReturn.Payload = (Api.Configuration.CommonScript) commonScript;
            }
            catch (Exception ex)
            {
                apiReturn.AddError(ex);
            }

            return apiReturn;
        }
        /// <summary>
        /// Gets a CommonScript
        /// </summary>
        /// <param name="cluster">Obtain cluster object via Get-Cluster</param>
        /// <param name="id">The Unique Id</param>
        /// <param name="worker">worker object</param>
        /// <param name="workerId">Optional Id of worker</param>
        /// <param name="active">active flag; not applied as a filter</param>
        /// <param name="name">Friendly name of the script</param>
        /// <returns></returns>
        [ApiMethod(Verb = "Get", Noun = "CommonScript")]
        [DefaultParamSet(ParamSet = "none")]
        public static ApiReturn<Api.Configuration.CommonScript[]> Get([SessionInject] ApiParameter<ICluster> cluster,
            ApiParameter<Guid?> id,
            [ParamSet("ByObject")]
            ApiParameter<Api.Configuration.Worker> worker,
            [ParamSet("ById")]
            ApiParameter<int?> workerId,
            ApiParameter<bool?> active,
            ApiParameter<string> name)
        {
            var apiReturn = new ApiReturn<Api.Configuration.CommonScript[]>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var idPtr = GenerateApiHelper.GetApiParameterValue(id);
                var workerPtr = GenerateApiHelper.GetApiParameterValue(worker);
                var workerIdPtr = GenerateApiHelper.GetApiParameterValue(workerId);
                var activePtr = GenerateApiHelper.GetApiParameterValue(active);
                var namePtr = GenerateApiHelper.GetApiParameterValue(name, "");
                if (clusterPtr == null)
                    apiReturn.AddError(new ArgumentNullException("cluster"));
                if (apiReturn.HasErrors()) return apiReturn;
                
                var commonScriptsPtr = new List<Api.Configuration.CommonScript>();
                // Each filter is skipped when its argument is absent. id must match exactly, and
                // name is a case-insensitive substring test, so "back" matches "Nightly Backup".
                // If both a worker object and a workerId are given, both must match, so a worker
                // with Id 3 together with workerId 5 returns nothing.
                foreach (var value in clusterPtr.CommonScripts.Where(cs => (idPtr == null || cs.ID == idPtr) && (string.IsNullOrEmpty(namePtr) || cs.Name.ToLower().Contains(namePtr.ToLower())) 
                                                                     && (workerPtr == null || cs.WorkerId == workerPtr.Id) && (workerIdPtr == null || cs.WorkerId == workerIdPtr)).Cast<CommonScript>())
                {
                    commonScriptsPtr.Add((Api.Configuration.CommonScript) value);
                }
                // With no filters every script in the cluster is returned, and when nothing
                // matches the payload is an empty array.
                apiReturn.Payload = commonScriptsPtr.ToArray();
            }
            catch (Exception ex)
            {
                apiReturn.AddError(ex);
            }

            return apiReturn;
        }
        
        /// <summary>
        /// Sets a CommonScript
        /// </summary>
        /// <param name="cluster">Obtain cluster object via Get-Cluster</param>
        /// <param name="commonScript">The CommonScript Object to set</param>
        /// <param name="commonScriptId">The CommonScript Object Id to set</param>
        /// <param name="scriptBlock">The Powershell script block as a string</param>
        /// <param name="worker">worker object</param>
        /// <param name="workerId">Optional Id of worker</param>
        /// <param name="active">Optional active flag</param>
        /// <returns></returns>
        [ApiMethod(Verb = "Set", Noun = "CommonScript")]
        public static ApiReturn<Api.Configuration.CommonScript> Set([SessionInject] ApiParameter<ICluster> cluster,
            [ParamSet("ByObject")]
            ApiParameter<Api.Configuration.CommonScript> commonScript,
            [ParamSet("ById")]
            ApiParameter<Guid?> commonScriptId,
            ApiParameter<string> scriptBlock,
            [ParamSet("ByObject")]
            ApiParameter<Api.Configuration.Worker> worker,
            [ParamSet("ById")]
            ApiParameter<int?> workerId,
            ApiParameter<bool?> active)
        {
            var apiReturn = new ApiReturn<Api.Configuration.CommonScript>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var commonScriptPtr = GenerateApiHelper.GetApiParameterValue(commonScript);
                var commonScriptIdPtr = GenerateApiHelper.GetApiParameterValue(commonScriptId);
                var scriptBlockPtr = GenerateApiHelper.GetApiParameterValue(scriptBlock);
                var workerPtr = GenerateApiHelper.GetApiParameterValue(worker);
                var workerIdPtr = GenerateApiHelper.GetApiParameterValue(workerId);
                var activePtr = GenerateApiHelper.GetApiParameterValue(active);
                if (clusterPtr == null)
                    apiReturn.AddError(new ArgumentNullException("cluster"));
                // At least one of commonScript or commonScriptId is required, and if both are
                // missing an error is recorded for each.
                if (commonScriptPtr == null && commonScriptIdPtr == null)
                {
                    apiReturn.AddError(new ArgumentNullException("commonScript"));
                    apiReturn.AddError(new ArgumentNullException("commonScriptId"));
                }
                if (apiReturn.HasErrors()) return apiReturn;
                //------------end validation--------------------
                if (workerPtr != null)
                    workerIdPtr = workerPtr.Id;
                // Likewise the object's Id overrides commonScriptId when both are supplied.
                if (commonScriptPtr != null)
                    commonScriptIdPtr = commonScriptPtr.Id;

                // commonScripPtr is the stored data-layer script found by id in the cluster's
                // collection, while commonScriptPtr is the caller's API object. SingleOrDefault
                // throws if two scripts share the id, and that exception is returned as an error.
                var commonScripPtr = clusterPtr.CommonScripts.SingleOrDefault(cs => (cs.ID == commonScriptIdPtr)) as CommonScript;
                // When only an id was given, the stored script is converted to the API type so the
                // SetHelper calls below have current values to pass.
                if (commonScriptPtr == null)
                    commonScriptPtr = (Api.Configuration.CommonScript) commonScripPtr;

                // Each property goes through Logic.SetHelper with the API object's value and the
                // new argument, and the result is written onto the stored script rather than the
                // caller's object. Name is not among the properties Set changes.
                commonScripPtr.SetProperty("ScriptBlock",
                    Logic.SetHelper(commonScriptPtr.ScriptBlock, scriptBlockPtr));
                commonScripPtr.SetProperty("WorkerId",
                    Logic.SetHelper(commonScriptPtr.WorkerId, workerIdPtr));
                commonScripPtr.SetProperty("Active",
                    Logic.SetHelper(commonScriptPtr.Active, activePtr));

                // The database is updated once, after all three properties have been set.
                commonScripPtr.UpdateInDB();
                if (commonScriptPtr != null)
                {
                    // Replace is given both the stored script and the API object after the update.
                    Api.Configuration.CommonScript.Replace(commonScripPtr, commonScriptPtr);
                }
                apiReturn.Payload = (Api.Configuration.CommonScript) commonScripPtr;
            }
            catch (Exception ex)
            {
                apiReturn.AddError(ex);
            }

            return apiReturn;
        }

        /// <summary>
        /// Removes a CommonScript
        /// </summary>
        /// <param name="cluster">Obtain cluster object via Get-Cluster</param>
        /// <param name="commonScript">The CommonScript Object to remove</param>
        /// <param name="commonScriptId">The CommonScript Object Id to remove</param>
        /// <returns></returns>
        [ApiMethod(Verb = "Remove", Noun = "CommonScript")]
        public static ApiReturn<Api.Configuration.CommonScript> Remove([SessionInject] ApiParameter<ICluster> cluster,
            [ParamSet("ByObject")]
            ApiParameter<Api.Configuration.CommonScript> commonScript,
            [ParamSet("ById")]
            ApiParameter<Guid?> commonScriptId)
        {
            var apiReturn = new ApiReturn<Api.Configuration.CommonScript>();
            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var commonScriptPtr = GenerateApiHelper.GetApiParameterValue(commonScript);
                var commonScriptIdPtr = GenerateApiHelper.GetApiParameterValue(commonScriptId);
                if (clusterPtr == null)
                    apiReturn.AddError(new ArgumentNullException("cluster"));
                if (commonScriptPtr == null && commonScriptIdPtr == null)
                {
                    apiReturn.AddError(new ArgumentNullException("commonScript"));
                    apiReturn.AddError(new ArgumentNullException("commonScriptId"));
                }
                if (apiReturn.HasErrors()) return apiReturn;

                // An object argument overrides any id argument, as in Set.
                if (commonScriptPtr != null)
                    commonScriptIdPtr = commonScriptPtr.Id;

                // Single throws when no script, or more than one, has the id. The exception
                // becomes an error and nothing is removed.
                var commonScriptPtr_ = (CommonScript) clusterPtr.CommonScripts.Single(cs => cs.ID == commonScriptIdPtr);

                // Deleting from the database before removing from the collection means a failed
                // delete leaves the cluster's collection untouched.
                commonScriptPtr_.RemoveFromDB();
                clusterPtr.CommonScripts.Remove(commonScriptPtr_);
                // The removed script is still returned as the payload, cast to the API type.
                apiReturn.Payload = (Api.Configuration.CommonScript) commonScriptPtr_;
            }
            catch (Exception ex)
            {
                apiReturn.AddError(ex);
            }

            return apiReturn;
        }
    }
}
