/*
 * Runs a WCF service with one instance and multiple concurrent calls. It answers monitoring
 * queries about batch work items and scheduled jobs from a Cluster built from the core database.
 * The Cluster property rebuilds the cluster when it is missing or expired, and its setter swaps it
 * under a static lock; the backing field is static and shared by every instance. A 5-second timer
 * polls for a system directive addressed to this machine and service name. On a
 * "refreshmonitorendpointconfig" directive, it rebuilds the cluster through SyncConfig and marks
 * the directive received. The two query methods turn worker names and status strings into ids and
 * enum values, run a paged search, and map each row into a monitor DTO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Runtime.InteropServices;
using CoreService.Extensions;
using Capture.Core.Data;
using Capture.Core.Data.Access;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.DataLayer;
using Capture.Core.Utility;
using CoreServiceTypes.Common;
using ApiGenerator.Contracts.Objects;
using EVVIVO.Events.Contracts;
using EVVIVO.Logging.Contracts;
using Timer = System.Timers.Timer;
using System.ServiceModel;

namespace CoreService.Monitor
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    public class CoreMonitorService : ICoreMonitorService
    {
        /// <summary>
        /// Static, so every instance shares one cluster; each constructor call replaces it with a
        /// newly built one.
        /// </summary>
        private static Cluster _cluster;
        private IEventRouter _eventRouter;
        private ILogger _logger;
        /// <summary>
        /// 5000 ms interval. System.Timers.Timer repeats by default and raises Elapsed on a
        /// thread-pool thread, so directive polling runs beside service calls.
        /// </summary>
        Timer _refreshLogConfig = new Timer(5000);
        string _coreServiceName = "";

        public CoreMonitorService(string serviceName, IEventRouter eventRouter, ILogger logger)
        {
            _coreServiceName = serviceName;
            _eventRouter = eventRouter;
            _logger = logger;
            _cluster = new Cluster(new CoreDB(Sql.GetCoreConnectionString()), _eventRouter, _logger, false);
            _refreshLogConfig.Elapsed += RefreshLogConfigOnElapsed;
            _refreshLogConfig.Enabled = true;
        }

        private static readonly object _clusterLock = new object();

        private Cluster Cluster
        {
            get
            {
                // A null or expired cluster is replaced by one built from the core connection
                // string, and the refresh is logged; otherwise the cached cluster is returned.
                if (_cluster == null || _cluster.IsExpired)
                    lock (_clusterLock)
                    {
                        _logger.WriteClusterCacheRefreshLog("Monitor Service Cluster Refresh");
                        _cluster = new Cluster(new CoreDB(Sql.GetCoreConnectionString()), _eventRouter, _logger, false);
                    }

                return _cluster;
            }
            // Used by SyncConfig to swap in a rebuilt cluster under the same static lock that the
            // getter uses.
            set
            {
                lock (_clusterLock)
                {
                    _logger.WriteClusterCacheRefreshLog("Monitor Service Cluster Set");
                    _cluster = value;
                }
            }
        }

        /// <summary>
        /// Returns the input string unchanged, wrapped in a result object.
        /// </summary>
        public DataOperationResult<string> Echo(string echoString)
        {
            return new DataOperationResult<string>(echoString);
        }

        public DataOperationResult<List<BatchMonitorData>> GetBatchMonitorData(Guid? workitemId = null, string workitemName = null, string workItemUser = null, string worker = null,
            List<string> activityProcessNames = null, string workItemStatus = null, string activityDefName = null, DateTime? lastUpdatedFrom = null, DateTime? lastUpdatedTo = null,
            int pageSize = 20, int pageNumber = 0, MonitorOrderBy orderBy = MonitorOrderBy.WorkerLockTimestamp, MonitorOrderDirection direction = MonitorOrderDirection.Asc)
        {
            DataOperationResult<List<BatchMonitorData>> retValue = new DataOperationResult<List<BatchMonitorData>>();
            retValue.Data = new List<BatchMonitorData>();

            int? workerId = null;
            // The worker name is matched to a worker id by exact, case-sensitive ServiceName
            // comparison; a name with no match leaves workerId null.
            if (!string.IsNullOrEmpty(worker))
            {
                workerId = _cluster.Workers.FirstOrDefault(x => x.ServiceName.Equals(worker))?.ID;
            }
            ItemStatus? paramItemStatus = null;
            if (workItemStatus != null)
            {
                // Enum.Parse is case-sensitive here and accepts a member name or a numeric string,
                // for example "5". Any other text throws ArgumentException.
                paramItemStatus = (ItemStatus)Enum.Parse(typeof(ItemStatus), workItemStatus);
            }

            // Ordering is passed as the enum member names, for example "WorkerLockTimestamp" and
            // "Asc" with the defaults.
            var ret = WorkQueueLogic.SortableSearch(Cluster, workitemName, activityId: null, status: paramItemStatus, itemId: workitemId, 
                workerTimestampFrom: lastUpdatedFrom, workerLockTimestampTo: lastUpdatedTo, userToken: workItemUser, activityName: activityDefName, 
                activityProcessNames: activityProcessNames, orderByColumn: orderBy.ToString(), orderByDirection: direction.ToString(), 
                pageSize: pageSize, pageNumber: pageNumber, workerId: workerId);

            // Item1 holds the page of rows and Item2 the overall counts, so every DTO carries the
            // same ErrorItems and TotalItems. ExecutionId is always Guid.Empty.
            foreach (var monitor in ret.Payload.Item1)
            {
                var batchmonitorData = new BatchMonitorData
                {
                    ErrorItems = ret.Payload.Item2.ErrorItemCount,
                    TotalItems = ret.Payload.Item2.ItemCount,
                    WorkItemStatus = monitor.Status.ToString(),
                    ExecutionId = Guid.Empty,
                    LastUpdated = monitor.WorkerLockTimeStamp,
                    WorkItemName = monitor.BatchName,
                    WorkItemUser = monitor.UserToken, //this is the user of the work item
                    ActivityDefName = monitor.ActivityName, //get the activity definition name
                    ActivityProcessName = monitor.ActivityProcessName, //this is the process definition name
                    WorkItemId = monitor.ItemId,
                    WorkerId = monitor.WorkerId,
                    HoldId = monitor.HoldId
                };

                retValue.Data.Add(batchmonitorData);
            }

            return retValue;
        }

        public DataOperationResult<List<JobMonitorData>> GetJobMonitorData(string workItemStatus = null, Guid jobScriptId = default(Guid), string jobScriptName = null, Guid? jobInstanceId = null,
            string cluster = null, string worker = null, DateTime? lastUpdatedFrom = null, DateTime? lastUpdatedTo = null, int pageSize = 20, int pageNumber = 0,
            MonitorOrderBy orderBy = MonitorOrderBy.LastRuntime, MonitorOrderDirection direction = MonitorOrderDirection.Asc, bool? isChildScript = null, string eventDescription = null)
        {
            DataOperationResult<List<JobMonitorData>> retValue = new DataOperationResult<List<JobMonitorData>>();
            retValue.Data = new List<JobMonitorData>();
            int? workerId = null;
            if (!string.IsNullOrEmpty(worker))
            {
                workerId = Cluster.Workers.FirstOrDefault(x => x.ServiceName.Equals(worker))?.ID;
            }
            int? intWorkItemStatus = null;
            if (workItemStatus != null)
            {
                // Enum.Parse returns a boxed ItemStatus. It is unboxed as byte and widened to int,
                // so the job search receives the status as its numeric value.
                intWorkItemStatus = (int)(byte)Enum.Parse(typeof(ItemStatus), workItemStatus);
            }

            var ret = Capture.Core.Data.Jobs.ScheduledJobLogic.Search(Cluster, name: null, displayName: jobScriptName, lockedWorkerId: workerId, status: intWorkItemStatus,
                jobInstanceId: jobInstanceId, lastRuntimeFrom: lastUpdatedFrom, lastRuntimeTo: lastUpdatedTo, nextRuntimeFrom: null,
                nextRuntimeTo: null, systemCreated: null,
                orderByColumn: orderBy.ToString(), orderByDirection: direction.ToString(), pageSize: pageSize, pageNumber: pageNumber);
            // A count query with the same filters. Its Payload is copied into TotalItems on every
            // returned row.
            var total = Capture.Core.Data.Jobs.ScheduledJobLogic.SearchCount(Cluster, name: null, displayName: jobScriptName, lockedWorkerId: workerId, status: intWorkItemStatus,
                jobInstanceId: jobInstanceId, lastRuntimeFrom: lastUpdatedFrom, lastRuntimeTo: lastUpdatedTo, nextRuntimeFrom: null,
                nextRuntimeTo: null, systemCreated: null,
                orderByColumn: orderBy.ToString(), orderByDirection: direction.ToString(), pageSize: pageSize, pageNumber: pageNumber).Payload;
            foreach (var workqueue in ret.Payload)
            {
                var jobMonitorData = new JobMonitorData();

                // The locked worker id is mapped back to a service name; with no matching worker,
                // the Worker field is set to an empty string.
                var jobWorker = Cluster.Workers.FirstOrDefault(x => x.ID.Equals(workqueue.LockedWorkerId));

                jobMonitorData.JobInstanceId = workqueue.Id;
                jobMonitorData.JobScriptId = workqueue.JobScriptId;
                jobMonitorData.JobScriptName = workqueue.DisplayName;
                jobMonitorData.Worker = jobWorker == null ? string.Empty : jobWorker.ServiceName;
                jobMonitorData.LastRunDate = workqueue.LastRun;
                jobMonitorData.NextRunDate = workqueue.NextRuntime;
                jobMonitorData.TotalItems = total;
                jobMonitorData.WorkItemStatus = workqueue.Status.ToString();
                retValue.Data.Add(jobMonitorData);
            }

            return retValue;
        }

        /// <summary>
        /// Raised every 5 seconds by the timer.
        /// </summary>
        private void RefreshLogConfigOnElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            BabysitCluster();
        }

        private void BabysitCluster()
        {
            //check to see if we have any config to reinitialize
            var directiveForUs =
                SystemDirectiveLogic
                    .Get(this.Cluster, Machine.GetFQMachine() + ":" + _coreServiceName, false)
                    .FirstOrDefault();

            // The action is compared case-insensitively. Any other action is left as it is,
            // without being marked received.
            if (directiveForUs != null && directiveForUs.Action.Equals("refreshmonitorendpointconfig", StringComparison.InvariantCultureIgnoreCase))
            {
                SyncConfig();
                // The directive is marked received and written back through Set after the cluster
                // has been rebuilt.
                directiveForUs.Received = true;
                SystemDirectiveLogic.Set(directiveForUs);
            }
        }

        public OperationResult SyncConfig()
        {
            OperationResult retValue = new OperationResult();

            // Assigns through the property setter, so the swap takes the static lock and is logged
            // as a set. The result returned is a fresh OperationResult and is not changed.
            Cluster = new Cluster(new CoreDB(Sql.GetCoreConnectionString()), _eventRouter, _logger, false);

            return retValue;
        }
    }
}
