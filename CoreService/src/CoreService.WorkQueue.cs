/*
 * Adds work-queue entry points to the partial CoreService class, plus one result envelope per
 * job-schedule, job-script and scheduled-job command. Each work-queue method passes its arguments,
 * with this instance's Cluster in front, to Capture.Core.DataLayer.WorkQueueLogic and wraps what
 * comes back in a result object. Each envelope class holds a typed DataOperationResult payload
 * next to a fixed CommandName. Through ICommandResult, a caller can read the payload as the common
 * OperationResult type and check which command produced it, without knowing the concrete class.
 * The only state shared between calls is the two static fields on CoreService.
 */
using System;
using Batch.CYRIRIO;
using Autofac;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Utility;
using ICluster = Capture.Core.Data.Contracts.Configuration.ICluster;
using KL.PubSub;
using KL.PubSub.Contracts;
using KL.PubSub.NATS;
using KL.Service.Registration;
using KL.Service.Registration.Extensions;
using KL.Service.Registration.Contracts;
using KL.Service.Registration.Selectors;
using Microsoft.Extensions.Logging.Abstractions;
using EVVIVO.Events;
using EVVIVO.Events.Contracts;
using CoreServiceTypes.Common;
using Capture.Core.Data.Api.WorkItems;
using Capture.Core.Data.Api;
using Capture.Core.Data.Api.Configuration;
using EVVIVO.Logging.Contracts;
using EVVIVO.Logging;
using CoreServiceTypes;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data;
using DispatchLayer;
using DispatchLayer.DRAROLIO;

namespace CoreService
{
    public partial class CoreService : ICoreService
    {
        /// <summary>
        /// Passes every argument to WorkQueueLogic.Set unchanged and in the same order, with this
        /// instance's Cluster added first. The parameters form three runs: values ending in Set,
        /// filters ending in Where (the due date filter is a From and To pair), and a trailing
        /// group of lock, deletion and hold values followed by batchNameSet. Nothing is checked or
        /// defaulted here, so a null reaches Set as it is.
        /// </summary>
        public DataOperationResult<bool> SetWorkQueue(
            int? userIdSet,
            int? workerIdSet, int? cacheDatabaseIdSet, Guid? stepIdSet, Guid? roleIdSet, DateTime? dueDateSet, ItemStatus? statusSet, WorkItemType? workItemTypeSet, int? cachePathIdSet, Guid? itemIdSet, bool? stepActiveSet, bool? suspendedSet,
            int? userIdWhere,
            int? workerIdWhere, int? cacheDatabaseIdWhere, Guid? stepIdWhere, Guid? roleIdWhere, DateTime? dueDateFromWhere, DateTime? dueDateToWhere, ItemStatus? statusWhere, WorkItemType? workItemTypeWhere, int? cachePathIdWhere, Guid? itemIdWhere, bool? stepActiveWhere, bool? suspendedWhere, 
            DateTime? workerWorkerLockTimeStamp,
            DateTime? userLockTimeStamp, DateTime? scheduledDeletion, Guid? holdId, HoldStatus? holdStatus, DateTime? scheduledHoldVerification,
            string batchNameSet
            )
        {
            // Only the Payload of Set's result is kept, wrapped in a new
            // DataOperationResult<bool>. The call is positional, and many neighbouring parameters
            // share a type (several int?, Guid?, bool? and DateTime?). Swapping two of them here
            // or in the signature still compiles but sends a value into the wrong slot, so keep
            // this list and the method signature aligned whenever a parameter is added.
            return new DataOperationResult<bool>(Capture.Core.DataLayer.WorkQueueLogic.Set
                (
                    Cluster,
                    userIdSet,
                    workerIdSet, cacheDatabaseIdSet, stepIdSet, roleIdSet, dueDateSet, statusSet, workItemTypeSet, cachePathIdSet, itemIdSet, stepActiveSet, suspendedSet,
                    userIdWhere,
                    workerIdWhere, cacheDatabaseIdWhere, stepIdWhere, roleIdWhere, dueDateFromWhere, dueDateToWhere, statusWhere, workItemTypeWhere, cachePathIdWhere, itemIdWhere, stepActiveWhere, suspendedWhere,
                    workerWorkerLockTimeStamp,
                    userLockTimeStamp, scheduledDeletion, holdId, holdStatus, scheduledHoldVerification,
                    batchNameSet
                ).Payload);
        }
        /// <summary>
        /// Unlocks the work-queue item with the given itemId by calling WorkQueueLogic against this
        /// instance's Cluster.
        /// </summary>
        public OperationResult UnlockWorkQueue(Guid itemId)
        {
            // The second argument is passed as null and nothing the call returns is read. Any
            // exception it throws is not caught here and reaches the caller.
            Capture.Core.DataLayer.WorkQueueLogic.UnlockWorkQueueItem(Cluster, null, itemId);
            // A fresh OperationResult is returned whenever the call completes without throwing, so
            // the result carries nothing from the unlock itself.
            return new OperationResult();
        }
        /// <summary>
        /// Deletes the work-queue item with the given itemId through WorkQueueLogic, using the same
        /// pattern as UnlockWorkQueue.
        /// </summary>
        public OperationResult DeleteWorkQueue(Guid itemId)
        {
            // As with the unlock, the second argument is null, the return value is ignored and
            // exceptions propagate to the caller.
            Capture.Core.DataLayer.WorkQueueLogic.DeleteWorkQueueItem(Cluster, null, itemId);
            // The same default OperationResult is returned whether or not an item was actually
            // removed.
            return new OperationResult();
        }
        /// <summary>
        /// Because this is static, one lock object is shared by every CoreService instance in the
        /// process rather than one per instance. It is created once, when the type initialises.
        /// </summary>
        static object _clusterLock = new Object();
        /// <summary>
        /// Also static, so every instance sees the same value. It is set when the type initialises
        /// and after that holds whatever was last assigned to it.
        /// </summary>
        private static string _coreServiceName = "";
    }

    /// <summary>
    /// Envelope for the AddJobScheduleDailyByObject result. [Serializable] marks it for serializers
    /// that honour that attribute, which include fields such as the private _command. KnownType
    /// registers the class with DataContractSerializer for deserialization. Every class below has
    /// this same shape and differs only in its CommandName and payload type.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddJobScheduleDailyByObjectCommandResult))]
    public class AddJobScheduleDailyByObjectCommandResult : ICommandResult
    {
        /// <summary>
        /// Explicit interface member: through ICommandResult it returns the public OperationResult
        /// field, converted implicitly to the common OperationResult type. It reads the field on
        /// every access, so reassigning the field changes what the interface reports, and a null
        /// field gives null.
        /// </summary>
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// Reachable only through an ICommandResult reference. The setter can overwrite the tag
        /// after construction, so it need not keep its initial value.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        /// <summary>
        /// Set at construction to the command this envelope belongs to, which lets code holding
        /// only an ICommandResult tell which command produced the payload.
        /// </summary>
        private CommandName _command = CommandName.AddJobScheduleDailyByObject;
        /// <summary>
        /// Public field rather than a property. It holds the typed payload, here a single
        /// JobScheduleDaily, for callers that know the concrete class.
        /// </summary>
        public DataOperationResult<JobScheduleDaily> OperationResult;

        /// <summary>
        /// Stores the given result as it is, with no null check and no copy.
        /// </summary>
        public AddJobScheduleDailyByObjectCommandResult(DataOperationResult<JobScheduleDaily> AddJobScheduleDailyByObject)
        {
            OperationResult = AddJobScheduleDailyByObject;
        }
    }
    /// <summary>
    /// Has the same payload type as the ByObject variant above. Only the CommandName tag tells the
    /// two apart, so consumers must branch on Command rather than on the payload type.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddJobScheduleDailyByIdCommandResult))]
    public class AddJobScheduleDailyByIdCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.AddJobScheduleDailyById;
        public DataOperationResult<JobScheduleDaily> OperationResult;

        /// <summary>
        /// Takes the finished result, as each constructor here does. The parameter is named after
        /// the command it belongs to.
        /// </summary>
        public AddJobScheduleDailyByIdCommandResult(DataOperationResult<JobScheduleDaily> AddJobScheduleDailyById)
        {
            OperationResult = AddJobScheduleDailyById;
        }
    }
    /// <summary>
    /// Get envelopes hold an array of JobScheduleDaily, while the Add and Set envelopes hold a
    /// single item. An empty array is stored like any other.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetJobScheduleDailyByObjectCommandResult))]
    public class GetJobScheduleDailyByObjectCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.GetJobScheduleDailyByObject;
        /// <summary>
        /// Array payload. The field may hold zero, one or many schedules, exactly as the caller
        /// passed them in.
        /// </summary>
        public DataOperationResult<JobScheduleDaily[]> OperationResult;

        public GetJobScheduleDailyByObjectCommandResult(DataOperationResult<JobScheduleDaily[]> GetJobScheduleDailyByObject)
        {
            OperationResult = GetJobScheduleDailyByObject;
        }
    }
    /// <summary>
    /// Shares JobScheduleDaily[] with GetJobScheduleDailyByObjectCommandResult, so the value in
    /// _command is what distinguishes them.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetJobScheduleDailyByIdCommandResult))]
    public class GetJobScheduleDailyByIdCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.GetJobScheduleDailyById;
        public DataOperationResult<JobScheduleDaily[]> OperationResult;

        public GetJobScheduleDailyByIdCommandResult(DataOperationResult<JobScheduleDaily[]> GetJobScheduleDailyById)
        {
            OperationResult = GetJobScheduleDailyById;
        }
    }
    /// <summary>
    /// Set envelopes for daily schedules carry a single JobScheduleDaily, the same payload type as
    /// the Add envelopes.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScheduleDailyByObjectCommandResult))]
    public class SetJobScheduleDailyByObjectCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.SetJobScheduleDailyByObject;
        public DataOperationResult<JobScheduleDaily> OperationResult;

        public SetJobScheduleDailyByObjectCommandResult(DataOperationResult<JobScheduleDaily> SetJobScheduleDailyByObject)
        {
            OperationResult = SetJobScheduleDailyByObject;
        }
    }
    /// <summary>
    /// ById counterpart of SetJobScheduleDailyByObjectCommandResult, with an identical payload type
    /// and a different tag.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScheduleDailyByIdCommandResult))]
    public class SetJobScheduleDailyByIdCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.SetJobScheduleDailyById;
        public DataOperationResult<JobScheduleDaily> OperationResult;

        public SetJobScheduleDailyByIdCommandResult(DataOperationResult<JobScheduleDaily> SetJobScheduleDailyById)
        {
            OperationResult = SetJobScheduleDailyById;
        }
    }
    /// <summary>
    /// Remove envelopes carry only a bool payload, not the removed schedule.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemoveJobScheduleDailyByObjectCommandResult))]
    public class RemoveJobScheduleDailyByObjectCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.RemoveJobScheduleDailyByObject;
        public DataOperationResult<bool> OperationResult;

        public RemoveJobScheduleDailyByObjectCommandResult(DataOperationResult<bool> RemoveJobScheduleDailyByObject)
        {
            OperationResult = RemoveJobScheduleDailyByObject;
        }
    }
    /// <summary>
    /// Same bool payload as the ByObject remove envelope; only the tag differs.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemoveJobScheduleDailyByIdCommandResult))]
    public class RemoveJobScheduleDailyByIdCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.RemoveJobScheduleDailyById;
        public DataOperationResult<bool> OperationResult;

        public RemoveJobScheduleDailyByIdCommandResult(DataOperationResult<bool> RemoveJobScheduleDailyById)
        {
            OperationResult = RemoveJobScheduleDailyById;
        }
    }
    /// <summary>
    /// Envelope for a JobSchedule rather than a JobScheduleDaily. Unlike the daily schedule
    /// envelopes, its command name has no ByObject or ById suffix.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddJobScheduleCommandResult))]
    public class AddJobScheduleCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.AddJobSchedule;
        /// <summary>
        /// A single JobSchedule, so Add and Set for this entity share one payload type.
        /// </summary>
        public DataOperationResult<JobSchedule> OperationResult;

        public AddJobScheduleCommandResult(DataOperationResult<JobSchedule> AddJobSchedule)
        {
            OperationResult = AddJobSchedule;
        }
    }
    /// <summary>
    /// Holds a JobSchedule array, the same pattern as the daily Get envelopes.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetJobScheduleCommandResult))]
    public class GetJobScheduleCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.GetJobSchedule;
        public DataOperationResult<JobSchedule[]> OperationResult;

        public GetJobScheduleCommandResult(DataOperationResult<JobSchedule[]> GetJobSchedule)
        {
            OperationResult = GetJobSchedule;
        }
    }
    /// <summary>
    /// Set for JobSchedule returns the object itself, as its daily counterpart does.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScheduleByObjectCommandResult))]
    public class SetJobScheduleByObjectCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.SetJobScheduleByObject;
        public DataOperationResult<JobSchedule> OperationResult;

        public SetJobScheduleByObjectCommandResult(DataOperationResult<JobSchedule> SetJobScheduleByObject)
        {
            OperationResult = SetJobScheduleByObject;
        }
    }
    /// <summary>
    /// ById pair of SetJobScheduleByObjectCommandResult; the payload types match.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScheduleByIdCommandResult))]
    public class SetJobScheduleByIdCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.SetJobScheduleById;
        public DataOperationResult<JobSchedule> OperationResult;

        public SetJobScheduleByIdCommandResult(DataOperationResult<JobSchedule> SetJobScheduleById)
        {
            OperationResult = SetJobScheduleById;
        }
    }
    /// <summary>
    /// Remove for JobSchedule carries only a bool, matching the daily Remove envelopes.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemoveJobScheduleByObjectCommandResult))]
    public class RemoveJobScheduleByObjectCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.RemoveJobScheduleByObject;
        public DataOperationResult<bool> OperationResult;

        public RemoveJobScheduleByObjectCommandResult(DataOperationResult<bool> RemoveJobScheduleByObject)
        {
            OperationResult = RemoveJobScheduleByObject;
        }
    }
    /// <summary>
    /// ById pair of RemoveJobScheduleByObjectCommandResult, again told apart only by its tag.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemoveJobScheduleByIdCommandResult))]
    public class RemoveJobScheduleByIdCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.RemoveJobScheduleById;
        public DataOperationResult<bool> OperationResult;

        public RemoveJobScheduleByIdCommandResult(DataOperationResult<bool> RemoveJobScheduleById)
        {
            OperationResult = RemoveJobScheduleById;
        }
    }
    /// <summary>
    /// Both Add job-script envelopes carry a JobScript. The SerializedParameter and Parameter
    /// variants differ only in their CommandName.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddJobScriptSerializedParameterCommandResult))]
    public class AddJobScriptSerializedParameterCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.AddJobScriptSerializedParameter;
        public DataOperationResult<JobScript> OperationResult;

        public AddJobScriptSerializedParameterCommandResult(DataOperationResult<JobScript> AddJobScriptSerializedParameter)
        {
            OperationResult = AddJobScriptSerializedParameter;
        }
    }
    /// <summary>
    /// Same JobScript payload as the serialized-parameter variant above.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddJobScriptParameterCommandResult))]
    public class AddJobScriptParameterCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.AddJobScriptParameter;
        public DataOperationResult<JobScript> OperationResult;

        public AddJobScriptParameterCommandResult(DataOperationResult<JobScript> AddJobScriptParameter)
        {
            OperationResult = AddJobScriptParameter;
        }
    }
    /// <summary>
    /// Holds an array of JobScript for the Get command, which has no ByObject or ById split.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetJobScriptCommandResult))]
    public class GetJobScriptCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.GetJobScript;
        public DataOperationResult<JobScript[]> OperationResult;

    /// <summary>
    /// Stores the array as given, with no check for null or empty.
    /// </summary>
    public GetJobScriptCommandResult(DataOperationResult<JobScript[]> GetJobScript)
        {
            OperationResult = GetJobScript;
        }
    }
    /// <summary>
    /// Set job-script envelopes carry a bool rather than the updated JobScript, unlike the Set
    /// envelopes for schedules and scheduled jobs, which return the object.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScriptByObjectCommandResult))]
    public class SetJobScriptByObjectCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.SetJobScriptByObject;
        public DataOperationResult<bool> OperationResult;

        public SetJobScriptByObjectCommandResult(DataOperationResult<bool> SetJobScriptByObject)
        {
            OperationResult = SetJobScriptByObject;
        }
    }
    /// <summary>
    /// ById variant of the bool-returning SetJobScript envelope.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScriptByIdCommandResult))]
    public class SetJobScriptByIdCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.SetJobScriptById;
        public DataOperationResult<bool> OperationResult;

        public SetJobScriptByIdCommandResult(DataOperationResult<bool> SetJobScriptById)
        {
            OperationResult = SetJobScriptById;
        }
    }
    /// <summary>
    /// Also carries a bool. Its tag separates it from SetJobScriptParameter, whose payload type is
    /// the same.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScriptSerializedParameterCommandResult))]
    public class SetJobScriptSerializedParameterCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.SetJobScriptSerializedParameter;
        public DataOperationResult<bool> OperationResult;

        public SetJobScriptSerializedParameterCommandResult(DataOperationResult<bool> SetJobScriptSerializedParameter)
        {
            OperationResult = SetJobScriptSerializedParameter;
        }
    }
    /// <summary>
    /// Bool payload, shared with the three other Set job-script envelopes, so only _command
    /// identifies it.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetJobScriptParameterCommandResult))]
    public class SetJobScriptParameterCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.SetJobScriptParameter;
        public DataOperationResult<bool> OperationResult;

        public SetJobScriptParameterCommandResult(DataOperationResult<bool> SetJobScriptParameter)
        {
            OperationResult = SetJobScriptParameter;
        }
    }
    /// <summary>
    /// Remove for JobScript carries a bool, like every Remove envelope in this file.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemoveJobScriptByObjectCommandResult))]
    public class RemoveJobScriptByObjectCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.RemoveJobScriptByObject;
        public DataOperationResult<bool> OperationResult;

        public RemoveJobScriptByObjectCommandResult(DataOperationResult<bool> RemoveJobScriptByObject)
        {
            OperationResult = RemoveJobScriptByObject;
        }
    }
    /// <summary>
    /// ById pair of RemoveJobScriptByObjectCommandResult.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemoveJobScriptByIdCommandResult))]
    public class RemoveJobScriptByIdCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.RemoveJobScriptById;
        public DataOperationResult<bool> OperationResult;

        public RemoveJobScriptByIdCommandResult(DataOperationResult<bool> RemoveJobScriptById)
        {
            OperationResult = RemoveJobScriptById;
        }
    }
    /// <summary>
    /// Add envelopes for ScheduledJob carry the single ScheduledJob object.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddScheduledJobByObjectCommandResult))]
    public class AddScheduledJobByObjectCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.AddScheduledJobByObject;
        public DataOperationResult<ScheduledJob> OperationResult;

        public AddScheduledJobByObjectCommandResult(DataOperationResult<ScheduledJob> AddScheduledJobByObject)
        {
            OperationResult = AddScheduledJobByObject;
        }
    }
    /// <summary>
    /// Same payload type as AddScheduledJobByObjectCommandResult; the tag distinguishes them.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddScheduledJobByIdCommandResult))]
    public class AddScheduledJobByIdCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.AddScheduledJobById;
        public DataOperationResult<ScheduledJob> OperationResult;

        public AddScheduledJobByIdCommandResult(DataOperationResult<ScheduledJob> AddScheduledJobById)
        {
            OperationResult = AddScheduledJobById;
        }
    }
    /// <summary>
    /// The Get variant for ScheduledJob holds an array of ScheduledJob.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetScheduledJobByObjectCommandResult))]
    public class GetScheduledJobByObjectCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.GetScheduledJobByObject;
        public DataOperationResult<ScheduledJob[]> OperationResult;

        public GetScheduledJobByObjectCommandResult(DataOperationResult<ScheduledJob[]> GetScheduledJobByObject)
        {
            OperationResult = GetScheduledJobByObject;
        }
    }
    /// <summary>
    /// Array payload shared with GetScheduledJobByObjectCommandResult.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetScheduledJobByIdCommandResult))]
    public class GetScheduledJobByIdCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.GetScheduledJobById;
        public DataOperationResult<ScheduledJob[]> OperationResult;

        public GetScheduledJobByIdCommandResult(DataOperationResult<ScheduledJob[]> GetScheduledJobById)
        {
            OperationResult = GetScheduledJobById;
        }
    }
    /// <summary>
    /// Set for ScheduledJob returns a single ScheduledJob, like the schedule Set envelopes rather
    /// than the bool-returning job-script ones.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetScheduledJobByObjectCommandResult))]
    public class SetScheduledJobByObjectCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.SetScheduledJobByObject;
        public DataOperationResult<ScheduledJob> OperationResult;

        public SetScheduledJobByObjectCommandResult(DataOperationResult<ScheduledJob> SetScheduledJobByObject)
        {
            OperationResult = SetScheduledJobByObject;
        }
    }
    /// <summary>
    /// ById pair of SetScheduledJobByObjectCommandResult, sharing its ScheduledJob payload.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.KnownType(typeof(SetScheduledJobByIdCommandResult))]
    public class SetScheduledJobByIdCommandResult : ICommandResult
    {
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } }
        private CommandName _command = CommandName.SetScheduledJobById;
        /// <summary>
        /// As in every envelope here, this field and the value read through
        /// ICommandResult.OperationResult are the same object, so replacing one replaces both.
        /// </summary>
        public DataOperationResult<ScheduledJob> OperationResult;

        public SetScheduledJobByIdCommandResult(DataOperationResult<ScheduledJob> SetScheduledJobById)
        {
            OperationResult = SetScheduledJobById;
        }
    }
}
