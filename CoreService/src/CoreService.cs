/*
 * Exposes log, activity and batch-commit operations over a cached Cluster object that is shared by
 * every instance and rebuilt when it is null or expired. A 5-second timer reloads appSettings and
 * checks for a system directive addressed to this machine and service; a
 * "refreshserviceendpointconfig" directive triggers SyncConfig and is then marked received. Each
 * public operation creates an operation id, logs the call, and turns caught exceptions into
 * messages on the returned result rather than throwing. Both CommitBatch overloads save a batch
 * only when the caller's user token matches the batch lock.
 */
using Batch.CYRIRIO;
using Capture.Core.Data;
using Capture.Core.Data.Access;
using Capture.Core.Data.Api;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Api.WorkItems;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.WorkItems;
using Capture.Core.Utility;
using CoreService.Extensions;
using CoreServiceTypes.Common;
using EVVIVO.Events.Contracts;
using EVVIVO.Events.Contracts.Standard;
using EVVIVO.Logging.Contracts;
using KL.PubSub.Contracts;
using DRAROLIO.Communication;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Management.Automation;
using System.Security.Principal;
using System.ServiceModel;
using System.Timers;

namespace CoreService
{
    public partial class CoreService : ICoreService
    {
        #region Private Members
        /// <summary>
        /// Static, so every CoreService instance in the process shares one cached Cluster, and each
        /// constructor call replaces it.
        /// </summary>
        private static Cluster _cluster;
        private Cluster Cluster
        {
            // A rebuild happens on first use or once the cached Cluster reports IsExpired; the
            // rebuild itself runs under _clusterLock.
            get
            {
                if (_cluster == null || _cluster.IsExpired)
                {
                    lock (_clusterLock)
                    {
                        _logger.WriteClusterCacheRefreshLog("Core Service Cluster Refreshed");
                        // Builds a fresh Cluster from the core connection string, reusing this
                        // instance's event router and logger.
                        _cluster = new Cluster(new CoreDB(Sql.GetCoreConnectionString()), _eventRouter, _logger, false);
                    }
                }

                return _cluster;
            }
            set
            {
                // Takes the same lock as the getter's rebuild, so a replacement and a rebuild
                // never run at the same time.
                lock (_clusterLock)
                {
                    _logger.WriteClusterCacheRefreshLog("Core Service Cluster Set");
                    _cluster = value;
                }
            }
        }

        #region Configuration Update

        /// <summary>
        /// Runs on a thread-pool thread each time the 5000 ms timer elapses. RefreshSection makes
        /// later AppSettings reads pick up edits to the config file.
        /// </summary>
        private void RefreshLogConfigOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            ConfigurationManager.RefreshSection("appSettings");
            BabysitCluster();
        }

        /// <summary>
        /// The directive key is the fully qualified machine name, a colon and the service name, for
        /// example "host.domain:CoreSvc". Only the first directive returned is checked, the action
        /// match ignores case, and any other action is left untouched.
        /// </summary>
        private void BabysitCluster()
        {
            var currentDirective = Capture.Core.Data.SystemDirectiveLogic.Get(Cluster, Machine.GetFQMachine() + ":" + _coreServiceName, false).FirstOrDefault();
            if (currentDirective != null && currentDirective.Action.Equals("refreshserviceendpointconfig", StringComparison.InvariantCultureIgnoreCase))
            {
                SyncConfig();
                // Marking the directive received and saving it records that SyncConfig has run for
                // it.
                currentDirective.Received = true;
                Capture.Core.Data.SystemDirectiveLogic.Set(currentDirective);
            }
        }

        #endregion

        private readonly Guid PUB_IDENTIFIER = Guid.NewGuid();
        /// <summary>
        /// Read once when the instance is created; ConfigurationManager.AppSettings yields null if
        /// the key is absent.
        /// </summary>
        private string _batchServiceLocalCache = ConfigurationManager.AppSettings["BatchServiceLocalCache"];
        /// <summary>
        /// System.Timers.Timer repeats by default, so the handler runs about every 5 seconds for
        /// the service's lifetime.
        /// </summary>
        private Timer _refreshLogConfig = new Timer(5000);
        private Timer _heartBeatTimer = new Timer(5000);
        private BatchCache _batchCache = new BatchCache(TimeSpan.FromSeconds(20));

        #endregion

        #region Private Dependencies
        private IPubSub _corePubSub = null;
        private IEventRouter _eventRouter = null;
        private ILogger _logger = null;
        #endregion


        #region Constructor and Callbacks

        /// <summary>
        /// Stores the dependencies, starts both timers, builds the Cluster eagerly, and records the
        /// service name that BabysitCluster uses in its directive key.
        /// </summary>
        public CoreService(string serviceName, IPubSub corePubSub, IEventRouter eventRouter, ILogger logger)
        {
            _corePubSub = corePubSub;
            _eventRouter = eventRouter;
            _logger = logger;

            // Configuration update
            _refreshLogConfig.Elapsed += RefreshLogConfigOnElapsed;
            // The first Elapsed event comes 5 seconds after this line, so the cluster and service
            // name assigned below are set before the handler first reads them.
            _refreshLogConfig.Enabled = true;

            _heartBeatTimer.Elapsed += _heartBeatTimer_Elapsed;
            _heartBeatTimer.Enabled = true;

            // Building the Cluster here means the first call to the Cluster property does not pay
            // for the rebuild.
            _cluster = new Cluster(new CoreDB(Sql.GetCoreConnectionString()), eventRouter, _logger, false);
            _coreServiceName = serviceName;

            _logger.WriteLog(LoggingLevel.Debug, new Dictionary<string, string>() { { "message", "Core service started" } }, Common.WritingLogTags.Start);
        }

        private void _heartBeatTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        #endregion


        /// <summary>
        /// Returns the four-part assembly version string, in the form major.minor.build.revision.
        /// </summary>
        public String GetVersion()
        {
            return typeof(CoreService).Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// Copies the parameters into a LogEntry and inserts it through the cluster's CoreDB. A
        /// result with no messages means the insert succeeded.
        /// </summary>
        public OperationResult InsertLogEntry(DateTime entryDate, String level, String message, String machineName, String serviceName, String serviceType, int code, String cluster)
        {
            Guid opId = Guid.NewGuid();

            // Guid.Empty is passed as the work-item id because no batch is involved in this call.
            LogWebServiceCall(opId, Guid.Empty ,"InsertLogEntry", entryDate, level, message, machineName, serviceName, serviceType, code, cluster);

            OperationResult result = new OperationResult();
            try
            {
                Cluster.CoreDB.InsertLog(new Capture.Core.Data.Configuration.LogEntry()
                {
                    EntryDate = entryDate,
                    Level = level,
                    Message = message,
                    MachineName = machineName,
                    ServiceName = serviceName,
                    ServiceType = serviceType,
                    Code = code,
                    Cluster = cluster
                });
            }
            catch (Exception ex)
            {
                // The full exception text is only logged; the caller sees just the generic
                // Critical message added below.
                LogException(opId, new OperationResultMessage() { MessageRaw = ex.ToString() });
                result.ResultMessages.Add(LogException(opId, new OperationResultMessage() { MessageRaw = "Failed to add log entry.", State = OperationResultState.Critical }));
            }

            return result;
        }

        /// <summary>
        /// Reads log entries for the given date range from CoreDB and copies each one into the API
        /// LogEntry type.
        /// </summary>
        public DataOperationResult<List<Capture.Core.Data.Api.Configuration.LogEntry>> GetLogs(DateTime startRange, DateTime endRange)
        {
            Guid opId = Guid.NewGuid();

            LogWebServiceCall(opId, Guid.Empty, "GetLogs", startRange, endRange);

            // Data starts as an empty list, so callers never get null Data. If reading fails
            // midway, Data keeps the entries copied before the exception, alongside a Critical
            // message.
            DataOperationResult<List<Capture.Core.Data.Api.Configuration.LogEntry>> result = new DataOperationResult<List<Capture.Core.Data.Api.Configuration.LogEntry>>() { Data = new List<Capture.Core.Data.Api.Configuration.LogEntry>() };
            try
            {
                foreach (var l in Cluster.CoreDB.GetLogEntries(startRange, endRange))
                {
                    result.Data.Add(new Capture.Core.Data.Api.Configuration.LogEntry()
                    {
                        Id = l.Id,
                        EntryDate = l.EntryDate,
                        Level = l.Level,
                        Message = l.Message,
                        MachineName = l.MachineName,
                        ServiceName = l.ServiceName,
                        Code = l.Code,
                        ServiceType = l.ServiceType,
                        Cluster = l.Cluster
                    });
                }
            }
            catch (Exception ex)
            {

                LogError(opId, new OperationResultMessage() { MessageRaw = ex.ToString() });
                result.ResultMessages.Add(LogException(opId, new OperationResultMessage() { MessageRaw = "Failed to get logs.", State = OperationResultState.Critical }));
            }

            return result;
        }

        /// <summary>
        /// Maps each activity row for the given step ids into the API Activity type, with the same
        /// partial-data-on-failure behaviour as GetLogs.
        /// </summary>
        public DataOperationResult<List<Capture.Core.Data.Api.Configuration.Activity>> GetActivities(
          Guid[] stepIds
        )
        {
            Guid opId = Guid.NewGuid();

            LogWebServiceCall(opId, Guid.Empty, "GetActivities", stepIds);

            DataOperationResult<List<Capture.Core.Data.Api.Configuration.Activity>> result = new DataOperationResult<List<Capture.Core.Data.Api.Configuration.Activity>>() { Data = new List<Capture.Core.Data.Api.Configuration.Activity>() };
            try
            {
                // Reads through the _cluster field rather than the Cluster property, so the cached
                // instance is used as is, without the expiry check or rebuild.
                foreach (var l in _cluster.CoreDB.GetActivities(stepIds))
                {
                    result.Data.Add(new Capture.Core.Data.Api.Configuration.Activity()
                    {
                        Id = l.ID,
                        ActivityProcessID = l.ActivityProcessID,
                        RetryCount = l.RetryCount,
                        RoutingExpression = l.RoutingExpression,
                        PositiveNextActivity = l.PositiveNextActivity,
                        NegativeNextActivity = l.NegativeNextActivity,
                        DefinitionID = l.DefinitionID,
                        ActivityParameters = l.ActivityParameters,
                        MetaData = l.MetaData
                    });
                }
            }
            catch (Exception ex)
            {

                LogError(opId, new OperationResultMessage() { MessageRaw = ex.ToString() });
                result.ResultMessages.Add(LogException(opId, new OperationResultMessage() { MessageRaw = "Failed to get workflow steps.", State = OperationResultState.Critical }));
            }

            return result;
        }

        /// <summary>
        /// Loads the batch by id, checks the caller's lock, logs the status change, resolves the
        /// next activity from ActivityNextStep, applies it, saves the batch, and logs the step
        /// advance.
        /// </summary>
        public OperationResult CommitBatch(Guid batchId, String userToken = null)
        {
            Guid opId = Guid.NewGuid();

            LogWebServiceCall(opId, batchId, "CommitBatch", batchId, userToken);

            OperationResult result = new OperationResult();

            // EnsureBatch runs outside the try block, so an exception it throws reaches the caller
            // instead of becoming a result message.
            var batch = Capture.Core.Data.WorkItems.WorkItemUtility.EnsureBatch(Cluster, batchId, userToken);

            if (batch != null)
            {
                try
                {
                    // A null or empty token always fails this check. The comparison ignores case,
                    // so a token "ABC" matches a lock "abc".
                    if (!string.IsNullOrEmpty(userToken) && string.Compare(batch.LockedUserToken, userToken, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        LogWorkItemStatusChange(batchId, batch.Status, Cluster.CoreDB.Id, null, 0, null, userToken, 0,
                            batch.Activity?.Id,
                            batch.Activity?.Name ?? "",
                            batch.ActivityProcess?.Id,
                            batch.ActivityProcess?.Name ?? ""
                            );

                        // SingleOrDefault gives null when no activity has that id and throws if
                        // more than one does; the latter is caught below as "Failed to save
                        // Batch."
                        var nextStep = _cluster.AllActivities
                            .SingleOrDefault(cp => cp.ID == batch.ActivityNextStep);

                        // SetBatch runs before Save, so the saved batch carries the next step.
                        Capture.Core.Data.WorkItems.WorkItemsWrapper.SetBatch(Cluster, batch, null, nextStep);
                        Capture.Core.Data.WorkItems.BatchLogic.Save(Cluster, batch, null);

                        // With no next step, the process and definition stay null, and the advance
                        // log falls back to Guid.Empty and empty strings.
                        var nextActivityProcess = nextStep == null ? null : _cluster.ActivityProcesses
                          .SingleOrDefault(cp => cp.ID == nextStep.ActivityProcessID);

                        var nextActivityDefinition = nextStep == null ? null : _cluster.ActivityDefinitions
                          .SingleOrDefault(cp => cp.ID == nextStep.DefinitionID);

                        LogWorkerStepAdvanced($"Updating Advance Step after Manual Step: {batch.Id}", batch.Id, batch.Name,
                          nextActivityProcess?.ID ?? Guid.Empty, nextActivityProcess?.Name ?? "",
                          nextStep?.ID ?? Guid.Empty, nextActivityDefinition?.Name ?? "", nextActivityDefinition?.ActivityType.ToString() ?? "", batch.Status.ToString());
                    }
                    else
                    {
                        result.ResultMessages.Add(LogError(opId, new OperationResultMessage() { MessageRaw = "User does not have lock.", State = OperationResultState.Failure }));
                    }
                }
                catch (Exception ex)
                {
                    result.ResultMessages.Add(LogException(opId, new OperationResultMessage()
                    {
                        MessageRaw = "Failed to save Batch.",
                        State = OperationResultState.Critical
                    }));

                    result.ResultMessages.Add(LogException(opId, new OperationResultMessage()
                    {
                        MessageRaw = ex.ToString(),
                        State = OperationResultState.Critical
                    }));
                }
            }
            else
            {
                // This message goes into the result without being passed through LogError, so it
                // is returned but not logged.
                result.ResultMessages.Add(new OperationResultMessage()
                {
                    MessageRaw = "Failed to save Batch. Batch does not exist in memory.",
                    State = OperationResultState.Failure
                });
            }

            return result;
        }

        /// <summary>
        /// Works on a batch object supplied by the caller. The stored copy and the supplied copy
        /// must both carry the caller's token before anything is saved.
        /// </summary>
        public OperationResult CommitBatch(Capture.Core.Data.Api.WorkItems.Batch batch, String userToken = null)
        {
            Guid opId = Guid.NewGuid();

            // batch?.Id lets a null batch be logged as Guid.Empty, so the null check below can
            // report it instead of throwing.
            LogWebServiceCall(opId, batch?.Id ?? Guid.Empty, "CommitBatch", batch?.Id, userToken);

            OperationResult result = new OperationResult();

            if (batch != null)
            {
                try
                {
                    // Unlike the id-based overload, EnsureBatch runs inside the try here, so its
                    // exceptions become Critical result messages.
                    var storedBatch = Capture.Core.Data.WorkItems.WorkItemUtility.EnsureBatch(Cluster, batch.Id, userToken);

                    if (storedBatch != null && !string.IsNullOrEmpty(userToken)
                        && string.Compare(storedBatch.LockedUserToken, userToken, StringComparison.InvariantCultureIgnoreCase) == 0
                        && string.Compare(batch.LockedUserToken, userToken, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        LogWorkItemStatusChange(batch.Id, batch.Status, Cluster.CoreDB.Id, null, 0, null, userToken, 0,
                            batch.Activity?.Id,
                            batch.Activity?.Name ?? "",
                            batch.ActivityProcess?.Id,
                            batch.ActivityProcess?.Name ?? ""
                            );

                        var nextStep = _cluster.AllActivities
                            .SingleOrDefault(cp => cp.ID == batch.ActivityNextStep);

                        // The batch is locked before SetBatch and Save, and the finally block
                        // below always unlocks it.
                        Capture.Core.Data.WorkItems.BatchLogic.Lock(Cluster, batch, true, null);
                        try
                        {

                        Capture.Core.Data.WorkItems.WorkItemsWrapper.SetBatch(Cluster, batch, null, nextStep);

                        Capture.Core.Data.WorkItems.BatchLogic.Save(Cluster, batch, null);

                        var nextActivityProcess = nextStep == null ? null : _cluster.ActivityProcesses
                          .SingleOrDefault(cp => cp.ID == nextStep.ActivityProcessID);

                        var nextActivityDefinition = nextStep == null ? null : _cluster.ActivityDefinitions
                          .SingleOrDefault(cp => cp.ID == nextStep.DefinitionID);

                        LogWorkerStepAdvanced($"Updating Advance Step after Manual Step: {batch.Id}", batch.Id, batch.Name,
                          nextActivityProcess?.ID ?? Guid.Empty, nextActivityProcess?.Name ?? "",
                          nextStep?.ID ?? Guid.Empty, nextActivityDefinition?.Name ?? "", nextActivityDefinition?.ActivityType.ToString() ?? "", batch.Status.ToString());

                        }
                        finally
                        {
                            // Runs even when SetBatch, Save or the logging throws, so the lock is
                            // released before the outer catch records the failure.
                            Capture.Core.Data.WorkItems.BatchLogic.Unlock(Cluster, batch, true, true);
                        }
                    }
                    else
                    {
                        result.ResultMessages.Add(LogError(opId, new OperationResultMessage() { MessageRaw = "User does not have lock.", State = OperationResultState.Failure }));
                    }
                }
                catch (Exception ex)
                {
                    result.ResultMessages.Add(LogException(opId, new OperationResultMessage()
                    {
                        MessageRaw = "Failed to save Batch.",
                        State = OperationResultState.Critical
                    }));

                    result.ResultMessages.Add(LogException(opId, new OperationResultMessage()
                    {
                        MessageRaw = ex.ToString(),
                        State = OperationResultState.Critical
                    }));
                }
            }
            else
            {
                result.ResultMessages.Add(new OperationResultMessage()
                {
                    MessageRaw = "Failed to save Batch. Batch does not exist in memory.",
                    State = OperationResultState.Failure
                });
            }

            return result;
        }

        /// <summary>
        /// Looks up the work item by id with type None and delegates to the IWorkItem overload.
        /// Failures from the lookup and from the update are reported with different message texts.
        /// </summary>
        public OperationResult UpdateManualQueueItem(Guid workItemId)
        {
            OperationResult result = new OperationResult();

            try
            {
                // First() throws when no work item matches the id, and that lands in the outer
                // catch as "Failed to get work item from ID."
                var workItem = GetWorkItems(Capture.Core.Data.Contracts.Configuration.WorkItemType.None, workItemId, null, null, null, "", false, null).Data.First();

                try
                {
                    // The overload catches exceptions from the update itself, so this inner catch
                    // only sees what escapes it, such as a null workItem failing at workItem.GUID.
                    return UpdateManualQueueItem(workItem);
                }
                catch (Exception ex)
                {
                    result.ResultMessages.Add(new OperationResultMessage
                    {
                        MessageRaw = "Failed to update manual queue Item. " + ex.ToString(),
                        State = OperationResultState.Failure
                    });
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.ResultMessages.Add(new OperationResultMessage
                {
                    MessageRaw = "Failed to get work item from ID. " + ex.ToString(),
                    State = OperationResultState.Failure
                });
                return result;
            }
        }

        /// <summary>
        /// Calls UpdateManualQueueItem on the work item. Any exception becomes a Failure message
        /// that includes the full exception text returned to the caller.
        /// </summary>
        public OperationResult UpdateManualQueueItem(IWorkItem workItem)
        {
            OperationResult result = new OperationResult();

            // No operation id is created here, so Guid.Empty is logged in its place.
            LogWebServiceCall(Guid.Empty, workItem.GUID, "UpdateManualQueueItem");

            try
            {
                workItem.UpdateManualQueueItem();
            }
            catch (Exception ex)
            {
                result.ResultMessages.Add(new OperationResultMessage
                {
                    MessageRaw = "Failed to update manual queue Item. " + ex.ToString(),
                    State = OperationResultState.Failure
                });
            }

            return result;
        }
    }
}
