/*
 * Exposes the Core Service's WCF operations for creating work items and for managing roles,
 * service endpoints, activity ("step") definitions, workers and database information. Most
 * operations pass the shared Cluster to a static Logic class (RoleLogic, WorkerLogic and so on)
 * and wrap the returned Payload in a DataOperationResult, adding no logic of their own.
 * CreateWorkItem is the exception: it resolves the "Entry Process" activity process and the
 * "Activity Processing" role by name, then asks Cluster.CoreDB to create the item. The logging
 * helpers turn their arguments into string dictionaries and write them through the shared _logger,
 * tagged with _coreServiceName and _cluster.CoreDB.Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Capture.Core.Data.WorkItems;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;
using CoreServiceTypes.Common;
using System.Configuration;
using CoreService.Extensions;

namespace CoreService
{
    /// <summary>
    /// Service for retrieving and maintaining Core database configuration.
    /// </summary>
    /// <remarks>
    /// The methods exposed here represent the WCF Surface Area for the Core Service.
    /// </remarks>
    public partial class CoreService : ICoreService
    {

        #region activities

        /// <summary>
        /// Creates a work item for a batch, placing it on the first activity of the "Entry Process"
        /// process under the "Activity Processing" role. Every exception inside the try becomes an
        /// Error result with a logged message, so callers never see a thrown fault from this
        /// method.
        /// </summary>
        public OperationResult CreateWorkItem(Guid batchId, string batchName)
        {
            // A fresh id per call ties the logged exception to this one request. It is only used
            // if the catch block runs.
            var correlationId = System.Guid.NewGuid();

            var oResult = new OperationResult();

            try
            {
                Capture.Core.Data.Configuration.ActivityProcess activityProcess = null;
                // Looks the process up by name only (null id). The Payload may hold several
                // matches, which is why the count is checked before SingleOrDefault is called.
                var activityProcessResult =
                    Capture.Core.Data.Configuration.ActivityProcessLogic.Get(Cluster, null, "Entry Process");
                
                if (activityProcessResult != null 
                    && activityProcessResult.Payload.Count() > 0)
                {
                    // SingleOrDefault throws if more than one process has this name; that
                    // exception lands in the catch and yields an Error result.
                    activityProcess = new Capture.Core.Data.Configuration.ActivityProcess(Cluster, activityProcessResult.Payload.SingleOrDefault());
                }

                Capture.Core.Data.Api.Configuration.Role entryRole = null;
                // Same by-name lookup pattern for the role. More than one role named "Activity
                // Processing" also ends in the catch.
                var roleResult = Capture.Core.Data.Configuration.RoleLogic.Get(Cluster, null, "Activity Processing");
                if (roleResult != null
                    && roleResult.Payload.Count() > 0)
                {
                    entryRole = roleResult.Payload.SingleOrDefault();
                }

                // Needs both lookups to have produced values, because it reads entryRole.Id and
                // activityProcess.FirstActivityID.Value. The state is set to Success only after
                // this call returns without throwing.
                Cluster.CoreDB.CreateWorkItem(batchId, entryRole.Id, activityProcess.FirstActivityID.Value, batchName);
                oResult.State = OperationResultState.Success;
            }
            catch (Exception ex)
            {
                // LogException returns the message it was given, so logging and adding to
                // ResultMessages happen in one expression. The exception details themselves are
                // not included in the message.
                oResult.ResultMessages.Add(
                    LogException(correlationId,
                    new OperationResultMessage()
                    {
                        MessageRaw = "Failed to Create Work Item",
                        State = OperationResultState.Error
                    })
                );

                oResult.State = OperationResultState.Error;
            }
            
            return oResult;
        }

        /// <summary>
        /// Writes a Debug entry that records a call and its arguments, keyed by the caller's
        /// correlation id and item id.
        /// </summary>
        public void LogWebServiceCall(System.Guid callGuid, System.Guid itemId, string methodName, params object[] arguments)
        {
            var args = "";

            // Builds the argument text by concatenation. Non-null values get a "| " prefix and
            // their ToString text, while nulls become " NULL". For example, arguments (5, null,
            // "x") give "| 5 NULL| x". With no arguments the text stays empty.
            foreach (var arg in arguments)
            {
                if (arg == null)
                {
                    args = args + " NULL";
                }
                else
                {
                    args = args + "| " + arg;
                }
            }

            // The message is the method name, the fixed phrase and the argument text joined with
            // no separator. For "Foo" with the example above this gives "Foo called with these
            // arguments| 5 NULL| x".
            var logMessage = new Dictionary<string, string>
            {
                {"message", methodName + " called with these arguments" + args},
                {"serviceType", "CoreWebService"},
                {"serviceName", _coreServiceName},
                {"cluster", _cluster.CoreDB.Id},
                {"correlationId", callGuid.ToString()},
                {"itemId", itemId.ToString()}
            };

            _logger.WriteLog(EVVIVO.Logging.Contracts.LoggingLevel.Debug, logMessage, "LogWebServiceCall");
        }

        /// <summary>
        /// Writes a Debug entry describing a work item's position in a workflow. Every value is
        /// passed through as given, with the Guids converted to strings.
        /// </summary>
        private void LogWorkerStepAdvanced(string message,
            System.Guid workItemId, string workItemName, System.Guid workflowId, string workflowName,
            System.Guid activityId, string activityDefName, string activityType, string workItemStatus)
        {
            var logMessage = new Dictionary<string, string>
            {
                {"message", message},
                { "workItemId", workItemId.ToString() },
                { "workItemName", workItemName },
                { "workflowId", workflowId.ToString() },
                { "workflowName", workflowName },
                { "activityId", activityId.ToString() },
                { "activityDefName", activityDefName },
                { "activityType", activityType },
                { "workItemStatus", workItemStatus }
            };
            _logger.WriteLog(EVVIVO.Logging.Contracts.LoggingLevel.Debug, logMessage, "LogWorkerStepAdvanced");
        }

        /// <summary>
        /// Writes a Debug entry for a batch or document status change. Each nullable Guid or status
        /// is written as an empty string when it has no value, so every key is always present in
        /// the dictionary.
        /// </summary>
        private void LogWorkItemStatusChange(Guid batchID, ItemStatus? batchStatus, string clusterID, Guid? documentID, int documentCount, ItemStatus? documentStatus, string indexUserID, int pageCount, Guid? activityId, string activityDefName, Guid? activityProcessId, string activityProcessName)
        {
            var logMessage = new Dictionary<string, string>
            {
                {"batchID", batchID.ToString()},
                {"batchStatus", batchStatus == null ? string.Empty : batchStatus.ToString()},
                {"clusterID", clusterID},
                {"documentID", documentID == null ? string.Empty : documentID.ToString()},
                {"documentStatus", documentStatus == null ? string.Empty : documentStatus.ToString()},
                {"documentCount", documentCount.ToString()},
                { "pageCount", pageCount.ToString()},
                {"indexUserID", indexUserID},
                {"activityId", activityId == null ? string.Empty : activityId.ToString()},
                {"activityProcessId", activityProcessId == null ? string.Empty : activityProcessId.ToString()},
                { "activityDefName", activityDefName},
                {"activityProcessName", activityProcessName }
            };
            _logger.WriteLog(EVVIVO.Logging.Contracts.LoggingLevel.Debug, logMessage, "LogWorkItemStatusChange");
        }

        /// <summary>
        /// Logs the message text at Error level with the service identity and correlation id, then
        /// returns the same message object. This lets callers pass the result straight into a
        /// ResultMessages collection.
        /// </summary>
        public OperationResultMessage LogError(System.Guid correlationId, OperationResultMessage message)
        {
            var logMessage = new Dictionary<string, string>
            {
                {"message", message.MessageRaw},
                {"serviceType", "CoreWebService"},
                {"serviceName", _coreServiceName},
                {"cluster", _cluster.CoreDB.Id},
                {"correlationId", correlationId.ToString()}
            };

            _logger.WriteLog(EVVIVO.Logging.Contracts.LoggingLevel.Error, logMessage, "Error", "LogError");

            return message;
        }
        #endregion

        #region logging

        /// <summary>
        /// Same shape as LogError, but written at Fatal level under the "LogException" name.
        /// CreateWorkItem uses this from its catch block.
        /// </summary>
        public OperationResultMessage LogException(System.Guid correlationId, OperationResultMessage message)
        {
            var logMessage = new Dictionary<string, string>
            {
                {"message", message.MessageRaw},
                {"serviceType", "CoreWebService"},
                {"serviceName", _coreServiceName},
                {"cluster", _cluster.CoreDB.Id},
                {"correlationId", correlationId.ToString()}
            };

            _logger.WriteLog(EVVIVO.Logging.Contracts.LoggingLevel.Fatal, logMessage, "Error", "LogException");

            return message;
        }
        #endregion

        #region system

        /// <summary>
        /// Returns the database information payload for the current cluster, wrapped for the
        /// service contract.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Configuration.Databases.DatabaseInformation[]> GetDatabaseInformation()
        {
            return new DataOperationResult<Capture.Core.Data.Configuration.Databases.DatabaseInformation[]>(
                 Capture.Core.Data.Configuration.Databases.DatabaseInformationLogic.Get(this.Cluster)
                    .Payload);
        }
        #endregion

        #region Role
        /// <summary>
        /// Adds a role through RoleLogic, passing the optional defaults through unchanged. Only the
        /// Payload is returned, so any messages carried by the logic result are not passed on to
        /// the caller.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.Role> AddRole(int? defaultWorkflowThreads, int? defaultPollingInterval, string name, int? defaultJobThreads)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.Role>(
                Capture.Core.Data.Configuration.RoleLogic.Add(this.Cluster, defaultWorkflowThreads, defaultPollingInterval, name, defaultJobThreads)
                    .Payload);
        }

        /// <summary>
        /// Both filters are optional. CreateWorkItem calls RoleLogic.Get the same way, with a null
        /// id and a name only.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.Role[]> GetRole(Guid? id, string name)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.Role[]>(
                Capture.Core.Data.Configuration.RoleLogic.Get(this.Cluster, id, name)
                    .Payload);
        }

        public DataOperationResult<Capture.Core.Data.Api.Configuration.Role> SetRole(Capture.Core.Data.Api.Configuration.Role role)
        {
            // UserName cannot be passed to this method.  No UserName expected.
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.Role>(
                Capture.Core.Data.Configuration.RoleLogic.Set(this.Cluster, role)
                    .Payload);
        }

        /// <summary>
        /// The returned flag is true when RoleLogic.Remove's result reports no error, and false
        /// when it does.
        /// </summary>
        public DataOperationResult<bool> RemoveRole(Capture.Core.Data.Api.Configuration.Role role)
        {
            return new DataOperationResult<bool>(
                !Capture.Core.Data.Configuration.RoleLogic.Remove(this.Cluster, role)
                    .HasError());
        }
        #endregion

        #region ServiceEndpoint
        /// <summary>
        /// Registers a service endpoint for a machine and service name pair, together with its temp
        /// directory.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ServiceEndpoint> AddServiceEndpointExplicit(
            string machineName,
            string serviceName,
            string tempDirectory)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ServiceEndpoint>(
                Capture.Core.Data.Configuration.ServiceEndpointLogic.Add(
                    this.Cluster,
                    machineName,
                    serviceName,
                    tempDirectory)
                .Payload);
        }

        /// <summary>
        /// All three filters are optional. Null values are passed through to
        /// ServiceEndpointLogic.Get unchanged.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ServiceEndpoint[]> GetServiceEndpoint(int? id, string machineName, string serviceName)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ServiceEndpoint[]>(
                Capture.Core.Data.Configuration.ServiceEndpointLogic.Get(this.Cluster, id, machineName, serviceName).Payload);
        }

        public DataOperationResult<Capture.Core.Data.Api.Configuration.ServiceEndpoint> SetServiceEndpoint(Capture.Core.Data.Api.Configuration.ServiceEndpoint endpoint)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ServiceEndpoint>(
                Capture.Core.Data.Configuration.ServiceEndpointLogic.Set(
                    this.Cluster,
                    endpoint)
                .Payload);
        }

        /// <summary>
        /// Ignores the result of the removal and returns a newly constructed OperationResult,
        /// whatever happened in ServiceEndpointLogic.Remove.
        /// </summary>
        public OperationResult RemoveServiceEndpointServiceEndpoint(Capture.Core.Data.Api.Configuration.ServiceEndpoint endpoint)
        {
            Capture.Core.Data.Configuration.ServiceEndpointLogic.Remove(this.Cluster, endpoint);
            return new OperationResult();
        }

        public OperationResult RemoveServiceEndpointServiceName(string serviceName, string machineName)
        {
            // Removes by service name and machine name, with no endpoint object. Note that the
            // argument order here is serviceName, then machineName.
            Capture.Core.Data.Configuration.ServiceEndpointLogic.Remove(this.Cluster, null, serviceName, machineName);
            return new OperationResult();
        }
        #endregion

        #region StepDefinition
        
        /// <summary>
        /// Adds an activity definition whose parameters arrive as one serialized string, passed to
        /// ActivityDefinitionLogic.Add as its final argument.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityDefinition> AddStepDefinitionSerializedParameter(
            Guid? definitionBaseId,
            int version,
            string name,
            ActivityScope stepScope,
            ActivityType stepType,
            Guid? specifiedId,
            bool active,
            Guid roleId,
            string scriptBlock,
            string category,
            string initScript,
            bool useLegacy,
            string parameterDefinition)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityDefinition>(
                Capture.Core.Data.Configuration.ActivityDefinitionLogic.Add(
                    this.Cluster,
                    definitionBaseId,
                    version,
                    name,
                    stepScope,
                    stepType,
                    specifiedId,
                    active,
                    roleId,
                    scriptBlock,
                    category,
                    initScript,
                    useLegacy,
                    parameterDefinition)
                .Payload);
        }

        /// <summary>
        /// Same as the serialized overload, but the parameters arrive as a list. The
        /// serialized-definition slot is passed as null and the list follows it.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityDefinition> AddStepDefinitionParameter(
            Guid? definitionBaseId,
            int version,
            string name,
            ActivityScope stepScope,
            ActivityType stepType,
            Guid? specifiedId,
            bool active,
            Guid roleId,
            string scriptBlock,
            string category,
            string initScript,
            bool useLegacy,
            List<Capture.Core.Data.Contracts.Configuration.ParameterBase> parametersList)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityDefinition>(
                Capture.Core.Data.Configuration.ActivityDefinitionLogic.Add(
                    this.Cluster,
                    definitionBaseId,
                    version,
                    name,
                    stepScope,
                    stepType,
                    specifiedId,
                    active,
                    roleId,
                    scriptBlock,
                    category,
                    initScript,
                    useLegacy,
                    null,
                    parametersList)
                .Payload);
        }

        /// <summary>
        /// Optional id and name filters, plus an Activity object, are forwarded unchanged to
        /// ActivityDefinitionLogic.Get.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityDefinition[]> GetStepDefinition(
            Guid? id, string name, Capture.Core.Data.Api.Configuration.Activity Activity)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityDefinition[]>(
                Capture.Core.Data.Configuration.ActivityDefinitionLogic.Get(this.Cluster, id, name, Activity)
                    .Payload);
        }

        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityDefinition> SetStepDefinition(Capture.Core.Data.Api.Configuration.ActivityDefinition stepDefinition)
        {
            // UserName cannot be passed to this method.  No UserName expected.
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityDefinition>(
                Capture.Core.Data.Configuration.ActivityDefinitionLogic.Set(this.Cluster, stepDefinition)
                    .Payload);
        }

        /// <summary>
        /// Like the other Remove operations, returns a new OperationResult without inspecting what
        /// ActivityDefinitionLogic.Remove returned.
        /// </summary>
        public OperationResult RemoveStepDefinition(Capture.Core.Data.Api.Configuration.ActivityDefinition stepDefinition)
        {
            Capture.Core.Data.Configuration.ActivityDefinitionLogic.Remove(this.Cluster, stepDefinition);
            return new OperationResult();
        }
        #endregion

        #region Worker
        /// <summary>
        /// Adds a worker for a role on a given machine and service, with the given thread counts
        /// and polling interval passed through to WorkerLogic.Add.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.Worker> AddWorkerById(
            Capture.Core.Data.Api.Configuration.Role role,
            short workflowThreads,
            int pollingInterval,
            short jobThreads,
            string hoursToRun,
            string machineName,
            string serviceName)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.Worker>(
                Capture.Core.Data.Configuration.WorkerLogic.Add(
                    this.Cluster,
                    role,
                    workflowThreads,
                    pollingInterval,
                    jobThreads,
                    machineName,
                    serviceName)
                .Payload);
        }

        /// <summary>
        /// Optional id, machine and service filters are forwarded unchanged to WorkerLogic.Get.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.Worker[]> GetWorker(int? id, string machineName, string serviceName)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.Worker[]>(
                Capture.Core.Data.Configuration.WorkerLogic.Get(this.Cluster, id, machineName, serviceName)
                    .Payload);
        }

        public DataOperationResult<Capture.Core.Data.Api.Configuration.Worker> SetWorker(Capture.Core.Data.Api.Configuration.Worker worker)
        {
            // UserName cannot be passed to this method.  No UserName expected.
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.Worker>(
                Capture.Core.Data.Configuration.WorkerLogic.Set(
                    this.Cluster,
                    worker)
                .Payload);
        }

        public OperationResult RemoveWorker(Capture.Core.Data.Api.Configuration.Worker worker)
        {
            Capture.Core.Data.Configuration.WorkerLogic.Remove(this.Cluster, worker);
            return new OperationResult();
        }

        /// <summary>
        /// Syncs the given worker through WorkerLogic.Sync and returns its boolean payload.
        /// </summary>
        public DataOperationResult<bool> SyncWorkerByObject(Capture.Core.Data.Api.Configuration.Worker worker, bool? waitForConfirmation)
        {
            return new DataOperationResult<bool>(
                Capture.Core.Data.Configuration.WorkerLogic.Sync(
                    this.Cluster,
                    worker)
                .Payload);
        }

        /// <summary>
        /// Syncs by id only, with a null worker object. A present id is converted to an
        /// ApiParameter&lt;int&gt;, and an absent id is sent as null.
        /// </summary>
        public DataOperationResult<bool> SyncWorkerById(int? workerId, bool? waitForConfirmation)
        {
            return new DataOperationResult<bool>(
                Capture.Core.Data.Configuration.WorkerLogic.Sync(
                    this.Cluster,
                    null,
                    workerId.HasValue ? (ApiParameter<int>)workerId.Value : null)
                .Payload);
        }
        #endregion
    }
}
