/*
 * Holds a cached view of one cluster: the core database handle, workers, endpoints, roles,
 * activity processes, users, definitions, job scripts, schedules and common scripts, plus event
 * routing and logging. CacheExpiration and IsExpired track staleness, and RenewCacheTimeout,
 * LoadEverything and ReloadEverything refresh the cache. It also exposes work item operations,
 * such as batch creation, manual and next item retrieval, and manual queue deltas, whose ICoreDB
 * counterparts take similar arguments.
 */
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.WorkItems;
using EVVIVO.Events.Contracts;
using EVVIVO.Logging.Contracts;
using System;
using System.Collections.Generic;

namespace Capture.Core.Data.Contracts.Configuration
{
    public interface ICluster
    {
        string ConnectionString { get; set; }

        DateTime CacheExpiration { get; set; }

        bool IsExpired { get; set; }

        ICoreDB CoreDB { get; set; }

        List<IWorker> Workers { get; set; }

        List<IServiceEndpoint> ServiceEndpoints { get; set; }

        List<IRole> Roles { get; set; }

        List<IActivityProcess> ActivityProcesses { get; set; }

        List<IUser> Users { get; set; }

        List<IActivityDefinition> ActivityDefinitions { get; set; }

        /// <summary>
        /// AllActivities has only a getter, unlike the other lists, so it cannot be assigned
        /// through this interface.
        /// </summary>
        List<IActivity> AllActivities { get; }

        List<IJobScript> JobScripts { get; set; }

        List<IJobSchedule> JobSchedules { get; set; }

        List<ICommonScript> CommonScripts { get; set; }

        IEventRouter EventRouter { get; set; }

        ILogger Logger { get; set; }

        void LoadEverything();

        void RenewCacheTimeout();

        IBatch CreateBatch(string batchName, Guid activityProcessID, int slaMinutes);

        /// <summary>
        /// The only difference from the overload above is that the caller supplies the batch id
        /// here.
        /// </summary>
        IBatch CreateBatch(Guid BatchId, string batchName, Guid activityProcessID, int slaMinutes);

        /// <summary>
        /// retryCount defaults to 1, and checkIncomplete and exception both default to false.
        /// </summary>
        IActivityProcess GetActivityProcessWithRetry(Guid activityProcessID, bool checkIncomplete = false, int retryCount = 1, bool exception = false);

        IActivity GetActivityWithRetry(Guid activityID, int retryCount = 1, bool exception = false);

        IManualQueueDelta GetManualQueueDelta(int highestID);

        ICluster Clone();

        List<IWorkItem> GetWorkItems(WorkItemType type, Guid? workItemId, string userToken, ItemStatus? status, Guid? activityId, string name = "", bool allVersions = false, int? version = null);

        IWorkItem TryGetManualItem(Guid itemID, bool lockItem, string userToken);

        IWorkItem GetNextWorkItem(Guid roleID, int workerId, Guid childId);

        void ReloadEverything();
    }
}
