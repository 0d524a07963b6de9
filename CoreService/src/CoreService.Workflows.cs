/*
 * Exposes workflow configuration as service operations: syncing a service endpoint, and managing
 * activity processes, their activities and job schedule intervals. Every method forwards its
 * arguments, together with the shared Cluster, to a matching Logic class and wraps the outcome in
 * a DataOperationResult. Most operations come in pairs: the ByObject variant passes the object
 * with a null id, and the ById variant passes a null object with the id. The Remove methods report
 * success as the negation of HasError on the logic result. All other methods pass on only its
 * Payload.
 */
using ApiGenerator.Contracts.Objects;
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.ServiceModel;
using System.Linq.Expressions;
using Capture.Core.Data.Configuration;
using CoreServiceTypes.Common;
using Capture.Core.Data.Contracts.Configuration;
using System.Web.Services.Description;
using Capture.Core.Data.Jobs;

namespace CoreService
{
    public partial class CoreService : ICoreService
    {
        #region Service Endpoint
        public DataOperationResult<bool> SyncServiceEndpointById(int? serviceEndpointId)
        {
            // The typed null casts give both arguments a static parameter type for the Sync call.
            // When serviceEndpointId has no value, null is passed; otherwise the int is converted
            // to ApiParameter<int>. Only Payload is returned to the caller.
            return new DataOperationResult<bool>(ServiceEndpointLogic.Sync(Cluster, (ApiParameter<Capture.Core.Data.Api.Configuration.ServiceEndpoint>)null, serviceEndpointId.HasValue ? (ApiParameter<int>)serviceEndpointId.Value : null).Payload);
        }
        #endregion Service Endpoint
        #region Activity Process

        /// <summary>
        /// All four arguments, including the optional specifiedGuid and workflowBaseID, are
        /// forwarded unchanged to ActivityProcessLogic.Add.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess> AddWorkflow(Guid? specifiedGuid, Guid? workflowBaseID, string name, WorkItemType workItemType)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess>(ActivityProcessLogic.Add(Cluster, specifiedGuid, workflowBaseID, name, workItemType).Payload);
        }

        /// <summary>
        /// Each filter is nullable and forwarded as given, so the caller decides which criteria are
        /// set. The payload is an array, since more than one activity process can match.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess[]> GetWorkflow(Guid? id, string name, int? version, bool? includePending)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess[]>(ActivityProcessLogic.Get(Cluster, id, name, version, includePending).Payload);
        }
        
        /// <summary>
        /// The object form leaves workflowId, firstStepId and workItemType null, so only the values
        /// carried on the workflow object are supplied.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess> SetWorkflowByObject(Capture.Core.Data.Api.Configuration.ActivityProcess workflow)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess>(ActivityProcessLogic.Set(Cluster, workflow, null, null, null).Payload);
        }

        /// <summary>
        /// Passes a null workflow object, so ActivityProcessLogic.Set gets the target only through
        /// workflowId, along with the optional first step and work item type.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess> SetWorkflowById(Guid? workflowId, Guid? firstStepId, WorkItemType? workItemType)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess>(ActivityProcessLogic.Set(Cluster, null, workflowId, firstStepId, workItemType).Payload);
        }

        /// <summary>
        /// Returns true exactly when the Remove result has no error; any payload from Remove is not
        /// returned. includeActivitys is forwarded as given.
        /// </summary>
        public DataOperationResult<bool> RemoveWorkflowByObject(Capture.Core.Data.Api.Configuration.ActivityProcess workflow, bool includeActivitys)
        {
            return new DataOperationResult<bool>(!ActivityProcessLogic.Remove(Cluster, workflow, null, includeActivitys).HasError());
        }

        /// <summary>
        /// Same as the object form, but identifies the process by workflowId and passes a null
        /// object.
        /// </summary>
        public DataOperationResult<bool> RemoveWorkflowById(Guid? workflowId, bool includeActivitys)
        {
            return new DataOperationResult<bool>(!ActivityProcessLogic.Remove(Cluster, null, workflowId, includeActivitys).HasError());
        }

        /// <summary>
        /// Passes the source object with a null id, plus the name for the copy and an optional id
        /// for it.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess> CopyWorkflowByObject(Capture.Core.Data.Api.Configuration.ActivityProcess workflowFrom, string copiedName, Guid? specifiedGuid)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess>(ActivityProcessLogic.Copy(Cluster, workflowFrom, null, copiedName, specifiedGuid).Payload);
        }

        /// <summary>
        /// Identifies the source process by workflowId instead of by object; copiedName and
        /// specifiedGuid are forwarded unchanged.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess> CopyWorkflowById(Guid? workflowId, string copiedName, Guid? specifiedGuid)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess>(ActivityProcessLogic.Copy(Cluster, null, workflowId, copiedName, specifiedGuid).Payload);
        }

        /// <summary>
        /// userToken is passed through unchanged to ActivityProcessLogic.CheckOut with the workflow
        /// object and a null id.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess> CheckOutWorkflowByObject(Capture.Core.Data.Api.Configuration.ActivityProcess workflow, string userToken)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess>(ActivityProcessLogic.CheckOut(Cluster, workflow, null, userToken).Payload);
        }

        /// <summary>
        /// Id form of check-out, with a null workflow object.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess> CheckOutWorkflowById(Guid? workflowId, string userToken)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess>(ActivityProcessLogic.CheckOut(Cluster, null, workflowId, userToken).Payload);
        }

        /// <summary>
        /// Forwards the optional updateInflight flag and inFlightStep activity with the checked-out
        /// object and userToken to ActivityProcessLogic.CheckIn.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess> CheckInWorkflowByObject(Capture.Core.Data.Api.Configuration.ActivityProcess workflowCheckedOut, string userToken, bool? updateInflight, Capture.Core.Data.Api.Configuration.Activity inFlightStep)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess>(ActivityProcessLogic.CheckIn(Cluster, workflowCheckedOut, null, userToken, updateInflight, inFlightStep).Payload);
        }

        /// <summary>
        /// Id form of check-in. updateInflight and inFlightStep are forwarded just as in the object
        /// form.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess> CheckInWorkflowById(Guid? workflowIdCheckedOut, string userToken, bool? updateInflight, Capture.Core.Data.Api.Configuration.Activity inFlightStep)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess>(ActivityProcessLogic.CheckIn(Cluster, null, workflowIdCheckedOut, userToken, updateInflight, inFlightStep).Payload);
        }

        /// <summary>
        /// Passes the checked-out object and userToken to ActivityProcessLogic.UndoCheckOut with a
        /// null id.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess> UndoCheckOutWorkflowByObject(Capture.Core.Data.Api.Configuration.ActivityProcess workflowCheckedOut, string userToken)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess>(ActivityProcessLogic.UndoCheckOut(Cluster, workflowCheckedOut, null, userToken).Payload);
        }

        /// <summary>
        /// Id form of undo check-out, with a null workflow object.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess> UndoCheckOutWorkflowById(Guid? workflowId, string userToken)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityProcess>(ActivityProcessLogic.UndoCheckOut(Cluster, null, workflowId, userToken).Payload);
        }
        #endregion
        #region Activity
        /// <summary>
        /// Arguments go to ActivityLogic.Add in this order: next-activity ids, retryCount,
        /// definitionID, ActivityParameters, routingExpression, metaData. This differs from the
        /// order SetActivityById uses, so keep the positions aligned when editing either call.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.Activity> AddActivityByObject(Capture.Core.Data.Api.Configuration.ActivityProcess workflow, Guid? specifiedGuid, Guid? PositiveNextActivity, Guid? NegativeNextActivity, short retryCount, Guid definitionID, string ActivityParameters, string routingExpression, Guid? breakoutWorkflowId, string metaData)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.Activity>(ActivityLogic.Add(Cluster, workflow, null, specifiedGuid, PositiveNextActivity, NegativeNextActivity, retryCount, definitionID, ActivityParameters, routingExpression, metaData).Payload);
        }

        /// <summary>
        /// Same call as the object form, with the owning process named by workflowId and a null
        /// workflow object.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.Activity> AddActivityById(Guid? workflowId, Guid? specifiedGuid, Guid? PositiveNextActivity, Guid? NegativeNextActivity, short retryCount, Guid definitionID, string ActivityParameters, string routingExpression, Guid? breakoutWorkflowId, string metaData)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.Activity>(ActivityLogic.Add(Cluster, null, workflowId, specifiedGuid, PositiveNextActivity, NegativeNextActivity, retryCount, definitionID, ActivityParameters, routingExpression, metaData).Payload);
        }
                
        /// <summary>
        /// Looks up activities within the given process, optionally narrowed by name and id. An
        /// array is returned because several can match.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.Activity[]> GetActivityByObject(Capture.Core.Data.Api.Configuration.ActivityProcess workflow, string name, Guid? id)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.Activity[]>(ActivityLogic.Get(Cluster, workflow, null, name, id).Payload);
        }

        /// <summary>
        /// Id form of the activity lookup. name and id are forwarded as optional filters.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.Activity[]> GetActivityById(Guid? workflowId, string name, Guid? id)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.Activity[]>(ActivityLogic.Get(Cluster, null, workflowId, name, id).Payload);
        }

        /// <summary>
        /// All eight field arguments are null, so ActivityLogic.Set receives only the values
        /// carried on the Activity object.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.Activity> SetActivityByObject(Capture.Core.Data.Api.Configuration.Activity Activity)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.Activity>(ActivityLogic.Set(Cluster, Activity, null, null, null, null, null, null, null, null).Payload);
        }

        /// <summary>
        /// Set takes definitionID, retryCount, metaData, ActivityParameters and routingExpression
        /// in that order, after the two next-activity ids. Null arguments are forwarded as null.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Configuration.Activity> SetActivityById(Guid? ActivityId, Guid? PositiveNextActivity, Guid? NegativeNextActivity, Guid? definitionID, short? retryCount, string metaData, string ActivityParameters, string routingExpression)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Configuration.Activity>(ActivityLogic.Set(Cluster, null, ActivityId, PositiveNextActivity, NegativeNextActivity, definitionID, retryCount, metaData, ActivityParameters, routingExpression).Payload);
        }

        /// <summary>
        /// Returns true exactly when ActivityLogic.Remove reports no error.
        /// </summary>
        public DataOperationResult<bool> RemoveActivityByObject(Capture.Core.Data.Api.Configuration.Activity Activity)
        {
            return new DataOperationResult<bool>(!ActivityLogic.Remove(Cluster, Activity, null).HasError());
        }
        /// <summary>
        /// Id form of activity removal, with a null Activity object.
        /// </summary>
        public DataOperationResult<bool> RemoveActivityById(Guid? ActivityId)
        {
            return new DataOperationResult<bool>(!ActivityLogic.Remove(Cluster, null, ActivityId).HasError());
        }
        #endregion

        #region JobScheduleInterval
        /// <summary>
        /// interval is a non-nullable TimeSpan, so a value is always passed. specifiedId is an
        /// optional id forwarded as given.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Jobs.JobScheduleInterval> AddJobScheduleIntervalByObject(Capture.Core.Data.Api.Jobs.JobSchedule jobSchedule, System.TimeSpan interval, Guid? specifiedId)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Jobs.JobScheduleInterval>(JobScheduleIntervalLogic.Add(Cluster, jobSchedule, null, interval, specifiedId).Payload);
        }

        /// <summary>
        /// Identifies the schedule by jobScheduleId and passes a null schedule object.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Jobs.JobScheduleInterval> AddJobScheduleIntervalById(Guid? jobScheduleId, System.TimeSpan interval, Guid? specifiedId)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Jobs.JobScheduleInterval>(JobScheduleIntervalLogic.Add(Cluster, null, jobScheduleId, interval, specifiedId).Payload);
        }

        /// <summary>
        /// The last two arguments of JobScheduleIntervalLogic.Get are always null here, so no
        /// further filtering is requested beyond the schedule.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Jobs.JobScheduleInterval[]> GetJobScheduleIntervalByObject(Capture.Core.Data.Api.Jobs.JobSchedule jobSchedule)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Jobs.JobScheduleInterval[]>(JobScheduleIntervalLogic.Get(Cluster, jobSchedule, null, null, null).Payload);
        }
        /// <summary>
        /// Id form of the interval lookup. It passes the same two trailing nulls as the object
        /// form.
        /// </summary>
        public DataOperationResult<Capture.Core.Data.Api.Jobs.JobScheduleInterval[]> GetJobScheduleIntervalById(Guid? jobScheduleId)
        {
            return new DataOperationResult<Capture.Core.Data.Api.Jobs.JobScheduleInterval[]>(JobScheduleIntervalLogic.Get(Cluster, null, jobScheduleId, null, null).Payload);
        }
        #endregion
    }
}
