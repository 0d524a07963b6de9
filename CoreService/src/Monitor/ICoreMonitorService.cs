/*
 * Declares a WCF monitor contract with two queries: one over batch monitor rows and one over job
 * monitor rows. Each takes optional filters plus paging and ordering arguments, and wraps its list
 * in a DataOperationResult. An Echo operation is also declared. The enums below supply the
 * ordering arguments.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using CoreServiceTypes.Common;

namespace CoreService.Monitor
{
    [ServiceContract()]
    public interface ICoreMonitorService
    {
        /// <summary>
        /// Every filter is optional. Paging defaults to a page size of 20 and page number 0, and
        /// rows are ordered ascending by worker lock timestamp.
        /// </summary>
        [OperationContract]
        DataOperationResult<List<BatchMonitorData>> GetBatchMonitorData(Guid? workitemId = null,
            string workitemName = null, string workItemUser = null,
            string worker = null, List<string> activityProcessNames = null, string workItemStatus = null,
            string activityDefName = null, DateTime? lastUpdatedFrom = null, DateTime? lastUpdatedTo = null,
            int pageSize = 20, int pageNumber = 0, MonitorOrderBy orderBy = MonitorOrderBy.WorkerLockTimestamp, MonitorOrderDirection direction = MonitorOrderDirection.Asc);

        /// <summary>
        /// jobScriptId is a non-nullable Guid, so its default is new Guid(), which is Guid.Empty,
        /// rather than null. By default this query orders by last runtime.
        /// </summary>
        [OperationContract]
        DataOperationResult<List<JobMonitorData>> GetJobMonitorData(string workItemStatus = null,
            Guid jobScriptId = new Guid(), string jobScriptName = null, Guid? jobInstanceId = null,
            string cluster = null, string worker = null, DateTime? lastUpdatedFrom = null, DateTime? lastUpdatedTo = null,
            int pageSize = 20, int pageNumber = 0, MonitorOrderBy orderBy = MonitorOrderBy.LastRuntime, MonitorOrderDirection direction = MonitorOrderDirection.Asc, bool? isChildScript = null, string eventDescription = null);

        [OperationContract]
        DataOperationResult<string> Echo(string echoString);
    }

    [Serializable]
    public enum MonitorOrderDirection
    {
        Asc,
        Desc
    }

    /// <summary>
    /// Both queries use this enum, so it mixes batch and job columns. Members take implicit values
    /// from 0 upward (WorkItemStatus = 0 … Id = 17), so inserting or reordering members shifts
    /// every later value.
    /// </summary>
    [Serializable]
    public enum MonitorOrderBy
    {
        WorkItemStatus,
        JobScriptId,
        JobScriptName,
        JobInstanceId,
        Cluster,
        Worker,
        WorkerLockTimestamp,
        EventDescription,
        WorkItemId,
        WorkItemName,
        BatchName,
        WorkItemUser,
        LockUserID,
        ActivityProcessName,
        ActivityName,
        LastRuntime,
        Status,
        Id
    }

    [Serializable]
    public enum BatchMonitorOrderDirection
    {
        Asc,
        Desc
    }
}
