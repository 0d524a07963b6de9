/*
 * Declares the WCF service contract through which clients reach the core capture service: batches
 * and other work items, the work and manual queues, holds, workflows and their activities,
 * activity definitions, roles, workers, service endpoints, job scripts, job schedules, scheduled
 * jobs and the log. Each member carries OperationContract, and the contract itself holds no shared
 * state. Most operations return OperationResult, or DataOperationResult<T> when they also hand
 * back data. Many entities come in ByObject and ById pairs that reach one operation either from a
 * full object or from its key. The using aliases make Role, ServiceEndpoint, Batch, Hold and
 * ManualQueueItem resolve to the listed types rather than to same-named types in the other
 * imported namespaces.
 */
namespace CoreService
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using Capture.Core.Data.Api.Configuration;
    using Capture.Core.Data.Api.Jobs;
    using Capture.Core.Data.Api.WorkItems;
    using Capture.Core.Data.Configuration.Databases;
    using Capture.Core.Data.Contracts.Configuration;
    using Capture.Core.Data.Contracts.Jobs;
    using Capture.Core.Data.Contracts.WorkItems;
    using Capture.Core.Data.WorkItems;
    using Capture.Core.DataLayer;
    using CoreServiceTypes.Common;
    using Role = Capture.Core.Data.Api.Configuration.Role;
    using ServiceEndpoint = Capture.Core.Data.Api.Configuration.ServiceEndpoint;
    using Batch = Capture.Core.Data.Api.WorkItems.Batch;
    using Hold = Capture.Core.Data.Api.WorkItems.Hold;
    using ManualQueueItem = Capture.Core.Data.WorkItems.ManualQueueItem;

    /// <summary>
    /// ServiceContract exposes the interface as a WCF contract. ServiceKnownType makes WCF call the
    /// static GetKnownTypes method on CoreServiceKnownTypes to learn the extra types the serializer
    /// may meet. That matters because operations such as GetWorkItems and ProcessCommands declare
    /// interface types (IWorkItem, ICommandRequest, ICommandResult), which the serializer cannot
    /// map to concrete classes on its own. Default parameter values below are filled in by the C#
    /// compiler at the call site and are not part of the WSDL, so only callers compiled against
    /// this interface get them.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType("GetKnownTypes", typeof(CoreServiceKnownTypes))]
    public interface ICoreService
    {
        #region Logging
        #region Log Entries

        /// <summary>
        /// Inserts a log entry.
        /// </summary>
        /// <param name="entryDate">The entry date.</param>
        /// <param name="level">The level.</param>
        /// <param name="message">The message.</param>
        /// <param name="machineName">The Machine Name.</param>
        /// <param name="serviceName">The Service Name</param>
        /// <param name="serviceType">The Service Type</param>
        /// <param name="code">The Code</param>
        /// <param name="cluster">The Cluster where this service is running.</param>
        /// <returns>The result of the operation.</returns>
        [OperationContract]
        OperationResult InsertLogEntry(DateTime entryDate, string level, string message, string machineName, string serviceName, string serviceType, int code, string cluster);
        /// <summary>
        /// Takes the window as two DateTime values with no paging, so the whole range comes back as
        /// one List inside the result.
        /// </summary>
        [OperationContract]
        DataOperationResult<List<Capture.Core.Data.Api.Configuration.LogEntry>> GetLogs(DateTime startRange, DateTime endRange);
        #endregion
        #endregion
        #region Batch

        /// <summary>
        /// Commits the batch.
        /// </summary>
        /// <param name="batchId">The batch id.</param>
        /// <returns>OperationResult</returns>
        [OperationContract]
        OperationResult CommitBatch(Guid batchId, string userToken = null);

        
        /// <summary>
        /// Takes a batch id and a name and returns only an OperationResult, so the caller gets no
        /// work item object back and must read it with GetBatch or GetWorkItems if it needs the
        /// stored data.
        /// </summary>
        [OperationContract]
        OperationResult CreateWorkItem(Guid batchId, string batchName);

        /// <summary>
        /// Returns a plain OperationResult, so success or failure is all the caller learns;
        /// userToken is optional as in most batch calls.
        /// </summary>
        [OperationContract]
        OperationResult DeleteBatch(Guid batchId, string userToken = null);

        /// <summary>
        /// Gets the batch.
        /// </summary>
        /// <param name="batchId">Identifier of the batch.</param>
        /// <returns>DataOperationResult&lt;Batch&gt;.</returns>
        [OperationContract]
        DataOperationResult<Batch> GetBatch(Guid batchId, string userToken = null);

        /// <summary>
        /// All three filters are optional, so callers compiled against this interface can call
        /// GetBatches() with no arguments. The status filter is a single ItemStatus?, so one call
        /// can name one status, not a set.
        /// </summary>
        [OperationContract]
        DataOperationResult<List<Batch>> GetBatches(Guid? activityId = null, string userToken = null, ItemStatus? status = null);

        /// <summary>
        /// Takes no filter and returns List&lt;ActivityDefinition&gt;.
        /// </summary>
        [OperationContract]
        DataOperationResult<List<ActivityDefinition>> GetActivityDefinitions();

        /// <summary>
        /// Returns the same element type as GetActivityDefinitions, so a caller can't tell the two
        /// lists apart by type alone.
        /// </summary>
        [OperationContract]
        DataOperationResult<List<ActivityDefinition>> GetManualQueueDefinitions();

        /// <summary>
        /// The only input is an int named highestId, and the result is a dedicated ManualQueueDelta
        /// type rather than the ManualQueueItem[] that SearchManualQueue returns.
        /// </summary>
        [OperationContract]
        DataOperationResult<ManualQueueDelta> GetManualQueueDelta(int highestId);

        /// <summary>
        /// WorkItemType is the only filter that cannot be null, so every call must name a type.
        /// name defaults to an empty string rather than null, allVersions to false and version to
        /// null. Results come back typed as IWorkItem, so the known-type list on the interface must
        /// cover each concrete work item class the service sends, or serialization fails.
        /// </summary>
        [OperationContract]
        DataOperationResult<List<IWorkItem>> GetWorkItems(WorkItemType type, Guid? workItemId, string userToken, ItemStatus? status, Guid? activityId, string name = "", bool allVersions = false, int? version = null);

        /// <summary>
        /// Returns an array of WorkQueue rows; with no argument the id filter is null.
        /// </summary>
        [OperationContract]
        DataOperationResult<WorkQueue[]> GetWorkQueue(Guid? workItemId = null);

        /// <summary>
        /// lockWorker defaults to false. UnlockBatch mirrors this call with unlockWorker and
        /// unlockUser flags, and KeepBatchAlive takes the same batch id and token.
        /// </summary>
        [OperationContract]
        OperationResult LockBatch(Guid batchId, bool lockWorker = false, string userToken = null);

        /// <summary>
        /// Returns a bare bool instead of an OperationResult, so it carries no message. A transport
        /// failure reaches a WCF client as an exception, not as false.
        /// </summary>
        [OperationContract]
        bool Ping();

        /// <summary>
        /// Takes the whole Batch object, while SetBatch below takes the same object plus optional
        /// status, step, due date, hold and verification values.
        /// </summary>
        [OperationContract]
        OperationResult SaveBatch(Batch batch, string userToken = null);

        /// <summary>
        /// Unlike the other batch operations, StopBatch takes no userToken.
        /// </summary>
        [OperationContract]
        OperationResult StopBatch(Guid batchId);

        /// <summary>
        /// Every value after batch is optional and defaults to null, so a caller can name only the
        /// values it has, for example SetBatch(batch, status: s). holdId, holdStatus and
        /// scheduledHoldVerification use the same types as the hold filters of SearchWorkQueue.
        /// </summary>
        [OperationContract]
        OperationResult SetBatch(Batch batch, ItemStatus? status = null, Guid? stepId = null, DateTime? dueDate = null, string userToken = null, Guid? holdId = null, HoldStatus? holdStatus = null, DateTime? scheduledHoldVerification = null);

        /// <summary>
        /// Both arguments are required; userToken has no default here, unlike in GetBatch.
        /// </summary>
        [OperationContract]
        DataOperationResult<Batch> TryGetManualBatch(Guid batchId, string userToken);

        /// <summary>
        /// Unlocks the batch.
        /// </summary>
        /// <param name="batchId">The batch id.</param>
        /// <returns>OperationResult</returns>
        [OperationContract]
        OperationResult UnlockBatch(Guid batchId, bool unlockWorker = false, bool unlockUser = false, string userToken = null, bool adminUser = false);

        /// <summary>
        /// Takes the batch id and an optional userToken and returns only an OperationResult.
        /// </summary>
        [OperationContract]
        OperationResult KeepBatchAlive(Guid batchId, string userToken = null);

        #endregion

        /// <summary>
        /// Takes a list of interface-typed requests and returns a plain List&lt;ICommandResult&gt;
        /// rather than a DataOperationResult, so outcomes come back as result objects and not as
        /// one wrapper. Both interface types must resolve through the known-type list named on the
        /// interface. stopOnError is a required flag with no default.
        /// </summary>
        [OperationContract]
        List<ICommandResult> ProcessCommands(List<ICommandRequest> commands, bool stopOnError);

        /// <summary>
        /// Has the same parameter list and return type as GetWorkflow. None of the four nullable
        /// filters has a default, so each call must pass all four, even if only as null.
        /// </summary>
        [OperationContract]
        DataOperationResult<ActivityProcess[]> GetWorkflowLite(Guid? id, string name, int? version, bool? includePending);

        /// <summary>
        /// Returns a bare string with no result wrapper.
        /// </summary>
        [OperationContract]
        string GetVersion();

        /// <summary>
        /// Takes an array of step ids and returns the matching Activity list inside a
        /// DataOperationResult.
        /// </summary>
        [OperationContract]
        DataOperationResult<List<Activity>> GetActivities(Guid[] stepIds);

        /// <summary>
        /// Takes no arguments and reports only an OperationResult.
        /// </summary>
        [OperationContract]
        OperationResult SyncConfig();

        /// <summary>
        /// Takes fourteen parameters with no defaults, so callers pass null for filters they don't
        /// use. status is a plain int? here, not the ItemStatus? used by the work queue searches.
        /// Sorting is given as two strings, and pageSize and pageNumber select the page.
        /// </summary>
        [OperationContract]
        DataOperationResult<ScheduledJob[]> SearchScheduledJobs(string name, string displayName, int? lockedWorkerId, int? status, Guid? jobInstanceId, DateTime? lastRuntimeFrom,
            DateTime? lastRuntimeTo, DateTime? nextRuntimeFrom, DateTime? nextRuntimeTo, bool? systemCreated, string orderByColumn, string orderByDirection, int? pageSize, int? pageNumber);

        /// <summary>
        /// Has exactly the parameter list of SearchScheduledJobs, ordering and paging included, so
        /// a caller can forward one argument set to both calls; the total comes back as
        /// DataOperationResult&lt;int&gt;.
        /// </summary>
        [OperationContract]
        DataOperationResult<int> SearchScheduledJobsCount(string name, string displayName, int? lockedWorkerId, int? status, Guid? jobInstanceId, DateTime? lastRuntimeFrom, DateTime? lastRuntimeTo,
            DateTime? nextRuntimeFrom, DateTime? nextRuntimeTo, bool? systemCreated, string orderByColumn, string orderByDirection, int? pageSize, int? pageNumber);

        /// <summary>
        /// Its filters match SearchWorkQueue parameter for parameter and in the same order. It
        /// drops orderByColumn, orderByDirection, pageSize and pageNumber, so the count takes no
        /// page into account.
        /// </summary>
        [OperationContract]
        DataOperationResult<int> SearchWorkQueueCount(int? userId, int? workerId, Guid? stepId, Guid? roleId, DateTime? dueDateFrom, DateTime? dueDateTo, ItemStatus? status,
            WorkItemType? workItemType, Guid? itemId, bool? stepActive, bool? suspended, Guid? holdId, HoldStatus? holdStatus, DateTime? workerTimestampFrom, DateTime? workerLockTimestampTo, string userToken, string activityName, string activityProcessName);

        /// <summary>
        /// Returns an array of DatabaseInformation and takes no filter.
        /// </summary>
        [OperationContract]
        DataOperationResult<DatabaseInformation[]> GetDatabaseInformation();


        #region Configuration Schema

        #region Role

        #region ByDefinition
        /// <summary>
        /// The three default settings are nullable ints, name is a string, and the created Role
        /// comes back inside the result.
        /// </summary>
        [OperationContract]
        DataOperationResult<Role> AddRole(int? defaultWorkflowThreads, int? defaultPollingInterval, string name, int? defaultJobThreads);

        /// <summary>
        /// Both filters are nullable and the result is an array, so one call can return several
        /// roles.
        /// </summary>
        [OperationContract]
        DataOperationResult<Role[]> GetRole(Guid? id, string name);

        /// <summary>
        /// Takes a full Role and returns a Role, while RemoveRole returns
        /// DataOperationResult&lt;bool&gt;.
        /// </summary>
        [OperationContract]
        DataOperationResult<Role> SetRole(Role role);

        /// <summary>
        /// Takes the whole Role object; no by-id removal for roles appears in this contract.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> RemoveRole(Role role);
        #endregion
        #region ByIds

        #endregion
        #region Simple

        #endregion
        #endregion
        #region ServiceEndpoint

        #region ByDefinition
        /// <summary>
        /// Takes machine name, service name and temp directory as strings and returns the new
        /// ServiceEndpoint.
        /// </summary>
        [OperationContract]
        DataOperationResult<ServiceEndpoint> AddServiceEndpointExplicit(string machineName, string serviceName, string tempDirectory);

        /// <summary>
        /// Service endpoints are keyed by an int? id, unlike the Guid ids of roles and workflows.
        /// </summary>
        [OperationContract]
        DataOperationResult<ServiceEndpoint[]> GetServiceEndpoint(int? id, string machineName, string serviceName);

        [OperationContract]
        DataOperationResult<ServiceEndpoint> SetServiceEndpoint(ServiceEndpoint endpoint);

        /// <summary>
        /// Returns a plain OperationResult, while role and workflow removals return
        /// DataOperationResult&lt;bool&gt;.
        /// </summary>
        [OperationContract]
        OperationResult RemoveServiceEndpointServiceEndpoint(ServiceEndpoint endpoint);

        /// <summary>
        /// Takes serviceName before machineName, the reverse of AddServiceEndpointExplicit and
        /// GetServiceEndpoint. Both are strings, so swapped positional arguments compile without
        /// error; named arguments keep them apart.
        /// </summary>
        [OperationContract]
        OperationResult RemoveServiceEndpointServiceName(string serviceName, string machineName);
        #endregion
        #region ByIds

        #endregion
        #region Simple

        #endregion
        #endregion
        #region StepDefinition

        #region ByDefinition
        /// <summary>
        /// Matches AddStepDefinitionParameter except for the last argument: here the parameter
        /// definitions arrive as one serialized string instead of a List&lt;ParameterBase&gt;. The
        /// two need distinct names because a WCF contract can't hold two operations with the same
        /// name unless one is renamed.
        /// </summary>
        [OperationContract]
        DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityDefinition> AddStepDefinitionSerializedParameter(Guid? definitionBaseId, int version, string name, ActivityScope stepScope, ActivityType stepType, Guid? specifiedId, bool active, Guid roleId, string scriptBlock, string category, string initScript, bool useLegacy, string parameterDefinition);

        /// <summary>
        /// If callers send classes derived from ParameterBase in parametersList, those classes must
        /// be known to the serializer.
        /// </summary>
        [OperationContract]
        DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityDefinition> AddStepDefinitionParameter(Guid? definitionBaseId, int version, string name, ActivityScope stepScope, ActivityType stepType, Guid? specifiedId, bool active, Guid roleId, string scriptBlock, string category, string initScript, bool useLegacy, List<ParameterBase> parametersList);

        /// <summary>
        /// Filters by nullable id, by name and by an Activity object, and returns an array.
        /// </summary>
        [OperationContract]
        DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityDefinition[]> GetStepDefinition(Guid? id, string name, Activity Activity);


        /// <summary>
        /// Takes and returns a full ActivityDefinition, with the type written out by its full
        /// namespace.
        /// </summary>
        [OperationContract]
        DataOperationResult<Capture.Core.Data.Api.Configuration.ActivityDefinition> SetStepDefinition(Capture.Core.Data.Api.Configuration.ActivityDefinition stepDefinition);

        /// <summary>
        /// Returns only an OperationResult, unlike the activity and workflow removals, which return
        /// DataOperationResult&lt;bool&gt;.
        /// </summary>
        [OperationContract]
        OperationResult RemoveStepDefinition(Capture.Core.Data.Api.Configuration.ActivityDefinition stepDefinition);
        #endregion
        #region ByIds
         
        #endregion
        #region Simple

        #endregion
        #endregion
        #region Worker

        #region ByDefinition
        /// <summary>
        /// Takes a Role object rather than an id. Thread counts are short, so at most 32767, while
        /// the polling interval is an int. hoursToRun, machineName and serviceName are strings.
        /// </summary>
        [OperationContract]
        DataOperationResult<Worker> AddWorkerById(Role role, short workflowThreads, int pollingInterval, short jobThreads, string hoursToRun, string machineName, string serviceName);

        /// <summary>
        /// Worker lookups use an int? id plus machine and service name, the same key shape as
        /// GetServiceEndpoint.
        /// </summary>
        [OperationContract]
        DataOperationResult<Worker[]> GetWorker(int? id, string machineName, string serviceName);

        /// <summary>
        /// Takes and returns a whole Worker.
        /// </summary>
        [OperationContract]
        DataOperationResult<Worker> SetWorker(Worker worker);

        /// <summary>
        /// Returns only an OperationResult.
        /// </summary>
        [OperationContract]
        OperationResult RemoveWorker(Worker worker);

        /// <summary>
        /// waitForConfirmation is a bool? with no default, so callers must pass it, even as null.
        /// SyncWorkerById takes the same flag with an int? worker id instead of the object.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> SyncWorkerByObject(Worker worker, bool? waitForConfirmation);

        [OperationContract]
        DataOperationResult<bool> SyncWorkerById(int? workerId, bool? waitForConfirmation);

        /// <summary>
        /// Takes only an int? endpoint id and, unlike the worker syncs, no waitForConfirmation
        /// flag.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> SyncServiceEndpointById(int? serviceEndpointId);
        #endregion
        #region ByIds

        #endregion
        #region Simple

        #endregion
        #endregion
        #region Workflow

        #region ByDefinition
        /// <summary>
        /// specifiedGuid and workflowBaseID are nullable; workItemType is required.
        /// </summary>
        [OperationContract]
        DataOperationResult<ActivityProcess> AddWorkflow(Guid? specifiedGuid, Guid? workflowBaseID, string name, WorkItemType workItemType);

        /// <summary>
        /// Shares its parameter list and return type with GetWorkflowLite under a different
        /// operation name.
        /// </summary>
        [OperationContract]
        DataOperationResult<ActivityProcess[]> GetWorkflow(Guid? id, string name, int? version, bool? includePending);

        [OperationContract]
        DataOperationResult<ActivityProcess> SetWorkflowByObject(ActivityProcess workflow);

        /// <summary>
        /// Changes only the first step id and the work item type, both nullable.
        /// </summary>
        [OperationContract]
        DataOperationResult<ActivityProcess> SetWorkflowById(Guid? workflowId, Guid? firstStepId, WorkItemType? workItemType);

        /// <summary>
        /// includeActivitys is a required bool with no default, as in RemoveWorkflowById.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> RemoveWorkflowByObject(ActivityProcess workflow, bool includeActivitys);

        [OperationContract]
        DataOperationResult<bool> RemoveWorkflowById(Guid? workflowId, bool includeActivitys);

        /// <summary>
        /// copiedName names the copy, and specifiedGuid is optional.
        /// </summary>
        [OperationContract]
        DataOperationResult<ActivityProcess> CopyWorkflowByObject(ActivityProcess workflowFrom, string copiedName, Guid? specifiedGuid);

        [OperationContract]
        DataOperationResult<ActivityProcess> CopyWorkflowById(Guid? workflowId, string copiedName, Guid? specifiedGuid);

        /// <summary>
        /// Check-out, check-in and undo each come in ByObject and ById forms, and every one takes a
        /// userToken.
        /// </summary>
        [OperationContract]
        DataOperationResult<ActivityProcess> CheckOutWorkflowByObject(ActivityProcess workflow, string userToken);

        [OperationContract]
        DataOperationResult<ActivityProcess> CheckOutWorkflowById(Guid? workflowId, string userToken);


        /// <summary>
        /// updateInflight is a bool? and inFlightStep is an Activity object passed along with the
        /// check-in.
        /// </summary>
        [OperationContract]
        DataOperationResult<ActivityProcess> CheckInWorkflowByObject(ActivityProcess workflowCheckedOut, string userToken, bool? updateInflight, Activity inFlightStep);

        [OperationContract]
        DataOperationResult<ActivityProcess> CheckInWorkflowById(Guid? workflowIdCheckedOut, string userToken, bool? updateInflight, Activity inFlightStep);

        /// <summary>
        /// Takes the checked-out workflow and the token and returns an ActivityProcess.
        /// </summary>
        [OperationContract]
        DataOperationResult<ActivityProcess> UndoCheckOutWorkflowByObject(ActivityProcess workflowCheckedOut, string userToken);

        [OperationContract]
        DataOperationResult<ActivityProcess> UndoCheckOutWorkflowById(Guid? workflowId, string userToken);
        #endregion
        #region ByIds
        #endregion
        #region Simple
        #endregion
        #endregion
        #region Step

        #region ByDefinition
        /// <summary>
        /// Both next-activity ids are nullable, retryCount is a short, definitionID is required,
        /// and ActivityParameters, routingExpression and metaData travel as strings.
        /// </summary>
        [OperationContract]
        DataOperationResult<Activity> AddActivityByObject(ActivityProcess workflow, Guid? specifiedGuid, Guid? PositiveNextActivity, Guid? NegativeNextActivity, short retryCount, Guid definitionID, string ActivityParameters, string routingExpression, Guid? breakoutWorkflowId, string metaData);

        /// <summary>
        /// Matches AddActivityByObject but names the workflow by a Guid? instead of the object.
        /// </summary>
        [OperationContract]
        DataOperationResult<Activity> AddActivityById(Guid? workflowId, Guid? specifiedGuid, Guid? PositiveNextActivity, Guid? NegativeNextActivity, short retryCount, Guid definitionID, string ActivityParameters, string routingExpression, Guid? breakoutWorkflowId, string metaData);

        /// <summary>
        /// Filters by workflow, name and optional id, and returns an array.
        /// </summary>
        [OperationContract]
        DataOperationResult<Activity[]> GetActivityByObject(ActivityProcess workflow, string name, Guid? id);

        [OperationContract]
        DataOperationResult<Activity[]> GetActivityById(Guid? workflowId, string name, Guid? id);

        [OperationContract]
        DataOperationResult<Activity> SetActivityByObject(Activity Activity);

        /// <summary>
        /// Every value is nullable, including definitionID, which AddActivityById requires.
        /// </summary>
        [OperationContract]
        DataOperationResult<Activity> SetActivityById(Guid? ActivityId, Guid? PositiveNextActivity, Guid? NegativeNextActivity, Guid? definitionID, short? retryCount, string metaData, string ActivityParameters, string routingExpression);

        [OperationContract]
        DataOperationResult<bool> RemoveActivityByObject(Activity Activity);

        /// <summary>
        /// Takes a nullable activity id and returns DataOperationResult&lt;bool&gt;.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> RemoveActivityById(Guid? ActivityId);
        #endregion
        #region ByIds

        #endregion
        #region Simple

        #endregion
        #endregion
        #endregion
        #region Jobs
        #region JobScheduleInterval

        #region ByDefinition
        /// <summary>
        /// The interval is a TimeSpan, and specifiedId is optional.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobScheduleInterval> AddJobScheduleIntervalByObject(JobSchedule jobSchedule, TimeSpan interval, Guid? specifiedId);

        [OperationContract]
        DataOperationResult<JobScheduleInterval> AddJobScheduleIntervalById(Guid? jobScheduleId, TimeSpan interval, Guid? specifiedId);

        [OperationContract]
        DataOperationResult<JobScheduleInterval[]> GetJobScheduleIntervalByObject(JobSchedule jobSchedule);

        [OperationContract]
        DataOperationResult<JobScheduleInterval[]> GetJobScheduleIntervalById(Guid? jobScheduleId);

        [OperationContract]
        DataOperationResult<JobScheduleInterval> SetJobScheduleIntervalByObject(JobScheduleInterval jobScheduleInterval);

        /// <summary>
        /// Takes a nullable id and a nullable TimeSpan.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobScheduleInterval> SetJobScheduleIntervalById(Guid? id, TimeSpan? interval);

        /// <summary>
        /// The permanent flag is a required bool on every job schedule removal, in both forms.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> RemoveJobScheduleIntervalByObject(JobScheduleInterval jobScheduleInterval, bool permanent);

        [OperationContract]
        DataOperationResult<bool> RemoveJobScheduleIntervalById(Guid? id, bool permanent);
        #endregion
        #region ByIds
        #endregion
        #region Simple
        #endregion
        #endregion
        #region JobScheduleMonthly

        #region ByDefinition
        /// <summary>
        /// day is an int and lastDay a separate bool; both are required.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobScheduleMonthly> AddJobScheduleMonthlyByObject(JobSchedule jobSchedule, int day, bool lastDay, Guid? specifiedId);

        [OperationContract]
        DataOperationResult<JobScheduleMonthly> AddJobScheduleMonthlyById(Guid? jobScheduleId, int day, bool lastDay, Guid? specifiedId);

        [OperationContract]
        DataOperationResult<JobScheduleMonthly[]> GetJobScheduleMonthlyByObject(JobSchedule jobSchedule);

        [OperationContract]
        DataOperationResult<JobScheduleMonthly[]> GetJobScheduleMonthlyById(Guid? jobScheduleId);

        [OperationContract]
        DataOperationResult<JobScheduleMonthly> SetJobScheduleMonthlyByObject(JobScheduleMonthly jobScheduleMonthly);

        /// <summary>
        /// Every value after the id is nullable.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobScheduleMonthly> SetJobScheduleMonthlyById(Guid? id, int? day, bool? lastDay);

        [OperationContract]
        DataOperationResult<bool> RemoveJobScheduleMonthlyByObject(JobScheduleMonthly jobScheduleMonthly, bool permanent);

        [OperationContract]
        DataOperationResult<bool> RemoveJobScheduleMonthlyById(Guid? id, bool permanent);
        #endregion
        #region ByIds
        #endregion
        #region Simple
        #endregion
        #endregion
        #region JobScheduleWeekly

        #region ByDefinition
        /// <summary>
        /// The weekday is given with the Day type.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobScheduleWeekly> AddJobScheduleWeeklyByObject(JobSchedule jobSchedule, Day dayOfWeek, Guid? specifiedId);

        [OperationContract]
        DataOperationResult<JobScheduleWeekly> AddJobScheduleWeeklyById(Guid? jobScheduleId, Day dayOfWeek, Guid? specifiedId);

        [OperationContract]
        DataOperationResult<JobScheduleWeekly[]> GetJobScheduleWeeklyByObject(JobSchedule jobSchedule);

        [OperationContract]
        DataOperationResult<JobScheduleWeekly[]> GetJobScheduleWeeklyById(Guid? jobScheduleId);

        [OperationContract]
        DataOperationResult<JobScheduleWeekly> SetJobScheduleWeeklyByObject(JobScheduleWeekly jobScheduleWeekly);

        /// <summary>
        /// dayOfWeek is nullable here.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobScheduleWeekly> SetJobScheduleWeeklyById(Guid? id, Day? dayOfWeek);

        [OperationContract]
        DataOperationResult<bool> RemoveJobScheduleWeeklyByObject(JobScheduleWeekly jobScheduleWeekly, bool permanent);

        [OperationContract]
        DataOperationResult<bool> RemoveJobScheduleWeeklyById(Guid? id, bool permanent);
        #endregion
        #region ByIds
        #endregion
        #region Simple
        #endregion
        #endregion
        #region JobScheduleDaily

        #region ByDefinition
        /// <summary>
        /// Takes only the schedule and an optional id, while AddJobScheduleDailyById also takes a
        /// start and end window.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobScheduleDaily> AddJobScheduleDailyByObject(JobSchedule jobSchedule, Guid? specifiedId);

        /// <summary>
        /// The window can be given two ways, as startTime and endTime TimeSpans or as separate
        /// hour, minute and second ints. All of them are nullable.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobScheduleDaily> AddJobScheduleDailyById(Guid? jobScheduleId, TimeSpan? startTime, TimeSpan? endTime, int? startHour, int? startMinute, int? startSecond, int? endHour, int? endMinute, int? endSecond, Guid? specifiedId);

        /// <summary>
        /// includeDeleted is a bool? filter, as it is in GetJobScheduleDailyById.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobScheduleDaily[]> GetJobScheduleDailyByObject(JobSchedule jobSchedule, Guid? id, bool? includeDeleted);

        [OperationContract]
        DataOperationResult<JobScheduleDaily[]> GetJobScheduleDailyById(Guid? jobScheduleId, Guid? id, bool? includeDeleted);

        [OperationContract]
        DataOperationResult<JobScheduleDaily> SetJobScheduleDailyByObject(JobScheduleDaily jobScheduleDaily);

        /// <summary>
        /// Takes the same two forms of start and end times as AddJobScheduleDailyById.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobScheduleDaily> SetJobScheduleDailyById(Guid? id, TimeSpan? startTime, TimeSpan? endTime, int? startHour, int? startMinute, int? startSecond, int? endHour, int? endMinute, int? endSecond);

        [OperationContract]
        DataOperationResult<bool> RemoveJobScheduleDailyByObject(JobScheduleDaily jobScheduleDaily, bool permanent);

        [OperationContract]
        DataOperationResult<bool> RemoveJobScheduleDailyById(Guid? id, bool permanent);
        #endregion
        #region ByIds
        #endregion
        #region Simple
        #endregion
        #endregion
        #region JobSchedule

        #region ByDefinition
        /// <summary>
        /// description and systemCreated are optional; specifiedId is nullable.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobSchedule> AddJobSchedule(string name, string displayName, Guid? specifiedId, string description, bool? systemCreated);

        /// <summary>
        /// includeDeleted and includeSysCreated are nullable flags beside the id and name filters.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobSchedule[]> GetJobSchedule(Guid? id, string name, string displayName, bool? includeDeleted, bool? includeSysCreated);

        [OperationContract]
        DataOperationResult<JobSchedule> SetJobScheduleByObject(JobSchedule jobSchedule);

        /// <summary>
        /// Changes name and displayName for a schedule named by a nullable id.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobSchedule> SetJobScheduleById(Guid? jobScheduleId, string name, string displayName);

        [OperationContract]
        DataOperationResult<bool> RemoveJobScheduleByObject(JobSchedule jobSchedule, bool permanent);

        [OperationContract]
        DataOperationResult<bool> RemoveJobScheduleById(Guid? jobScheduleId, bool permanent);
        #endregion
        #region ByIds
        #endregion
        #region Simple
        #endregion
        #endregion
        #region JobScript
        /// <summary>
        /// Sits before the ByDefinition region but matches AddJobScriptParameter except that
        /// parameterDefinition is one string instead of a List&lt;ParameterBase&gt;.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobScript> AddJobScriptSerializedParameter(string name, string scriptBlock, string displayName, JobType jobType, JobScope jobScope, string parameterDefinition, bool isChildScript, bool useLegacy);
        #region ByDefinition
        [OperationContract]
        DataOperationResult<JobScript> AddJobScriptParameter(string name, string scriptBlock, string displayName, JobType jobType, JobScope jobScope, List<ParameterBase> parameterList, bool isChildScript, bool useLegacy);

        /// <summary>
        /// Filters by id, name and JobType?, and can include deleted scripts.
        /// </summary>
        [OperationContract]
        DataOperationResult<JobScript[]> GetJobScript(Guid? id, string name, bool? includeDeleted, JobType? jobType);

        /// <summary>
        /// Job script setters return DataOperationResult&lt;bool&gt;, not the updated object as the
        /// schedule setters do.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> SetJobScriptByObject(JobScript jobScript);

        /// <summary>
        /// Every value after the id is nullable.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> SetJobScriptById(Guid? id, string name, string displayName, string scriptBlock, JobType? jobType, JobScope? jobScope);

        [OperationContract]
        DataOperationResult<bool> SetJobScriptSerializedParameter();

        [OperationContract]
        DataOperationResult<bool> SetJobScriptParameter(List<ParameterBase> parameterList);

        /// <summary>
        /// Job script removals also take a required permanent flag.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> RemoveJobScriptByObject(JobScript jobScript, bool permanent);

        [OperationContract]
        DataOperationResult<bool> RemoveJobScriptById(Guid? id, bool permanent);
        #endregion
        #region ByIds

        #endregion
        #region Simple

        #endregion
        #endregion
        #region ScheduledJob

        #region ByDefinition
        /// <summary>
        /// Takes parameters both as a ParameterList object and as a parameters string. limiter is a
        /// string, and runNow, enabled and systemCreated are nullable flags.
        /// </summary>
        [OperationContract]
        DataOperationResult<ScheduledJob> AddScheduledJobByObject(JobScript jobScript, string name, JobSchedule jobSchedule, string displayName, DateTime? nextRuntime, bool? runNow, ParameterList parameterList, string parameters, string limiter, bool? enabled, Guid? specifiedId, bool? systemCreated);

        /// <summary>
        /// Matches AddScheduledJobByObject but names the script and schedule by nullable ids.
        /// </summary>
        [OperationContract]
        DataOperationResult<ScheduledJob> AddScheduledJobById(Guid? jobScriptId, Guid? jobScheduleId, string name, string displayName, DateTime? nextRuntime, bool? runNow, ParameterList parameterList, string parameters, string limiter, bool? enabled, Guid? specifiedId, bool? systemCreated);

        /// <summary>
        /// Filters by script, schedule, id, parameters and JobType?, and returns an array.
        /// </summary>
        [OperationContract]
        DataOperationResult<ScheduledJob[]> GetScheduledJobByObject(JobScript jobScript, JobSchedule jobSchedule, Guid? id, ParameterList parameterList, string parameters, JobType? type);

        [OperationContract]
        DataOperationResult<ScheduledJob[]> GetScheduledJobById(Guid? jobScriptId, Guid? jobScheduleId, Guid? id, ParameterList parameterList, string parameters, JobType? type);

        [OperationContract]
        DataOperationResult<ScheduledJob> SetScheduledJobByObject(ScheduledJob scheduledJob);

        /// <summary>
        /// Besides the values the add calls take, it can also set status and scriptBlock.
        /// </summary>
        [OperationContract]
        DataOperationResult<ScheduledJob> SetScheduledJobById(Guid? scheduledJobId, string displayName, DateTime? nextRuntime, bool? runNow, ParameterList parameterList, string parameters, string limiter, ItemStatus? status, bool? enabled, string scriptBlock, Guid? jobScheduleId, bool? systemCreated);

        /// <summary>
        /// Unlike schedule and script removals, scheduled job removal takes no permanent flag.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> RemoveScheduledJobByObject(ScheduledJob scheduledJob);

        [OperationContract]
        DataOperationResult<bool> RemoveScheduledJobById(Guid? scheduledJobId);

        /// <summary>
        /// Returns the ScheduledJob rather than a bool.
        /// </summary>
        [OperationContract]
        DataOperationResult<ScheduledJob> StopScheduledJobByObject(ScheduledJob scheduledJob);

        [OperationContract]
        DataOperationResult<ScheduledJob> StopScheduledJobById(Guid? scheduledJobId);

        #endregion
        #region ByIds

        #endregion
        #region Simple

        #endregion
        #endregion
        #endregion
        #region WorkItems
        #region Hold
        #region ByDefinition
        /// <summary>
        /// The verify and post scripts are strings, and the verify interval is a nullable TimeSpan.
        /// </summary>
        [OperationContract]
        DataOperationResult<Hold> AddHold(Guid? specifiedGuid, string name, string displayName, string verifyHoldScript, string postHoldScript, TimeSpan? holdVerifyInterval);

        /// <summary>
        /// All three filters are nullable or strings, and the result is an array.
        /// </summary>
        [OperationContract]
        DataOperationResult<Hold[]> GetHold(Guid? holdId, string name, string displayName);

        /// <summary>
        /// Takes the Hold object and the new values as separate arguments, so the object's values
        /// and the arguments can differ.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> SetHoldByObject(Hold hold, string displayName, string verifyHoldScript, string postHoldScript, TimeSpan? holdVerifyInterval);

        [OperationContract]
        DataOperationResult<bool> SetHoldById(Guid? holdId, string displayName, string verifyHoldScript, string postHoldScript, TimeSpan? holdVerifyInterval);

        /// <summary>
        /// Takes the whole Hold and returns DataOperationResult&lt;bool&gt;.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> RemoveHoldByObject(Hold hold);

        [OperationContract]
        DataOperationResult<bool> RemoveHoldById(Guid? holdId);

        /// <summary>
        /// Takes a Batch and returns a Batch; error and errorMessage are required.
        /// </summary>
        [OperationContract]
        DataOperationResult<Batch> ReleaseHoldByObject(Batch batch, bool error, string errorMessage);

        /// <summary>
        /// Matches ReleaseHoldByObject but names the batch by a nullable id.
        /// </summary>
        [OperationContract]
        DataOperationResult<Batch> ReleaseHoldById(Guid? batchId, bool error, string errorMessage);
        #endregion
        #region ByIds
        #endregion
        #region Simple
        #endregion
        #endregion
        #region ManualQueue

        #region ByDefinition

        /// <summary>
        /// All seven filters are nullable or strings and none has a default, so each call lists all
        /// of them.
        /// </summary>
        [OperationContract]
        DataOperationResult<ManualQueueItem[]> SearchManualQueue(Guid? itemId, Guid? stepDefinitionId, DateTime? entryDateFrom, DateTime? entryDateTo, int? userId, string displayField, Guid? stepId);

        /// <summary>
        /// Takes a plain Guid, so an id is always given.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> RemoveManualQueue(Guid itemId);
        #endregion

        #region ByIds

        #endregion

        #region Simple
        #endregion
        #endregion
        #region WorkItem

        #region ByDefinition

        /// <summary>
        /// The status is an ItemStatus? passed beside the WorkItem object.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> SetWorkItem(WorkItem workItem, ItemStatus? status);

        #endregion

        #region ByIds
        #endregion
        #region Simple
        #endregion
        #endregion

        #region WorkQueue

        #region ByDefinition

        /// <summary>
        /// Takes the same filters as SearchWorkQueueCount in the same order, followed by order
        /// column, direction and paging. Every parameter is nullable or a string with no default,
        /// so each call lists all twenty-two.
        /// </summary>
        [OperationContract]
        DataOperationResult<WorkQueue[]> SearchWorkQueue(int? userId, int? workerId, Guid? stepId, Guid? roleId, DateTime? dueDateFrom, DateTime? dueDateTo, ItemStatus? status,
            WorkItemType? workItemType, Guid? itemId, bool? stepActive, bool? suspended, Guid? holdId, HoldStatus? holdStatus, DateTime? workerTimestampFrom,
            DateTime? workerLockTimestampTo, string userToken, string activityName, string activityProcessName, string orderByColumn, string orderByDirection,
            int? pageSize, int? pageNumber);


        /// <summary>
        /// The parameters fall into two mirrored groups, names ending in Set and names ending in
        /// Where; dueDate is one value on the Set side and a from/to pair on the Where side. After
        /// them come seven values with no Where counterpart: two lock timestamps,
        /// scheduledDeletion, holdId, holdStatus, scheduledHoldVerification and batchNameSet. With
        /// 32 parameters and many of the same type side by side, swapped positions compile
        /// silently, so named arguments keep them apart.
        /// </summary>
        [OperationContract]
        DataOperationResult<bool> SetWorkQueue(int? userIdSet, int? workerIdSet, int? cacheDatabaseIdSet, Guid? stepIdSet, Guid? roleIdSet, DateTime? dueDateSet,
            ItemStatus? statusSet, WorkItemType? workItemTypeSet,
            int? cachePathIdSet, Guid? itemIdSet, bool? stepActiveSet, bool? suspendedSet,
            int? userIdWhere, int? workerIdWhere, int? cacheDatabaseIdWhere, Guid? stepIdWhere, Guid? roleIdWhere,
            DateTime? dueDateFromWhere, DateTime? dueDateToWhere, ItemStatus? statusWhere, WorkItemType? workItemTypeWhere,
            int? cachePathIdWhere, Guid? itemIdWhere, bool? stepActiveWhere, bool? suspendedWhere,
            DateTime? workerWorkerLockTimeStamp, DateTime? userLockTimeStamp, DateTime? scheduledDeletion, Guid? holdId, HoldStatus? holdStatus, DateTime? scheduledHoldVerification, string batchNameSet);


        /// <summary>
        /// Takes a plain Guid item id and returns an OperationResult, the same shape as
        /// DeleteWorkQueue.
        /// </summary>
        [OperationContract]
        OperationResult UnlockWorkQueue(Guid itemId);

        [OperationContract]
        OperationResult DeleteWorkQueue(Guid itemId);
        #endregion
        #region ByIds
        #endregion
        #region Simple
        #endregion
        #endregion
        #endregion
    }
}
