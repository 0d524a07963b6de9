/*
 * Declares the contract for working with the core database. It carries the connection details,
 * then covers scheduled jobs, work items and their queues, the manual queue, holds, workers,
 * roles, activities, scripts and log entries. It extends ISql. Many list getters take an ICoreDB
 * argument, so the caller passes a database instance explicitly even though the method sits on
 * one. The search methods return tuples that pair a page of rows with a count.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.DataLayer;

namespace Capture.Core.Data.Contracts.Access
{
    /// <summary>
    ///     Interface for interaction with the core database.
    /// </summary>
    public interface
        ICoreDB : ISql
    {
        /// <summary>
        /// The MonitorDB name is passed as a plain string next to the batch Guid, separate from the
        /// DataSource and Database properties below.
        /// </summary>
        void DeleteBatchLogs(string MonitorDB, Guid batchId);
        /// <summary>
        /// Id is the only settable member here; DataSource, Database, UserName, Password and
        /// PostPend are get-only, so callers can read them through this interface but cannot change
        /// them.
        /// </summary>
        string Id { get; set; }
        string DataSource { get; }
        string Database { get; }
        string UserName { get; }
        string Password { get; }
        string PostPend { get; }

        void CreateScheduledJob(IScheduledJob scheduledJob);

        /// <summary>
        /// Both arguments are optional, so a caller may identify the job by object, by bare id, or
        /// pass neither; which one the implementation uses when both are given is not fixed by this
        /// signature.
        /// </summary>
        void DeleteScheduledJob(IScheduledJob scheduledJob = null, Guid? scheduledJobId = null);

        void UpdateScheduledJob(IScheduledJob scheduledJob);

        /// <summary>
        /// The first three nullable Guids have no defaults and must be passed explicitly, even as
        /// null; the later filters default to null.
        /// </summary>
        List<IScheduledJob> GetScheduledJobs(Guid? jobScriptId, Guid? jobScheduleId, Guid? id, string parameters = null, JobType? type = null, int? lockedWorkerId = null, Guid? lockWorkerChildId = null);

        /// <summary>
        /// Takes both a numeric workerId and a workerChildId Guid, the same pair that
        /// GetScheduledJobs filters on as lockedWorkerId and lockWorkerChildId.
        /// </summary>
        IScheduledJob GetNextJob(ICluster cluster, string machineName, string roleName, bool systemJobsOnly, Guid workerChildId, int workerId);

        void InsertLog(ILogEntry logEntry);

        /// <summary>
        /// Returns a Guid even though the caller supplies workitemId; roleId, activityId and
        /// batchName are optional.
        /// </summary>
        Guid CreateWorkItem(Guid workitemId, Guid roleId = new Guid(), Guid activityId = new Guid(), string batchName = "");

        Guid AddHold(IHold hold);

        /// <summary>
        /// The lock takes one worker flag plus an optional user token, while UnlockWorkItem below
        /// takes separate worker and user flags; both report their outcome as a bool.
        /// </summary>
        bool LockWorkItem(Guid itemID, bool lockWorker = false, string userToken = null);

        bool UnlockWorkItem(Guid itemID, bool unlockWorker = false, bool unlockUser = false);

        void SetWorkItemStatus(Guid itemID, ItemStatus status);

        /// <summary>
        /// Overloaded with the next method, so callers can release by IWorkItem or by a bare Guid.
        /// </summary>
        void ReleaseItem(IWorkItem workItem);

        void ReleaseItem(Guid workitemId);

        /// <summary>
        /// deleteManualQueue defaults to true, so callers must pass false explicitly to keep the
        /// manual queue entry.
        /// </summary>
        void CommitItem(IWorkItem item, bool deleteManualQueue = true);

        void CommitItemToManual(IWorkItem item);

        void CompleteItem(IWorkItem item);

        void CompleteJob(IScheduledJob jobInstance);

        void ErrorItem(IWorkItem item, Exception exc);

        /// <summary>
        /// Overload for callers that hold only ids: the item Guid and activity Guid replace the
        /// IWorkItem.
        /// </summary>
        void ErrorItem(Guid itemGuid, Guid activityid, Exception exc);

        void DeleteActivityProcess(IActivityProcess activityProcess, bool removeActivities = false);

        /// <summary>
        /// Like the other getters that take an ICoreDB, this one receives a database instance as an
        /// argument in addition to the one it is called on.
        /// </summary>
        List<IRole> GetRoles(ICoreDB coreDb);

        List<IWorker> GetWorkers(ICoreDB coreDb);

        List<IServiceEndpoint> GetServiceEndpoints(ICoreDB coreDb);

        int AddWorker(IWorker worker);

        void SaveWorker(IWorker worker);

        void Worker_UpdateLastContact(string machineName);

        void InsertManualQueueColumn(IManualQueueColumn column);

        bool CheckOutActivityProcess(IActivityProcess activityProcess, string userToken);

        List<IActivityProcess> GetActivityProcesses(ICoreDB coreDb);

        int GetActivityProcessCount();

        List<IActivity> GetActivities(Guid[] activityIds);

        List<IActivityDefinition> GetActivityDefinitions(ICoreDB coreDb);

        List<IUser> GetUsers(ICoreDB coreDb);

        List<ICommonScript> GetCommonScripts(ICoreDB coreDb);

        List<ILogEntry> GetLogEntries(DateTime startDate, DateTime endDate);

        List<IHold> GetHolds(Guid? holdId, string name = null, string displayName = null);

        void UpdateHold(IHold hold);

        void DeleteHold(Guid? holdId);

        List<ISystemDirective> GetSystemDirectives(ICoreDB coredb, string target, bool? received);

        /// <summary>
        /// Takes the cluster and an int highestID, and returns a single delta object rather than a
        /// list.
        /// </summary>
        IManualQueueDelta GetManualQueueDelta(ICluster cluster, int highestID);

        /// <summary>
        /// activityId is the only optional filter; the others must be supplied, even if null.
        /// </summary>
        List<IManualQueueItem> SearchManualQueue(ICluster cluster, Guid? itemId, Guid? activityDefId, DateTime? entryDateFrom, DateTime? entryDateTo, int? userId, string displayField, Guid? activityId = null);

        /// <summary>
        ///     Returns a tuple including a List of IWorkQueue items as well as a WorkItemCount
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="workerId"></param>
        /// <param name="lockWorkerChildId"></param>
        /// <param name="activityId"></param>
        /// <param name="roleId"></param>
        /// <param name="dueDateFrom"></param>
        /// <param name="dueDateTo"></param>
        /// <param name="status"></param>
        /// <param name="workItemType"></param>
        /// <param name="activityActive"></param>
        /// <param name="itemId"></param>
        /// <param name="suspended"></param>
        /// <param name="workerTimestampFrom"></param>
        /// <param name="workerLockTimestampTo"></param>
        /// <param name="userToken"></param>
        /// <param name="activityName"></param>
        /// <param name="activityProcessName"></param>
        /// <param name="orderByColumn"></param>
        /// <param name="orderByDirection"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        Tuple<List<IWorkQueue>, WorkItemCount> SearchWorkQueue(int? userId, int? workerId, Guid? lockWorkerChildId, Guid? activityId, Guid? roleId, DateTime? dueDateFrom, DateTime? dueDateTo, ItemStatus? status, WorkItemType? workItemType, bool? activityActive, Guid? itemId = null, bool? suspended = null, DateTime? workerTimestampFrom = null, DateTime? workerLockTimestampTo = null, string userToken = null, string activityName = null, string activityProcessName = null, string orderByColumn = null, string orderByDirection = null, int? pageSize = null, int? pageNumber = null, Guid? holdId = null, HoldStatus? holdStatus = null);

        /// <summary>
        ///     Returns a tuple including a List of IWorkQueueMonitor items as well as a WorkItemCount
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="activityId"></param>
        /// <param name="status"></param>
        /// <param name="itemName"></param>
        /// <param name="itemId"></param>
        /// <param name="workerTimestampFrom"></param>
        /// <param name="workerLockTimestampTo"></param>
        /// <param name="activityName"></param>
        /// <param name="activityProcessNames"></param>
        /// <param name="orderByColumn"></param>
        /// <param name="orderByDirection"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNumber"></param>
        /// <returns>Item1 is the List of IWorkQueueMonitor items to display, Item2 is the total WorkItem count based on search criteria</returns>
        Tuple<List<IWorkQueueMonitor>, WorkItemCount> SortableSearchWorkQueue(string userToken, Guid? activityId,
          ItemStatus? status, string itemName = null, Guid? itemId = null, DateTime? workerTimestampFrom = null, DateTime? workerLockTimestampTo = null,
          string activityName = null, List<String> activityProcessNames = null, string orderByColumn = null, string orderByDirection = null,
          int? pageSize = null, int? pageNumber = null, int? workerId = null);

        /// <summary>
        /// The nine nvarchar parameters are positional text slots with no field names in the
        /// signature; the final allow list is a List of strings named for identity tokens.
        /// </summary>
        bool SetManualQueue(int? id = null, Guid? itemId = null, Guid? activityDefId = null, DateTime? entryDate = null, int? userId = null, string nvarchar1 = null, string nvarchar2 = null, string nvarchar3 = null, string nvarchar4 = null, string nvarchar5 = null, string nvarchar6 = null, string nvarchar7 = null, string nvarchar8 = null, string nvarchar9 = null, Guid? activityId = null, List<string> identityTokenAllowList = null);

        IWorkQueue[] GetWorkQueue(Guid? itemId = null, string workItemName = null);

        void DeleteManualQueueItem(Guid itemID);

        void SetManualQueueColumn(IManualQueueColumn column);

        void RemoveManualQueueColumn(IManualQueueColumn column);

        List<IManualQueueColumn> GetManualQueueColumns();

        /// <summary>
        /// lockItem and userToken are both required.
        /// </summary>
        IWorkQueue GetManualWorkItem(Guid itemID, bool lockItem, string userToken);

        List<IWorkQueue> GetWorkQueueItems(WorkItemType workItemType, string userToken = "");

        /// <summary>
        /// This overload adds a required nullable Guid plus optional filters; name and userToken
        /// default to the empty string rather than null.
        /// </summary>
        List<IWorkQueue> GetWorkQueueItems(WorkItemType workItemType, Guid? guid, ItemStatus? status = null, Guid? activityId = null, string name = "", string userToken = "");

        /// <summary>
        /// Takes roleID together with the same worker id and child Guid pair used when locking
        /// jobs.
        /// </summary>
        IWorkQueue GetNextWorkQueueItem(Guid roleID, int workerId, Guid childId);

        /// <summary>
        /// The parameters come in pairs ending in Set and Where (user, worker, cache database,
        /// activity, role, status, type and others); due dates appear once as dueDateSet and twice
        /// as a From/To range for the Where side. Timestamps, scheduled deletion, hold fields and
        /// batchNameSet appear only once. Every parameter is optional.
        /// </summary>
        bool SetWorkQueue(int? userIdSet = null, int? workerIdSet = null, int? cacheDatabaseIdSet = null, Guid? activityIdSet = null, Guid? roleIdSet = null, DateTime? dueDateSet = null, ItemStatus? statusSet = null, WorkItemType? workItemTypeSet = null, int? cachePathIdSet = null, Guid? itemIdSet = null, bool? activityActiveSet = null, bool? suspendedSet = null, int? userIdWhere = null, int? workerIdWhere = null, int? cacheDatabaseIdWhere = null, Guid? activityIdWhere = null, Guid? roleIdWhere = null, DateTime? dueDateFromWhere = null, DateTime? dueDateToWhere = null, ItemStatus? statusWhere = null, WorkItemType? workItemTypeWhere = null, int? cachePathIdWhere = null, Guid? itemIdWhere = null, bool? activityActiveWhere = null, bool? suspendedWhere = null, DateTime? workerWorkerLockTimeStamp = null, DateTime? userLockTimeStamp = null, DateTime? scheduledDeletionSet = null, Guid? holdId = null, HoldStatus? holdStatus = null, DateTime? scheduledHoldVerification = null, string batchNameSet = null);

        void DeleteWorkQueueItem(Guid itemID);

        /// <summary>
        /// Two reset methods with no parameters; FullResetCoreDb is the separate variant below.
        /// </summary>
        void ResetCoreDb();

        void FullResetCoreDb();

        List<IJobScript> GetJobScripts(ICoreDB coreDb);

        List<IJobSchedule> GetJobSchedules(ICoreDB coreDb);

        /// <summary>
        ///     Update WorkItems in the OldActivityProcess with their Next Activity matching the OldActivityProcessID
        /// </summary>
        /// <param name="oldActivityProcessId"></param>
        /// <param name="newFirstActivity"></param>
        /// <returns></returns>
        bool UpdateInflightBatches(Guid oldActivityProcessId, Guid newFirstActivity);

        /// <summary>
        /// Keyed only by the numeric worker id, with no child Guid.
        /// </summary>
        void UnlockAllJobs(int workerId);

        /// <summary>
        /// The count comes back as a plain int in Item2, whereas the work queue searches return a
        /// WorkItemCount; all filters, ordering and paging values are required arguments here, even
        /// if null.
        /// </summary>
        Tuple<List<IScheduledJob>,int> SearchScheduledJobs(ICoreDB coreDb, string name, string displayName, int? lockedWorkerId, int? status, Guid? jobInstanceId, DateTime? lastRuntimeFrom, DateTime? lastRuntimeTo, DateTime? nextRuntimeFrom, DateTime? nextRuntimeTo, bool? systemCreated, string orderByColumn, string orderByDirection, int? pageSize, int? pageNumber);
    }
}
