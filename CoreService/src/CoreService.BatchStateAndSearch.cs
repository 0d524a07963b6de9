/*
 * Exposes batch locking and state changes, a workflow listing, scheduled job and work queue
 * searches and a configuration reload as service operations over the shared Cluster field. Most
 * operations follow one pattern: create a request id, log the call with it, do the work through a
 * logic class inside a try block, and report any error as messages on the returned result instead
 * of throwing. SetBatch and UnlockBatch act only when the caller's user token matches the batch's
 * LockedUserToken, and UnlockBatch also lets an admin caller through. Every operation reads
 * Cluster when it is called, so once SyncConfig replaces that field, all later calls use the new
 * cluster.
 */
using ApiGenerator.Contracts.Objects;
using Autofac;
using Capture.Core.Data;
using Capture.Core.Data.Access;
using Capture.Core.Data.Api.WorkItems;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.WorkItems;
using Capture.Core.DataLayer;
using Capture.Core.Utility;
using EVVIVO.Events.Contracts;
using EVVIVO.Logging.Contracts;
using EVVIVO.Portability.Contracts;
using KL.Service.Registration;
using KL.Service.Registration.Extensions;
using DRAROLIO.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.ServiceModel;
using CoreServiceTypes.Common;
using KL.Service.Registration.Selectors;

namespace CoreService
{
    using Batch = Capture.Core.Data.Api.WorkItems.Batch;
	/// <summary>
	/// Primary Core Service methods
	/// </summary>
	public partial class CoreService : ICoreService
	{

		#region Constructors


		#endregion

		#region Public Methods

		#region Batch

		/// <summary>
		/// Set Properties of a Batch in cache
		/// </summary>
		/// <param name="batch">Batch being reset</param>
		/// <param name="status">Batch Work Item Status</param>
		/// <param name="stepId">Step ID of Current Step</param>
		/// <param name="dueDate">Duedate of the batch</param>
		/// <param name="userToken">User token</param>
		/// <returns>Success or failure for this method</returns>
		public CoreServiceTypes.Common.OperationResult SetBatch(Batch batch, ItemStatus? status = null, Guid? stepId = null, DateTime? dueDate = null, string userToken = null, Guid? holdId = null, HoldStatus? holdStatus = null, DateTime? scheduledHoldVerification = null)
		{
			// The request id links the logged call to any error messages logged later for the same
			// request.
			var requestId = Guid.NewGuid();

			// When batch is null, the call is still logged, against Guid.Empty, before the null
			// check rejects it.
			LogWebServiceCall(requestId, batch?.Id ?? Guid.Empty, nameof(SetBatch), batch?.Id, status, stepId, dueDate, userToken);
			var methodResult = new CoreServiceTypes.Common.OperationResult();
			if (batch != null)
			{
				try
				{
					// A null or empty token never passes, even when LockedUserToken is also empty.
					// The comparison ignores case, so a token "ABC" matches a lock held as "abc".
					var valid = !string.IsNullOrEmpty(userToken) && string.Compare(batch.LockedUserToken, userToken, StringComparison.InvariantCultureIgnoreCase) == 0;
					if (valid)
					{
						BatchLogic.Set(Cluster, batch, status, stepId, dueDate, holdId, holdStatus, scheduledHoldVerification);
					}
					else
					{
						// When the lock check fails, the batch is left unchanged and the caller
						// gets a single Error message.
						methodResult.ResultMessages.Add(LogError(requestId, new OperationResultMessage() { MessageRaw = @"User does not have lock.", State = OperationResultState.Error }));
					}
				}
				catch (Exception e)
				{
					// An exception produces two Fail messages: a general one, then e.ToString(),
					// which includes the exception type, message and stack trace.
					methodResult.ResultMessages.Add(LogException(requestId, new OperationResultMessage() { MessageRaw = @"Failed to Set Batch.", State = OperationResultState.Fail }));
					methodResult.ResultMessages.Add(LogException(requestId, new OperationResultMessage() { MessageRaw = e.ToString(), State = OperationResultState.Fail }));
				}
			}
			else
			{
				methodResult.ResultMessages.Add(LogError(requestId, new OperationResultMessage() { MessageRaw = @"Failed to Set Batch. Batch does exist in memory.", State = OperationResultState.Error }));
			}

			return methodResult;
		}

		/// <summary>
		/// Call Stop Batch on the database and remove batch from Cache
		/// </summary>
		/// <param name="batchId">The Batch that is being saved</param>
		/// <returns>Success or failure for this method</returns>
		public CoreServiceTypes.Common.OperationResult StopBatch(Guid batchId)
		{
			// StopBatch does no token check, no logging and no exception handling, so any failure
			// here reaches the caller. It passes an empty string as the token to EnsureBatch.
			var batch = WorkItemUtility.EnsureBatch(Cluster, batchId, string.Empty);
			// The batch is marked Completed before Stop runs and before the batch is unlocked.
			// Unlock is called with unlockWorker true and unlockUser false.
			BatchLogic.Set(Cluster, batch, ItemStatus.Completed, null, null);
			BatchLogic.Stop(Cluster, batch);
			BatchLogic.Unlock(Cluster, batch, true, false);

			// The result carries no messages whatever Set, Stop or Unlock returned, because their
			// results are not inspected.
			return new CoreServiceTypes.Common.OperationResult();
		}

		/// <summary>
		/// Unlock a particular batch
		/// </summary>
		/// <param name="batchId">The Batch that is being unlocked</param>
		/// <param name="unlockWorker"></param>
		/// <param name="unlockUser"></param>
		/// <param name="userToken">User token for who is unlocking the batch</param>
		/// <returns>Success or failure for this method</returns>
		public CoreServiceTypes.Common.OperationResult UnlockBatch(Guid batchId, bool unlockWorker = false, bool unlockUser = false, string userToken = null, bool adminUser = false)
		{
			var requestId = Guid.NewGuid();
			LogWebServiceCall(requestId, batchId, nameof(UnlockBatch), batchId, unlockWorker, unlockUser, userToken);
			var methodResult = new CoreServiceTypes.Common.OperationResult();
			// Unlike SetBatch, which receives the batch object, this method looks the batch up by
			// id through EnsureBatch.
			var batch = WorkItemUtility.EnsureBatch(Cluster, batchId, userToken);
			if (batch != null)
			{
				try
				{
					// adminUser skips the token match entirely. string.Compare treats two nulls as
					// equal, so here a null userToken matches a batch whose LockedUserToken is
					// null, whereas SetBatch rejects empty tokens outright.
					if (string.Compare(batch.LockedUserToken, userToken, StringComparison.InvariantCultureIgnoreCase) == 0 || adminUser)
					{
						// When Unlock returns a false Payload, the caller gets an Error message
						// rather than an exception.
						if (!BatchLogic.Unlock(Cluster, batch, unlockWorker, unlockUser).Payload)
						{
							methodResult.ResultMessages.Add(LogError(requestId, new OperationResultMessage() { MessageRaw = @"Failed to unlock.", State = OperationResultState.Error }));
						}
					}
					else
					{
						methodResult.ResultMessages.Add(LogError(requestId, new OperationResultMessage() { MessageRaw = @"User does not have lock.", State = OperationResultState.Error }));
					}
				}
				catch (Exception e)
				{
					methodResult.ResultMessages.Add(LogException(requestId, new OperationResultMessage() { MessageRaw = @"Failed to unlock.", State = OperationResultState.Fail }));
					methodResult.ResultMessages.Add(LogException(requestId, new OperationResultMessage() { MessageRaw = e.ToString(), State = OperationResultState.Fail }));
				}
			}
			else
			{
				// A batch that EnsureBatch cannot resolve produces the same text as a failed
				// unlock. The message alone does not tell the two cases apart.
				methodResult.ResultMessages.Add(LogError(requestId, new OperationResultMessage() { MessageRaw = @"Failed to unlock.", State = OperationResultState.Error }));
			}

			return methodResult;
		}

		/// <summary>
		/// Keep a batch alive in cache by updating its expiration.
		/// </summary>
		/// <param name="batchId">Guid of the batch</param>
		/// <param name="userToken">User token</param>
		/// <returns>Return true for success</returns>
		public CoreServiceTypes.Common.OperationResult KeepBatchAlive(Guid batchId, string userToken = null)
		{
			var requestId = Guid.NewGuid();
			LogWebServiceCall(requestId, batchId, nameof(KeepBatchAlive), batchId, userToken);
			var returnValue = new CoreServiceTypes.Common.OperationResult();

			// This method makes no token comparison. It only checks whether EnsureBatch returned a
			// batch, so any refresh of the batch happens inside that call.
			var batch = WorkItemUtility.EnsureBatch(Cluster, batchId, userToken);
			if (batch != null)
			{
				// This is the only place in these methods where State is set explicitly. The other
				// methods leave State at the default of a new result.
				returnValue.State = OperationResultState.Success;
			}
			else
			{
				returnValue.ResultMessages.Add(LogError(requestId, new OperationResultMessage() { MessageRaw = @"Failed to refresh timeout on Batch cache.", State = OperationResultState.Fail }));
			}

			return returnValue;
		}

		#endregion

		#region Workflow

		/// <summary>
		/// Get a list of workflows without their activities
		/// </summary>
		/// <returns>List of workflows</returns>
		public CoreServiceTypes.Common.DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess[]> GetWorkflowLite(Guid? id, string name, int? version, bool? includePending)
		{
			var requestId = Guid.NewGuid();
			LogWebServiceCall(requestId, Guid.Empty, nameof(GetWorkflowLite), id, name, version, includePending);
			var methodResult = new CoreServiceTypes.Common.DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess[]>();
			try
			{
				// The payload is copied into a list, so a null Payload throws
				// ArgumentNullException, which is reported below as a Fail message. Activities is
				// then nulled on each returned element so the response carries only the workflow
				// headers.
				var returnValue = ActivityProcessLogic.Get(Cluster, id, name, version, includePending).Payload.ToList();
				for (var i = 0; i < returnValue.Count; i++)
					returnValue[i].Activities = null;
				methodResult.Data = returnValue.ToArray();
			}
			catch (Exception e)
			{
				methodResult.ResultMessages.Add(LogException(requestId, new OperationResultMessage() { MessageRaw = e.ToString(), State = OperationResultState.Fail }));
			}

			return methodResult;
		}
		#endregion

		#region Jobs Maintenance

		public DataOperationResult<Capture.Core.Data.Api.Jobs.ScheduledJob[]> SearchScheduledJobs(string name, string displayName, int? lockedWorkerId, int? status, Guid? jobInstanceId,
			DateTime? lastRuntimeFrom,
			DateTime? lastRuntimeTo,
			DateTime? nextRuntimeFrom,
			DateTime? nextRuntimeTo,
			bool? systemCreated,
			string orderByColumn,
			string orderByDirection,
			int? pageSize,
			int? pageNumber)
		{

			var requestId = Guid.NewGuid();
			// Only the method name is logged here, not the search filters.
			LogWebServiceCall(requestId, Guid.Empty, nameof(SearchScheduledJobs));
			var methodResult = new DataOperationResult<Capture.Core.Data.Api.Jobs.ScheduledJob[]>();
			try
			{
				// Every filter, ordering and paging argument is passed through unchanged. Null
				// values are handed to Search as they are.
				var returnValue = Capture.Core.Data.Jobs.ScheduledJobLogic.Search(
					Cluster,
					name,
					displayName,
					lockedWorkerId,
					status,
					jobInstanceId,
					lastRuntimeFrom,
					lastRuntimeTo,
					nextRuntimeFrom,
					nextRuntimeTo,
					systemCreated,
					orderByColumn,
					orderByDirection,
					pageSize,
					pageNumber).Payload.ToList();
				methodResult.Data = returnValue.ToArray();
			}
			catch (Exception e)
			{
				methodResult.ResultMessages.Add(LogException(requestId, new OperationResultMessage() { MessageRaw = e.ToString(), State = OperationResultState.Fail }));
			}

			return methodResult;
		}

		/// <summary>
		/// This method takes the same arguments as SearchScheduledJobs, including ordering and
		/// paging, and forwards all of them. That keeps the count filtered the same way as the
		/// search; whether paging affects the count is decided inside SearchCount.
		/// </summary>
		public DataOperationResult<int> SearchScheduledJobsCount(string name, string displayName, int? lockedWorkerId, int? status, Guid? jobInstanceId,
						DateTime? lastRuntimeFrom,
						DateTime? lastRuntimeTo,
						DateTime? nextRuntimeFrom,
						DateTime? nextRuntimeTo,
						bool? systemCreated,
						string orderByColumn,
						string orderByDirection,
						int? pageSize,
						int? pageNumber
						)
		{

			var requestId = Guid.NewGuid();
			LogWebServiceCall(requestId, Guid.Empty, nameof(SearchScheduledJobsCount));
			// If SearchCount throws, Data stays at 0. Callers must check ResultMessages rather
			// than read 0 as "no matches".
			var methodResult = new DataOperationResult<int>();
			try
			{
				var returnValue = Capture.Core.Data.Jobs.ScheduledJobLogic.SearchCount(
					Cluster,
					 name,
					 displayName,
					 lockedWorkerId,
					 status,
					 jobInstanceId,
					 lastRuntimeFrom,
					 lastRuntimeTo,
					 nextRuntimeFrom,
					 nextRuntimeTo,
					 systemCreated,
					 orderByColumn,
					 orderByDirection,
					 pageSize,
					 pageNumber).Payload;
				methodResult.Data = returnValue;
			}
			catch (Exception e)
			{
				methodResult.ResultMessages.Add(LogException(requestId, new OperationResultMessage() { MessageRaw = e.ToString(), State = OperationResultState.Fail }));
			}

			return methodResult;
		}

		#endregion

		#region Work Queue

		public DataOperationResult<int> SearchWorkQueueCount(
				int? userId,
				int? workerId,
				Guid? stepId,
				Guid? roleId,
				DateTime? dueDateFrom,
				DateTime? dueDateTo,
				ItemStatus? status,
				WorkItemType? workItemType,
				Guid? itemId,
				bool? stepActive,
				bool? suspended,
				Guid? holdId,
				HoldStatus? holdStatus,
				DateTime? workerTimestampFrom,
				DateTime? workerLockTimestampTo,
				string userToken,
				string activityName,
				string activityProcessName)

		{

			var requestId = Guid.NewGuid();
			LogWebServiceCall(requestId, Guid.Empty, nameof(SearchWorkQueueCount));
			var methodResult = new DataOperationResult<int>();
			try
			{
				// The third value after Cluster is always null, because this method has no
				// parameter for it. All other filters pass through unchanged.
				var returnValue = WorkQueueLogic.SearchCount(
					Cluster,
					userId,
					workerId,
					null,
					stepId,
					roleId,
					dueDateFrom,
					dueDateTo,
					status,
					workItemType,
					itemId,
					stepActive,
					suspended,
					holdId,
					holdStatus,
					workerTimestampFrom,
					workerLockTimestampTo,
					userToken,
					activityName,
					activityProcessName).Payload;
				methodResult.Data = returnValue;
			}
			catch (Exception e)
			{
				methodResult.ResultMessages.Add(LogException(requestId, new OperationResultMessage() { MessageRaw = e.ToString(), State = OperationResultState.Fail }));
			}

			return methodResult;
		}

		/// <summary>
		/// Get work queue items
		/// </summary>
		/// <returns>List of work queue items</returns>
		public DataOperationResult<WorkQueue[]> GetWorkQueue(Guid? workItemId = null)
		{
			var requestId = Guid.NewGuid();
			LogWebServiceCall(requestId, Guid.Empty, nameof(GetWorkQueue));
			var methodResult = new DataOperationResult<WorkQueue[]>();
			try
			{
				// The second argument is always null here. A null workItemId is forwarded as
				// given.
				var returnValue = WorkQueueLogic.Get(Cluster, null, workItemId);
				methodResult.Data = returnValue.Payload;
			}
			catch (Exception e)
			{
				methodResult.ResultMessages.Add(LogException(requestId, new OperationResultMessage() { MessageRaw = e.ToString(), State = OperationResultState.Fail }));
			}

			return methodResult;
		}
		#endregion

		#region System

		/// <summary>
		/// Sync the Config in cache on the server. 
		/// </summary>
		/// <returns>Success or failure</returns>
		public CoreServiceTypes.Common.OperationResult SyncConfig()
		{
			var clusterResult = new CoreServiceTypes.Common.OperationResult();

			// SyncConfig builds a new Cluster from the core connection string, the existing event
			// router and logger, and a false flag, then replaces the field. Any exception reaches
			// the caller, and the returned result is always empty.
			Cluster = new Cluster(new CoreDB(Sql.GetCoreConnectionString()), _eventRouter, _logger, false);
			return clusterResult;
		}
		/// <summary>
		/// Convert a list to string
		/// </summary>
		/// <typeparam name="T">Any Type</typeparam>
		/// <param name="list">List of the given type</param>
		/// <returns>string with all the items in the list</returns>
		public string GetStringFromList<T>(List<T> list)
		{
			// Each item is converted with ToString and prefixed by one space, so [1, 2] gives " 1
			// 2". An empty list returns "", and a null list throws when the foreach starts.
			var returnString = "";
			foreach (var listType in list)
			{
				returnString += " " + listType;
			}
			return returnString;
		}

		/// <summary>
		/// Convert a dictionary to string
		/// </summary>
		/// <typeparam name="T">Any Type</typeparam>
		/// <typeparam name="K">Any Type</typeparam>
		/// <param name="list">Dictionary of a certain type</param>
		/// <returns>string with all the items in the Dictionary</returns>
		public string GetStringFromDictionary<T, K>(Dictionary<T, K> list)
		{
			// Each pair is written as " key:value ", with a space on both sides, so {a:1, b:2}
			// gives " a:1  b:2 " with two spaces between pairs. An empty dictionary returns "".
			var returnString = "";
			foreach (var dictionary in list)
			{
				returnString += $" {dictionary.Key}:{dictionary.Value} ";
			}
			return returnString;
		}
		#endregion
		#endregion
	}
}
