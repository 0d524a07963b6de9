/*
 * Provides a PowerShell Set-WorkItem command that applies a status change to a work item. When a
 * status is given, the item's concrete kind decides the path. A Batch is reloaded by its BatchID
 * and saved through BatchLogic, and a ScheduledJob is reloaded by script, schedule and job id and
 * saved through ScheduledJobLogic; both kinds then log the change. Any other kind only has its
 * in-memory Status set.
 */
using System;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Access;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Serialization;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.Jobs;
using Capture.Core.Data.WorkItems;
using Capture.Core.Utility;

namespace Capture.Core.Data.WorkItems
{
    [GenerateApi(
        ApiTarget.PowerShell)]
    public class WorkItemLogic
	{
		#region Api

		/// <summary>
		/// Sets the values of the specified WorkItem
		/// </summary>
		/// <param name="cluster"></param>
		/// <param name="workItem">The WorkItem to set. Probably very difficult to use.</param>
		/// <param name="status">The status to set</param>
		/// <param name="worker"></param>
		/// <returns>An empty ApiReturn.</returns>
		[ApiMethod(
			Verb = "Set",
			Noun = "WorkItem")]
		public static ApiReturn Set([SessionInject]ApiParameter<ICluster> cluster,
			[Pipeline]ApiParameter<WorkItem> workItem,
			ApiParameter<ItemStatus?> status = null,
			ApiParameter<string> worker = null)
		{
		    var apiReturn = new ApiReturn();

            var apiCluster  = cluster .GetApiParameterValue<ICluster>();
		    var apiWorkItem = workItem.GetApiParameterValue<WorkItem>();
		    var apiStatus   = status  .GetApiParameterValue<ItemStatus?>();
		    var apiWorker   = worker  .GetApiParameterValue<string>();

            // Without a status, nothing is written or logged, and the call returns an empty
            // ApiReturn.
            if (apiStatus != null)
		    {
		        // Logs an empty string when the item has no core database.
		        var logCoreDbid = apiWorkItem.CoreDb == null ? "" : apiWorkItem.CoreDb.Id;

                if (apiWorkItem is Batch)
		        {
		            var processId = apiWorkItem.LockedUserToken;
		            var stepId    = apiWorkItem.Activity?.ID;
		            var stepName  = apiWorkItem.Activity == null ? "" : apiWorkItem.Activity.Name;
		            var workflowId= apiWorkItem.ActivityProcess?.ID;
		            var workflowName = apiWorkItem.ActivityProcess == null ? "" : apiWorkItem.ActivityProcess.Name;
		            var batch = (Batch)apiWorkItem;

                    // Reloads the batch without a user token. If no batch is found, the store is
                    // not updated, but the status change is still logged.
                    var wrapperBatch = WorkItemUtility.EnsureBatch(apiCluster, apiWorkItem.BatchID, null);
					if (wrapperBatch != null)
					    BatchLogic.Set(cluster, wrapperBatch, status);

					apiWorkItem.BatchID.LogWorkItemStatusChange((ItemStatus)apiStatus, logCoreDbid, default(Guid?), 0, null, processId, 0, stepId, stepName, workflowId, workflowName, apiWorker);
				}
		        else if (apiWorkItem is ScheduledJob)
		        {
		            var scheduledJob = (Capture.Core.Data.Jobs.ScheduledJob)apiWorkItem;

		            // Looks up by script, schedule and job id together. If nothing matches, the
		            // save is skipped, but the job log entry is still written.
		            var wrapperScheduledJob = WorkItemUtility.EnsureScheduledJob(apiCluster, scheduledJob.JobScriptId, scheduledJob.JobScheduleId, scheduledJob.Id);
                    if (wrapperScheduledJob != null)
                        Jobs.ScheduledJobLogic.Set((Cluster)apiCluster, wrapperScheduledJob, null, null, null, null, null, null, null,
                            (ApiParameter<ItemStatus?>) apiStatus);
                    
		            logCoreDbid.LogJobStatusChange(scheduledJob.JobScriptId, scheduledJob.JobScriptName, scheduledJob.Type, ((ItemStatus?)apiStatus).Value, scheduledJob.Name, apiWorker);
		        }

		        // Also updates the caller's object, so the pipeline sees the new status whether or
		        // not a stored record was found.
		        apiWorkItem.Status = ((ItemStatus?)apiStatus).Value;
			}

            // Every path returns this empty ApiReturn, so lookup misses are not reported to the
            // caller.
            return apiReturn;
		}
		
		#endregion

	}
}
