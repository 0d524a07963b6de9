/*
 * Fetches the current API form of a batch or scheduled job through BatchLogic.Get or
 * ScheduledJobLogic.Get, returning the first payload entry or null when nothing matches.
 */
using System.Linq;
using System;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Utility;
using Api = Capture.Core.Data.Api;

namespace Capture.Core.Data.WorkItems
{
	public static class WorkItemUtility
	{
		public static Api.WorkItems.Batch EnsureBatch(ICluster cluster, Guid batchId, string userToken)
		{
		    var tempResponse = new Api.WorkItems.Batch();
            // The cast to Cluster means any other ICluster implementation throws
            // InvalidCastException here.
            return BatchLogic.Get((Cluster)cluster, batchId, userToken).Payload.FirstOrDefault();
		}

	    public static Api.Jobs.ScheduledJob EnsureScheduledJob(ICluster cluster, Guid? jobScriptId, Guid? jobScheduleId, Guid? scheduledJobId)
	    {
            var tempResponse = new Api.Jobs.ScheduledJob();
            // Passes all three ids by name, so a null id is forwarded as given.
            return Jobs.ScheduledJobLogic.Get((Cluster)cluster, jobScriptId: jobScriptId, jobScheduleId: jobScheduleId, scheduledJobId: scheduledJobId).Payload.FirstOrDefault();
        }
	}
}
