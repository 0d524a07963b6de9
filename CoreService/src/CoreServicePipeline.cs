using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Capture.Core.Data;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Api.WorkItems;

using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;

using Capture.Core.DataLayer;
using Capture.Core.Data.WorkItems;

using CoreServiceTypes;
using CoreServiceTypes.Common;

using Capture.Core.Data.Contracts.WorkItems;


using KL.Service.Registration;


namespace CoreService
{
    using Batch = Capture.Core.Data.Api.WorkItems.Batch;
    using Hold = Capture.Core.Data.Api.WorkItems.Hold;
    using ManualQueueItem = Capture.Core.Data.WorkItems.ManualQueueItem;
	public partial class CoreService : ICoreService
	{
		#region JobLogic

		/// <summary>
		/// Sets a given Job in the CaptureCorePerf DB by Object.
		/// </summary>
		/// <param name="scheduledJob">The ScheduledJob to Set in CaptureCorePerf DB.</param>
		/// <returns>The set ScheduledJob.</returns>
		public DataOperationResult<ScheduledJob> SetScheduledJobByObject(ScheduledJob scheduledJob)
		{
			return new DataOperationResult<ScheduledJob>(
				Capture.Core.Data.Jobs.ScheduledJobLogic.Set(
					this.Cluster,
					scheduledJob).Payload);
		}

		/// <summary>
		/// Sets a given Job in the DB by ID.
		/// </summary>
		/// <param name="scheduledJobId">Unique ID for ScheduledJob within CaptureCorePerf database</param>
		/// <param name="displayName">Display Name of ScheduledJob. Non DB Specific</param>
		/// <param name="nextRuntime">Date that Scheduled Job should Process Next</param>
		/// <param name="runNow">Instructs the Task Scheduler to run Job immediately.</param>
		/// <param name="parameterList">Parameter List containing all runtime data</param>
		/// <param name="parameters">Serialized Parameter for Job Execution</param>
		/// <param name="status">Status of DTRScheduledJob In CaptureCorePerf DB</param>
		/// <param name="enabled">Flag that determines whether Scheduled Job Will be Processed by The Service</param>
		/// <param name="scriptBlock">The script that will be executed</param>
		/// <param name="jobScheduleId">Unique Identifier For Job Schedule that this Scheduled Job Is Associated with.</param>
		/// <param name="systemCreated">A bit flag designating whether the Scheduled Job was Created by the System</param>
		/// <param name="limiter">A string that represents the limits of a specific job</param>
		/// <returns>The set ScheduledJob.</returns>
		public DataOperationResult<ScheduledJob> SetScheduledJobById(
			Guid? scheduledJobId,
			string displayName,
			DateTime? nextRuntime,
			bool? runNow,
			ParameterList parameterList,
			string parameters,
			string limiter,
			ItemStatus? status,
			bool? enabled,
			string scriptBlock,
			Guid? jobScheduleId,
			bool? systemCreated)
		{
			return new DataOperationResult<ScheduledJob>(
				Capture.Core.Data.Jobs.ScheduledJobLogic.Set(
					this.Cluster,
					scheduledJobId: scheduledJobId,
					displayName: displayName,
					nextRuntime: nextRuntime,
					runNow: runNow,
					parameterDefinition: parameters,
					jobScheduleId: jobScheduleId,
					systemCreated: systemCreated,
					enabled: enabled,
					status: status,
					parameterList: parameterList,
					scriptBlock: scriptBlock,
					limiter: limiter).Payload);
		}

		/// <summary>
		/// Removes an Existing ScheduledJob from CaptureCorePerf DB By Object
		/// </summary>
		/// <param name="scheduledJob">The ScheduledJob Object to Remove</param>
		/// <returns>The result of the MCF call</returns>
		public DataOperationResult<bool> RemoveScheduledJobByObject(ScheduledJob scheduledJob)
		{
			return new DataOperationResult<bool>(
				!Capture.Core.Data.Jobs.ScheduledJobLogic.Remove(
					this.Cluster,
					scheduledJob: scheduledJob).HasError());
		}

		/// <summary>
		/// Removes an Existing ScheduledJob from CaptureCorePerf DB by ID
		/// </summary>
		/// <param name="scheduledJobId">The ID of the ScheduledJob to Remove</param>
		/// <returns>The result of the MCF call</returns>
		public DataOperationResult<bool> RemoveScheduledJobById(
			Guid? scheduledJobId)
		{
			return new DataOperationResult<bool>(
				!Capture.Core.Data.Jobs.ScheduledJobLogic.Remove(
					this.Cluster,
					scheduledJobId: scheduledJobId).HasError());
		}

		/// <summary>
		/// Stops an Exsisting ScheduledJob by Object
		/// </summary>
		/// <param name="scheduledJob">The ScheduledJob Object to Stop</param>
		/// <returns>The stopped ScheduledJob</returns>
		public DataOperationResult<ScheduledJob> StopScheduledJobByObject(ScheduledJob scheduledJob)
		{
			return new DataOperationResult<ScheduledJob>(
				Capture.Core.Data.Jobs.ScheduledJobLogic.Stop(
					this.Cluster,
					scheduledJob: scheduledJob).Payload);
		}

		/// <summary>
		/// Stops an Exsisting ScheduledJob by ID
		/// </summary>
		/// <param name="scheduledJobId">The Id of the ScheduledJob to Stop</param>
		/// <returns>The stopped ScheduledJob</returns>
		public DataOperationResult<ScheduledJob> StopScheduledJobById(
			Guid? scheduledJobId)
		{
			return new DataOperationResult<ScheduledJob>(
				Capture.Core.Data.Jobs.ScheduledJobLogic.Stop(
					this.Cluster,
					scheduledJobId: scheduledJobId).Payload);
		}
		#endregion

		#region Hold Logic

		/// <summary>
		/// Adds A Hold Definition to the CaptureCorePerf DB
		/// </summary>
		/// <param name="specifiedGuid">Optional GUID to be specified by the caller.</param>
		/// <param name="name">Name of Hold Definition, not unique, can be an SP</param>
		/// <param name="displayName">Display Name Of Hold Definition, not unique</param>
		/// <param name="verifyHoldScript">Embedded PowerShell Script to validate that HoldDefinition CAN occur</param>
		/// <param name="postHoldScript">Embedded PowerShell Script to Evaluate status of the Batch/Hold</param>
		/// <param name="holdVerifyInterval">The time interval that WorkItemServices will check for on a Hold Definition</param>
		/// <returns>A fully Populated HoldDefinition</returns>
		public DataOperationResult<Hold> AddHold(
			Guid? specifiedGuid,
			string name,
			string displayName,
			string verifyHoldScript,
			string postHoldScript,
			TimeSpan? holdVerifyInterval)
		{
			return new DataOperationResult<Hold>(
				Capture.Core.Data.WorkItems.HoldLogic.Add(
					this.Cluster,
					specifiedGuid: specifiedGuid,
					name: name,
					displayName: displayName,
					verifyHoldScript: verifyHoldScript,
					postHoldScript: postHoldScript,
					holdVerifyInterval: holdVerifyInterval).Payload);
		}

		/// <summary>
		/// Retrieves an Existing HoldDefinition
		/// </summary>
		/// <param name="holdId">Primary Key for HoldDefinition</param>
		/// <param name="name">Name of Hold Definition, not unique, can be an SP</param>
		/// <param name="displayName">Display Name Of Hold Definition, not unique</param>
		/// <returns>An Array of Hold Definitions that match the Search Criteria</returns>
		public DataOperationResult<Hold[]> GetHold(Guid? holdId,
			string name,
			string displayName)
		{
			return new DataOperationResult<Hold[]>(
				Capture.Core.Data.WorkItems.HoldLogic.Get(
					this.Cluster,
					holdId: holdId,
					name: name,
					displayName: displayName).Payload);
		}

		/// <summary>
		/// Sets A Hold by Object
		/// </summary>
		/// <param name="hold">Contains a Primary Key for HoldDefinition</param>
		/// <param name="displayName">Display Name Of Hold Definition, not unique</param>
		/// <param name="verifyHoldScript">Embedded PowerShell Script to validate that HoldDefinition CAN occur</param>
		/// <param name="postHoldScript">Embedded PowerShell Script to Evaluate status of the Batch/Hold</param>
		/// <param name="holdVerifyInterval">The time interval that WorkItemServices will check for on a Hold Definition</param>
		/// <returns>Whether change Was Made</returns>
		public DataOperationResult<bool> SetHoldByObject(Hold hold,
			string displayName,
			string verifyHoldScript,
			string postHoldScript,
			TimeSpan? holdVerifyInterval)
		{
			return new DataOperationResult<bool>(
				!Capture.Core.Data.WorkItems.HoldLogic.Set(
					this.Cluster,
					hold: hold,
					displayName: displayName,
					verifyHoldScript: verifyHoldScript,
					postHoldScript: postHoldScript,
					holdVerifyInterval: holdVerifyInterval).HasError());
		}

		/// <summary>
		/// Sets A Hold by ID
		/// </summary>
		/// <param name="holdId">Contains a Primary Key for HoldDefinition</param>
		/// <param name="displayName">Display Name Of Hold Definition, not unique</param>
		/// <param name="verifyHoldScript">Embedded PowerShell Script to validate that HoldDefinition CAN occur</param>
		/// <param name="postHoldScript">Embedded PowerShell Script to Evaluate status of the Batch/Hold</param>
		/// <param name="holdVerifyInterval">The time interval that WorkItemServices will check for on a Hold Definition</param>
		/// <returns>Whether change Was Made</returns>
		public DataOperationResult<bool> SetHoldById(Guid? holdId,
			string displayName,
			string verifyHoldScript,
			string postHoldScript,
			TimeSpan? holdVerifyInterval)
		{
			return new DataOperationResult<bool>(
				!Capture.Core.Data.WorkItems.HoldLogic.Set(
					this.Cluster,
					holdId: holdId,
					displayName: displayName,
					verifyHoldScript: verifyHoldScript,
					postHoldScript: postHoldScript,
					holdVerifyInterval: holdVerifyInterval).HasError());
		}

		/// <summary>
		/// Attempts to Remove a Hold Definition in the CaptureCorePerf DB
		/// </summary>
		/// <param name="hold">The Hold to Remove</param>
		/// <returns>Whether change Was Successful</returns>
		public DataOperationResult<bool> RemoveHoldByObject(
			Hold hold)
		{
			return new DataOperationResult<bool>(
				!Capture.Core.Data.WorkItems.HoldLogic.Remove(
					this.Cluster,
					hold: hold).HasError());
		}

		/// <summary>
		/// Attempts to Remove a Hold Definition in the CaptureCorePerf DB
		/// </summary>
		/// <param name="holdId">The Id of the Hold to Remove</param>
		/// <returns>Whether change Was Successful</returns>
		public DataOperationResult<bool> RemoveHoldById(
			Guid? holdId)
		{
			return new DataOperationResult<bool>(
				!Capture.Core.Data.WorkItems.HoldLogic.Remove(
					this.Cluster,
					holdId: holdId).HasError());
		}

		/// <summary>
		/// Releases a hold on a Batch Object, and shows whether the release was errored or not.
		/// </summary>
		/// <param name="batch">A batch object.</param>
		/// <param name="error">Whether or not an error occurred.</param>
		/// <param name="errorMessage">The error message if an error occurred.</param>
		/// <returns>The released Batch Object.</returns>
		public DataOperationResult<Batch> ReleaseHoldByObject(Batch batch, bool error, string errorMessage)
		{
			return new DataOperationResult<Batch>(
				Capture.Core.Data.WorkItems.HoldLogic.Release(
					this.Cluster,
					batch,
					null,
					error: error,
					errorMessage: errorMessage).Payload);
		}

		/// <summary>
		/// Releases a hold on a Batch Id, and shows whether the release was errored or not.
		/// </summary>
		/// <param name="batchId">The Id of the Batch object.</param>
		/// <param name="error">Whether or not an error occurred.</param>
		/// <param name="errorMessage">The error message if an error occurred.</param>
		/// <returns>The released Batch Object.</returns>
		public DataOperationResult<Batch> ReleaseHoldById(
			Guid? batchId, bool error, string errorMessage)
		{
			return new DataOperationResult<Batch>(
				Capture.Core.Data.WorkItems.HoldLogic.Release(
					this.Cluster,
					null,
					batchId,
					error: error,
					errorMessage: errorMessage).Payload);
		}

		#endregion

		#region Manual Queue

		/// <summary>
		/// Searches and returns ManualQueueItems.
		/// </summary>
		/// <param name="itemId"></param>
		/// <param name="stepDefinitionId"></param>
		/// <param name="entryDateFrom"></param>
		/// <param name="entryDateTo"></param>
		/// <param name="userId"></param>
		/// <param name="displayField"></param>
		/// <param name="stepId"></param>
		/// <returns>An array of ManualQueueItems</returns>
		public DataOperationResult<ManualQueueItem[]> SearchManualQueue(Guid? itemId, Guid? stepDefinitionId, DateTime? entryDateFrom, DateTime? entryDateTo, int? userId, string displayField, Guid? stepId)
		{
			return new DataOperationResult<ManualQueueItem[]>(
				Capture.Core.Data.WorkItems.ManualQueueLogic.Search(
					this.Cluster,
					itemId: itemId,
					stepDefinitionId: stepDefinitionId,
					entryDateFrom: entryDateFrom,
					entryDateTo: entryDateTo,
					userId: userId,
					displayField: displayField,
					activityId: stepId).Payload);
		}

		/// <summary>
		/// Removes an existing ManualQueueItem.
		/// </summary>
		/// <param name="itemId">The Item to remove.</param>
		/// <returns>True/False</returns>
		public DataOperationResult<bool> RemoveManualQueue(Guid itemId)
		{
			return new DataOperationResult<bool>(
				!Capture.Core.Data.WorkItems.ManualQueueLogic.Remove(
					this.Cluster,
					manualQueueItemId: itemId).HasError());
		}

		#endregion

		#region Set WorkItem
		/// <summary>
		/// Calls the WorkItemLogic Set function
		/// </summary>
		/// <param name="workItem"></param>
		/// <param name="status"></param>
		/// <returns>True/False</returns>
		public DataOperationResult<bool> SetWorkItem(WorkItem workItem, ItemStatus? status)
		{
			return new DataOperationResult<bool>(
				!Capture.Core.Data.WorkItems.WorkItemLogic.Set(
					this.Cluster,
					workItem,
					status).HasError());
		}

		#endregion

		#region WorkQueue

		/// <summary>
		/// Searches and returns Work Queues
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="workerId"></param>
		/// <param name="itemId"></param>
		/// <param name="roleId"></param>
		/// <param name="dueDateFrom"></param>
		/// <param name="dueDateTo"></param>
		/// <param name="status"></param>
		/// <param name="workItemType"></param>
		/// <param name="stepActive"></param>
		/// <param name="stepId"></param>
		/// <param name="userToken"></param>
		/// <param name="suspended">Filter to retreive suspended or unsuspended workItems.</param>
		/// <param name="holdId">Optional filter by the type of Hold.</param>
		/// <param name="activityName">The name of the WorkItem's executing Process.</param>
		/// <param name="activityProcessName">The process name of the WorkItem's executing Process.</param>
		/// <param name="workerTimestampFrom">The minimum time since a WorkItem was locked by an Executor.</param>
		/// <param name="workerLockTimestampTo">The maximum time since a Workitem was locked by an Executor.</param>
		/// <param name="holdStatus">Filter by the Hold Status of the Workitem.</param>
		/// <param name="orderByColumn">Applies an ORDER BY to the Columns.</param>
		/// <param name="orderByDirection">Applies an ORDER BY direction to the order.</param>
		/// <param name="pageSize">Applies a PAGESIZE to the number of results being returned.</param>
		/// <param name="pageNumber">Applies a number to the page that is being requested.</param>
		/// <returns>An array of WorkQueue items</returns>
		public DataOperationResult<WorkQueue[]> SearchWorkQueue(int? userId, int? workerId, Guid? stepId, Guid? roleId,
			DateTime? dueDateFrom, DateTime? dueDateTo, ItemStatus? status, WorkItemType? workItemType, Guid? itemId,
			bool? stepActive, bool? suspended, Guid? holdId, HoldStatus? holdStatus, DateTime? workerTimestampFrom, DateTime? workerLockTimestampTo,
			string userToken, string activityName, string activityProcessName, string orderByColumn, string orderByDirection, int? pageSize, int? pageNumber)
		{
			return new DataOperationResult<WorkQueue[]>(
				Capture.Core.DataLayer.WorkQueueLogic.Search(
					this.Cluster,
					userId: userId,
					workerId: workerId,
					activityId: stepId,
					workerDefinitionId: roleId,
					dueDateFrom: dueDateFrom,
					dueDateTo: dueDateTo,
					status: status,
					workItemType: workItemType,
					itemId: itemId,
					activityActive: stepActive,
					suspended: suspended,
					holdId: holdId,
					holdStatus: holdStatus,
					workerTimestampFrom: workerTimestampFrom,
					workerLockTimestampTo: workerLockTimestampTo,
					userToken: userToken,
					activityName: activityName,
					activityProcessName: activityProcessName,
					orderByColumn: orderByColumn,
					orderByDirection: orderByDirection,
					pageSize: pageSize,
					pageNumber: pageNumber).Payload.Item1);
		}

		/// <summary>
		/// Retrieves a count of the number of Work Queue Records matching the Set of parameters
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="workerId"></param>
		/// <param name="stepId"></param>
		/// <param name="roleId"></param>
		/// <param name="dueDateFrom"></param>
		/// <param name="dueDateTo"></param>
		/// <param name="status"></param>
		/// <param name="workItemType"></param>
		/// <param name="itemId"></param>
		/// <param name="stepActive"></param>
		/// <param name="suspended"></param>
		/// <param name="holdId"></param>
		/// <param name="holdStatus"></param>
		/// <param name="workerTimestampFrom"></param>
		/// <param name="workerLockTimestampTo"></param>
		/// <param name="userToken"></param>
		/// <param name="activityName"></param>
		/// <param name="activityProcessName"></param>
		/// <param name="orderByColumn"></param>
		/// <param name="orderByDirection"></param>
		/// <param name="pageSize"></param>
		/// <param name="pageNumber"></param>
		/// <returns>The number of WorkQueue items matching the search</returns>
		public DataOperationResult<int> SearchWorkQueueCount(int? userId, int? workerId, Guid? stepId, Guid? roleId,
			DateTime? dueDateFrom, DateTime? dueDateTo, ItemStatus? status, WorkItemType? workItemType, Guid? itemId, bool? stepActive, bool? suspended, Guid? holdId, HoldStatus? holdStatus,
			DateTime? workerTimestampFrom, DateTime? workerLockTimestampTo, string userToken, string activityName, string activityProcessName, string orderByColumn, string orderByDirection, int? pageSize, int? pageNumber)
		{
			return new DataOperationResult<int>(
				Capture.Core.DataLayer.WorkQueueLogic.SearchCount(
					this.Cluster,
					userId: userId,
					workerId: workerId,
					activityId: stepId,
					workerDefinitionId: roleId,
					dueDateFrom: dueDateFrom,
					dueDateTo: dueDateTo,
					status: status,
					workItemType: workItemType,
					itemId: itemId,
					activityActive: stepActive,
					suspended: suspended,
					holdId: holdId,
					holdStatus: holdStatus,
					workerTimestampFrom: workerTimestampFrom,
					workerLockTimestampTo: workerLockTimestampTo,
					userToken: userToken,
					activityName: activityName,
					activityProcessName: activityProcessName,
					orderByColumn: orderByColumn,
					orderByDirection: orderByDirection,
					pageSize: pageSize,
					pageNumber: pageNumber).Payload);
		}
		#endregion
	}
}
