using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.Extensions;
using Capture.Core.DataLayer;
using Capture.Core.Utility;
using EVVIVO.Events.Contracts;

namespace Capture.Core.Data.Configuration
{
    [Serializable]
    public class Cluster : ICluster
    {
        public bool LiveMode;

        private EVVIVO.Events.Contracts.IEventRouter _eventRouter;
        private EVVIVO.Logging.Contracts.ILogger _logger;
        private readonly Locking<ICoreDB> _lockerCoreDb;

        private ReaderWriterLock _commonScriptsLock = new ReaderWriterLock();
        private List<ICommonScript> _commonScripts;
        private bool _isExpired;
        private DateTime _lastCheckedForUpdate;

        [DataMember(Order = 0)]
        private ReaderWriterLock _workerLock = new ReaderWriterLock();
        [DataMember(Order = 0)]
        private ReaderWriterLock _serviceEndpointsLock = new ReaderWriterLock();
        [DataMember(Order = 0)]
        private ReaderWriterLock _roleLock = new ReaderWriterLock();
        [DataMember(Order = 0)]
        private ReaderWriterLock _activityProcessLock = new ReaderWriterLock();
        [DataMember(Order = 0)]
        private ReaderWriterLock _userLock = new ReaderWriterLock();
        [DataMember(Order = 0)]
        private ReaderWriterLock _activityDefinitionLock = new ReaderWriterLock();
        [DataMember(Order = 0)]
        private ReaderWriterLock _jobScriptLock = new ReaderWriterLock();
        private ReaderWriterLock _jobScheduleLock = new ReaderWriterLock();
        private List<IActivity> _activities;
        [DataMember(Order = 0)]
        private List<IWorker> _workers;
        [DataMember(Order = 0)]
        private List<IServiceEndpoint> _serviceEndpoints;

        [DataMember(Order = 0)]
        private List<IRole> _roles;
        [DataMember(Order = 0)]
        private List<IActivityProcess> _activityProcesses;
        [DataMember(Order = 0)]
        private List<IUser> _users;
        [DataMember(Order = 0)]
        private List<IActivityDefinition> _activityDefinitions;
        [DataMember(Order = 0)]
        private List<IJobScript> _jobScripts;
        private List<IJobSchedule> _jobSchedules;

        /// <summary>
        /// Assignment order matters. LiveMode must be set before the Locking wrapper is built from
        /// it. The wrapper must exist before LoadEverything, because every cached-list getter goes
        /// through LockerCoreDb. ConnectionString is copied from the supplied database object.
        /// </summary>
        public Cluster(ICoreDB coreCb, IEventRouter eventRouter = null, EVVIVO.Logging.Contracts.ILogger logger = null, bool liveMode = false)
        {
            CoreDB = coreCb;
            EventRouter = eventRouter;
            Logger = logger;
            LiveMode = liveMode;

            ConnectionString = coreCb.ConnectionString;
            RenewCacheTimeout();
            _lockerCoreDb = new Locking<ICoreDB>(CoreDB, LiveMode);

            LoadEverything();
        }

        /// <summary>
        /// Builds a CoreDB from the connection string returned by Access.Sql, with no event router,
        /// no logger and live mode off, and then sets CacheExpiration and loads the caches again.
        /// </summary>
        public Cluster() : this(new Access.CoreDB(Access.Sql.GetCoreConnectionString()),  null, null, false)
        {
            CacheExpiration = DateTime.MaxValue;
            LoadEverything();
        }

        public IEventRouter EventRouter
        {
            get => _eventRouter;

            set => _eventRouter = value;
        }

        /// <summary>
        /// Besides storing the logger, the setter passes it to CoreLogger.SetLogger, so assigning
        /// null forwards null there as well.
        /// </summary>
        public EVVIVO.Logging.Contracts.ILogger Logger
        {
            get => _logger;

            set
            {
                _logger = value;
                CoreLogger.SetLogger(_logger);
            }
        }

        private Locking<ICoreDB> LockerCoreDb => _lockerCoreDb;

        public string ConnectionString { get; set; }

        /// <summary>
        /// Replaces the cached process list with a fresh copy from CoreDB. The retry lookups below
        /// call this when a search misses.
        /// </summary>
        private void RefreshActivityProcesses()
        {
            ActivityProcesses = CoreDB.GetActivityProcesses(CoreDB);
        }

        /// <summary>
        /// Succeeds only when the ID is a key, its value is not null and the removal works. A key
        /// already marked null (visited) therefore fails here.
        /// </summary>
        private bool TryRemoveActivity(Dictionary<Guid, IActivity> activities, Guid activityId, out IActivity activity)
        {
            return activities.TryGetValue(activityId, out activity) && activity != null && activities.Remove(activityId);
        }

        /// <summary>
        /// Visits an activity during the reachability walk. When the activity is found and not yet
        /// visited, it is pushed for later expansion and its key is put back with a null value as a
        /// "visited" marker. When it is not removed, the method returns true if the key exists
        /// (already visited) and false if the ID is not in the process at all.
        /// </summary>
        private bool HandleActivity(Dictionary<Guid, IActivity> activities, Stack<IActivity> navigateActivities, Guid activityId)
        {
            if (TryRemoveActivity(activities, activityId, out var activity))
            {
                navigateActivities.Push(activity);
                activities[activityId] = null;
                return true;
            }

            return activities.ContainsKey(activityId);
        }

        /// <summary>
        /// Follows the positive branch first and then the negative one. A null or empty Guid means
        /// "no next step" and is skipped. The method returns false as soon as either branch names
        /// an ID that does not belong to the process.
        /// </summary>
        private bool HandleChildren(Dictionary<Guid, IActivity> activities, Stack<IActivity> navigateActivities, IActivity activity)
        {
            if (activity.PositiveNextActivity != null && activity.PositiveNextActivity != Guid.Empty)
            
                if (!HandleActivity(activities, navigateActivities, activity.PositiveNextActivity.Value))
            
                    return false;
            

            if (activity.NegativeNextActivity != null && activity.NegativeNextActivity != Guid.Empty)
            
                if (!HandleActivity(activities, navigateActivities, activity.NegativeNextActivity.Value))
            
                    return false;
            

            return true;
        }

        /// <summary>
        /// Walks the activity graph depth-first from FirstActivityID and reports true when the
        /// process is incomplete. That happens when the start or any reachable branch points to an
        /// unknown ID, or when some activity is never reached. Example: A links to B, and C has no
        /// incoming link. A and B become null markers, C stays non-null, so the result is true. A
        /// missing FirstActivityID returns false. Duplicate activity IDs make ToDictionary throw.
        /// </summary>
        private bool ProcessIncomplete(IActivityProcess process)
        {
            if (process.FirstActivityID == null || process.FirstActivityID == Guid.Empty) return false;

            var activities = process.Activities.ToDictionary(a => a.ID, a => a);
            var navigateActivities = new Stack<IActivity>();
            if (HandleActivity(activities, navigateActivities, process.FirstActivityID.Value))
            {
                do
                {
                    var activity = navigateActivities.Pop();

                    if (!HandleChildren(activities, navigateActivities, activity)) return true;
                    
                } while (navigateActivities.Count > 0);
            }
            else
            {
                return true;
            }

            // Any value still non-null here belongs to an activity unreachable from the first one.
            return activities.Values.Any(a => a != null);
        }

        /// <summary>
        /// Tries the lookup retryCount + 1 times, and every miss triggers a full reload of the
        /// processes. Example: with retryCount 1 there are two lookups and up to two reloads. With
        /// checkIncomplete set, a process that is found but fails ProcessIncomplete counts as a
        /// miss. SingleOrDefault throws if two processes share the ID.
        /// </summary>
        public IActivityProcess GetActivityProcessWithRetry(Guid activityProcessID, bool checkIncomplete = false, int retryCount = 1, bool exception = false)
        {
            for (var i = 0; i < retryCount + 1; i++)
            {
                var process = ActivityProcesses.SingleOrDefault(a => a.ID == activityProcessID);

                if (process == null || (checkIncomplete && ProcessIncomplete(process)))
                    RefreshActivityProcesses();
                else
                    return process;
            }

            // After all attempts, the method returns null unless the caller asked for an
            // exception.
            if (exception) throw new Exception("Refresh of activity processes attempted, activity process still not found.");

            return null;
        }

        /// <summary>
        /// Same retry pattern as the process lookup, but it searches the flattened activities of
        /// every process. A miss reloads the processes, since activities only come from them.
        /// </summary>
        public IActivity GetActivityWithRetry(Guid activityID, int retryCount = 1, bool exception = false)
        {
            for (var i = 0; i < retryCount + 1; i++)
            {
                var activity = AllActivities.SingleOrDefault(a => a.ID == activityID);

                if (activity == null)
                    RefreshActivityProcesses();
                else
                    return activity;
            }

            if (exception) throw new Exception("Refresh of activity processes attempted, activity still not found.");

            return null;
        }

        /// <summary>
        /// Like the other cached lists, the getter passes its own lock, backing field and CoreDB
        /// loader to LockerCoreDb.refreshObject, and the setter passes the value to setObject.
        /// </summary>
        public List<ICommonScript> CommonScripts
        {
            get => LockerCoreDb.refreshObject(ref _commonScriptsLock, ref _commonScripts, CoreDB.GetCommonScripts);
            set => LockerCoreDb.setObject(ref _commonScriptsLock, ref _commonScripts, value);
        }

        /// <summary>
        /// Each discard reads a property getter, so every listed cache passes through
        /// refreshObject. The expiry window then restarts from now.
        /// </summary>
        public void LoadEverything()
        {
            _lastCheckedForUpdate = DateTime.UtcNow;
            _ = JobScripts;
            _ = JobSchedules;
            _ = Workers;
            _ = Roles;
            _ = ActivityProcesses;
            _ = Users;
            _ = ActivityDefinitions;
            _ = ServiceEndpoints;
            RenewCacheTimeout();
        }

        /// <summary>
        /// Unlike LoadEverything, this fetches fresh lists straight from CoreDB and stores them
        /// through the setters, then restarts the expiry window.
        /// </summary>
        public void ReloadEverything()
        {
            _lastCheckedForUpdate = DateTime.UtcNow;
            JobScripts = CoreDB.GetJobScripts(CoreDB);
            JobSchedules = CoreDB.GetJobSchedules(CoreDB);

            Workers = CoreDB.GetWorkers(CoreDB);
            Roles = CoreDB.GetRoles(CoreDB);
            ActivityProcesses = CoreDB.GetActivityProcesses(CoreDB);
            ActivityDefinitions = CoreDB.GetActivityDefinitions(CoreDB);
            ServiceEndpoints = CoreDB.GetServiceEndpoints(CoreDB);
            RenewCacheTimeout();
        }

        public DateTime CacheExpiration { get; set; }

        /// <summary>
        /// Reports true once the UTC clock passes CacheExpiration, or while the flag has been set
        /// explicitly. Setting the flag to false does not clear a time-based expiry.
        /// </summary>
        public bool IsExpired
        {
            get => CacheExpiration < DateTime.UtcNow || _isExpired;
            set => _isExpired = value;
        }

        /// <summary>
        /// Moves the expiry to 300 seconds (five minutes) after the current UTC time.
        /// </summary>
        public void RenewCacheTimeout()
        {
            CacheExpiration = DateTime.UtcNow.AddSeconds(300);
        }

        public ICoreDB CoreDB { get; set; }

        /// <summary>
        /// Takes a ToList snapshot of the process list and then flattens every process's activities
        /// into one new list. Each read builds a new list, so changing the result does not change
        /// the cache.
        /// </summary>
        public List<IActivity> AllActivities {
            get {
                return ActivityProcesses.ToList()
                    .SelectMany(ap => ap.Activities).ToList();
            }
        }

        [DataMember(Order = 1)]
        public List<IWorker> Workers
        {
            get => LockerCoreDb.refreshObject(ref _workerLock, ref _workers, CoreDB.GetWorkers);

            set => LockerCoreDb.setObject(ref _workerLock, ref _workers, value);
        }

        [DataMember(Order = 1)]
        public List<IServiceEndpoint> ServiceEndpoints
        {
            get => LockerCoreDb.refreshObject(ref _serviceEndpointsLock, ref _serviceEndpoints, CoreDB.GetServiceEndpoints);

            set => LockerCoreDb.setObject(ref _serviceEndpointsLock, ref _serviceEndpoints, value);
        }

        [DataMember(Order = 1)]
        public List<IRole> Roles
        {
            get => LockerCoreDb.refreshObject(ref _roleLock, ref _roles, CoreDB.GetRoles);
            set => LockerCoreDb.setObject(ref _roleLock, ref _roles, value);
        }

        [DataMember(Order = 1)]
        public List<IActivityProcess> ActivityProcesses
        {
            get => LockerCoreDb.refreshObject(ref _activityProcessLock, ref _activityProcesses, CoreDB.GetActivityProcesses);
            set => LockerCoreDb.setObject(ref _activityProcessLock, ref _activityProcesses, value);
        }

        [DataMember(Order = 1)]
        public List<IUser> Users
        {
            get => LockerCoreDb.refreshObject(ref _userLock, ref _users, CoreDB.GetUsers);
            set => LockerCoreDb.setObject(ref _userLock, ref _users, value);
        }

        [DataMember(Order = 1)]
        public List<IActivityDefinition> ActivityDefinitions
        {
            get => LockerCoreDb.refreshObject(ref _activityDefinitionLock, ref _activityDefinitions, CoreDB.GetActivityDefinitions);
            set => LockerCoreDb.setObject(ref _activityDefinitionLock, ref _activityDefinitions, value);
        }

        [DataMember(Order = 1)]
        public List<IJobScript> JobScripts
        {
            get => LockerCoreDb.refreshObject(ref _jobScriptLock, ref _jobScripts, CoreDB.GetJobScripts);
            set => LockerCoreDb.setObject(ref _jobScriptLock, ref _jobScripts, value);
        }

        public List<IJobSchedule> JobSchedules
        {
            get => LockerCoreDb.refreshObject(ref _jobScheduleLock, ref _jobSchedules, CoreDB.GetJobSchedules);
            set => LockerCoreDb.setObject(ref _jobScheduleLock, ref _jobSchedules, value);
        }

        /// <summary>
        /// Passes Guid.Empty as the batch ID and starts the batch in the Initiated status. The
        /// overload below is identical except that the caller supplies the ID.
        /// </summary>
        public IBatch CreateBatch(string batchName, Guid activityProcessID, int slaMinutes)
        {
            return new WorkItems.Batch(this, Guid.Empty, batchName, activityProcessID, slaMinutes, ItemStatus.Initiated, true);
        }

        public IBatch CreateBatch(Guid BatchId, string batchName, Guid activityProcessID, int slaMinutes)
        {
            return new WorkItems.Batch(this, BatchId, batchName, activityProcessID, slaMinutes, ItemStatus.Initiated, true);
        }

        /// <summary>
        /// Passes this cluster along so that CoreDB can resolve items against it, together with the
        /// highest ID the caller already holds.
        /// </summary>
        public IManualQueueDelta GetManualQueueDelta(int highestID)
        {
            return CoreDB.GetManualQueueDelta(this, highestID);
        }

        /// <summary>
        /// Creates a new cluster with the same database, router, logger and live mode. Its
        /// constructor gives it fresh locks and fields and runs LoadEverything again, rather than
        /// reusing this instance's caches.
        /// </summary>
        public ICluster Clone()
        {
            return new Cluster(CoreDB, EventRouter, Logger, LiveMode);
        }

        /// <summary>
        /// CoreDB applies the filters, and each returned queue row is converted into a Batch in the
        /// same order.
        /// </summary>
        public List<IWorkItem> GetWorkItems(WorkItemType type, Guid? workItemId, string userToken, ItemStatus? status, Guid? activityId, string name = "",
                    bool allVersions = false, int? version = default(int?))
        {
            var workItemList = new List<IWorkItem>();
            var workItems = CoreDB.GetWorkQueueItems(type, workItemId, status, activityId, name, userToken);
            foreach (var workQueueItem in workItems)
                workItemList.Add(ConvertWorkQueue(workQueueItem));
            return workItemList;
        }

        /// <summary>
        /// Returns null when CoreDB returns no queue row, because ConvertWorkQueue maps null to
        /// null.
        /// </summary>
        public IWorkItem GetNextWorkItem(Guid roleId, int workerId, Guid childId)
        {
            var workQueueItem = CoreDB.GetNextWorkQueueItem(roleId, workerId, childId);
            return ConvertWorkQueue(workQueueItem);
        }

        public IWorkItem TryGetManualItem(Guid itemID, bool lockItem, string userToken)
        {
            var batchQueueItem = CoreDB.GetManualWorkItem(itemID, lockItem, userToken);
            return ConvertWorkQueue(batchQueueItem);
        }

        /// <summary>
        /// Copies the queue row's state into a Batch and gives it this cluster's CoreDB. Both
        /// BatchID and GUID receive the row's ItemId.
        /// </summary>
        private IWorkItem ConvertWorkQueue(IWorkQueue workQueueItem)
        {
            var workItem = new WorkItems.Batch();
            if (workQueueItem == null) return null;

            workItem.ActivityActive = workQueueItem.ActivityActive;
            workItem.BatchID = workQueueItem.ItemId;
            workItem.GUID = workQueueItem.ItemId;
            workItem.Suspended = workQueueItem.Suspended;
            workItem.CoreDb = CoreDB;
            workItem.DueDate = workQueueItem.DueDate;
            workItem.Status = workQueueItem.Status;
            workItem.WorkerLockTimeStamp = workQueueItem.WorkerLockTimeStamp;
            workItem.UserLockTimeStamp = workQueueItem.UserLockTimeStamp;
            workItem.HoldId = workQueueItem.HoldId;
            workItem.WorkerId = workQueueItem.LockWorkerId;
            workItem.HoldStatus = workQueueItem.HoldStatus;
            workItem.ScheduledHoldVerification = workQueueItem.ScheduledHoldVerification;
            workItem.LockedWorkerChildId = workQueueItem.LockWorkerChildId;
            // When the row names an activity, the lookup allows one retry and throws if the
            // activity is still missing. The definition, role and process are then resolved from
            // the cached lists through the activity's DefinitionID, the definition's RoleID and
            // the activity's ActivityProcessID.
            if (workQueueItem.ActivityId != null && workQueueItem.ActivityId != Guid.Empty)
            {
                workItem.Activity = GetActivityWithRetry((Guid)workQueueItem.ActivityId, 1, true);
                workItem.ActivityDefinition =
                    ActivityDefinitions.SingleOrDefault(sd => sd.ID.Equals(workItem.Activity.DefinitionID));
                workItem.Role =
                    Roles.SingleOrDefault(r => r.ID.Equals(workItem.ActivityDefinition.RoleID));
                workItem.RoleID = workItem.Role.ID;
                workItem.ActivityProcess = ActivityProcesses.SingleOrDefault(w => w.ID == workItem.Activity.ActivityProcessID);
                workItem.UseLegacy = workItem.ActivityDefinition.UseLegacy;
            }

            // The user token is copied whether or not the row names an activity.
            workItem.LockedUserToken = workQueueItem.UserToken;
            
            return workItem;
        }
    }
}
