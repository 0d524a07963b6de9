/*
 * Wraps the result of each service command in a small serializable object that pairs that result
 * with the CommandName identifying the command. Every class follows one pattern: a public
 * OperationResult field keeps the typed result (a bool, a Guid, an entity, an array of entities,
 * or the untyped base result), and the constructor stores what it is given. Explicit
 * ICommandResult members expose that field as CoreServiceTypes.Common.OperationResult, together
 * with a command tag set by a field initializer. Code holding only ICommandResult can read the
 * outcome and the tag for any command, but must cast to the concrete class named by the tag to
 * reach the typed payload. The tag is a private per-instance field with a setter reachable through
 * the interface, so it is serialized with the object and can be changed after construction.
 */
using System;
using CoreServiceTypes.Common;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Api.WorkItems;

namespace CoreService
{
    using Batch = Capture.Core.Data.Api.WorkItems.Batch;
    /// <summary>
    /// Result of RemoveScheduledJobByObject, carrying a bool. The KnownType attribute names this
    /// same class. With [Serializable], a serializer writes every field, including the private
    /// _command, so the tag survives a round trip rather than being rebuilt from the initializer,
    /// which deserialization does not run.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(RemoveScheduledJobByObjectCommandResult))]
    public class RemoveScheduledJobByObjectCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of RemoveScheduledJobByObject
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        /// <summary>
        /// Explicit implementation, reachable only through an ICommandResult reference. It returns
        /// the typed field converted to the shared base result type, so generic handlers can
        /// inspect the outcome without knowing that the payload here is bool.
        /// </summary>
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// The initializer sets the tag before the constructor body runs, so a freshly built
        /// instance reports RemoveScheduledJobByObject. The explicit setter stores any value
        /// assigned through the interface without comparing it to the class.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.RemoveScheduledJobByObject;
        public RemoveScheduledJobByObjectCommandResult(DataOperationResult<bool> RemoveScheduledJobByObject)
        {
            // Stores the argument as given. A null argument leaves the field null, and nothing
            // here substitutes a default result.
            OperationResult = RemoveScheduledJobByObject;
        }
    }

    /// <summary>
    /// Result of RemoveScheduledJobById. It has the same bool payload as the by-object variant, so
    /// a consumer tells the two apart only by the CommandName tag, not by the field type.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(RemoveScheduledJobByIdCommandResult))]
    public class RemoveScheduledJobByIdCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of RemoveScheduledJobById
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// Example: viewed as ICommandResult, new RemoveScheduledJobByIdCommandResult(r) reports
        /// Command as CommandName.RemoveScheduledJobById and OperationResult as r in base form,
        /// until a caller assigns Command.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.RemoveScheduledJobById;
        public RemoveScheduledJobByIdCommandResult(DataOperationResult<bool> RemoveScheduledJobById)
        {
            OperationResult = RemoveScheduledJobById;
        }
    }

    /// <summary>
    /// Result of StopScheduledJobByObject. Unlike the remove variants, its payload is a
    /// ScheduledJob rather than a bool.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(StopScheduledJobByObjectCommandResult))]
    public class StopScheduledJobByObjectCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of StopScheduledJobByObject
        /// </summary>
        public DataOperationResult<ScheduledJob> OperationResult;
        /// <summary>
        /// A handler that needs the ScheduledJob must cast the ICommandResult to this class and
        /// read the public field; this member yields only the base result.
        /// </summary>
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.StopScheduledJobByObject;
        /// <summary>
        /// Takes the DataOperationResult&lt;ScheduledJob&gt; produced for the stop. The parameter
        /// name mirrors the command name, not the field.
        /// </summary>
        public StopScheduledJobByObjectCommandResult(DataOperationResult<ScheduledJob> StopScheduledJobByObject)
        {
            OperationResult = StopScheduledJobByObject;
        }
    }

    /// <summary>
    /// Result of StopScheduledJobById. It shares the ScheduledJob payload with the by-object form;
    /// only the initial tag differs.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(StopScheduledJobByIdCommandResult))]
    public class StopScheduledJobByIdCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of StopScheduledJobById
        /// </summary>
        public DataOperationResult<ScheduledJob> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// Because the setter is an explicit interface member, code holding the concrete type
        /// cannot change the tag without first converting to ICommandResult.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.StopScheduledJobById;
        public StopScheduledJobByIdCommandResult(DataOperationResult<ScheduledJob> StopScheduledJobById)
        {
            OperationResult = StopScheduledJobById;
        }
    }

    /// <summary>
    /// Result of AddHold, carrying a Hold object rather than a bool.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(AddHoldCommandResult))]
    public class AddHoldCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of AddHold
        /// </summary>
        public DataOperationResult<Hold> OperationResult;
        /// <summary>
        /// Maps the Hold-typed result to the base type expected by ICommandResult. The Hold itself
        /// stays reachable only through the public field.
        /// </summary>
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.AddHold;
        public AddHoldCommandResult(DataOperationResult<Hold> AddHold)
        {
            OperationResult = AddHold;
        }
    }

    /// <summary>
    /// Result of GetHold. The payload is an array of Hold, so one result can carry several holds or
    /// none. The array is passed through as received, with no null or empty check.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(GetHoldCommandResult))]
    public class GetHoldCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of GetHold
        /// </summary>
        public DataOperationResult<Hold[]> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// Example: a dispatcher given this object as ICommandResult sees CommandName.GetHold, and
        /// can cast back to GetHoldCommandResult to reach the DataOperationResult&lt;Hold[]&gt;
        /// field.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.GetHold;
        public GetHoldCommandResult(DataOperationResult<Hold[]> GetHold)
        {
            OperationResult = GetHold;
        }
    }

    /// <summary>
    /// Result of SetHoldByObject, with a bool payload. It is paired with SetHoldById, which carries
    /// the same type and differs only in its tag.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(SetHoldByObjectCommandResult))]
    public class SetHoldByObjectCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of SetHoldByObject
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// The initial tag is SetHoldByObject. After deserialization the tag is whatever value was
        /// serialized, because the initializer is not rerun.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.SetHoldByObject;
        public SetHoldByObjectCommandResult(DataOperationResult<bool> SetHoldByObject)
        {
            OperationResult = SetHoldByObject;
        }
    }

    /// <summary>
    /// Result of SetHoldById, with the same layout and bool payload as
    /// SetHoldByObjectCommandResult.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(SetHoldByIdCommandResult))]
    public class SetHoldByIdCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of SetHoldById
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.SetHoldById;
        /// <summary>
        /// Accepts the bool-typed result for the by-id hold update and keeps it in the public
        /// field, which stays writable after construction.
        /// </summary>
        public SetHoldByIdCommandResult(DataOperationResult<bool> SetHoldById)
        {
            OperationResult = SetHoldById;
        }
    }

    /// <summary>
    /// Result of RemoveHoldByObject, with a bool payload.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(RemoveHoldByObjectCommandResult))]
    public class RemoveHoldByObjectCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of RemoveHoldByObject
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        /// <summary>
        /// Reading through the interface and reading the field give the same result, one typed and
        /// one not. Because this member reads the field on every call, assigning the field later
        /// also changes what it returns.
        /// </summary>
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.RemoveHoldByObject;
        public RemoveHoldByObjectCommandResult(DataOperationResult<bool> RemoveHoldByObject)
        {
            OperationResult = RemoveHoldByObject;
        }
    }

    /// <summary>
    /// Result of RemoveHoldById, identical to the by-object class apart from the tag.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(RemoveHoldByIdCommandResult))]
    public class RemoveHoldByIdCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of RemoveHoldById
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// The tag field is private and per instance, so reassigning it on one result object leaves
        /// every other RemoveHoldById result unchanged.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.RemoveHoldById;
        public RemoveHoldByIdCommandResult(DataOperationResult<bool> RemoveHoldById)
        {
            OperationResult = RemoveHoldById;
        }
    }

    /// <summary>
    /// Result of ReleaseHoldByObject, whose payload is a Batch. Batch resolves through the alias at
    /// the top of the namespace to Capture.Core.Data.Api.WorkItems.Batch, which takes precedence
    /// over any Batch type reached through the file-level using directives.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(ReleaseHoldByObjectCommandResult))]
    public class ReleaseHoldByObjectCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of ReleaseHoldByObject
        /// </summary>
        public DataOperationResult<Batch> OperationResult;
        /// <summary>
        /// Exposes the Batch-typed result as the base type. The Batch itself is reachable only by
        /// casting to this class.
        /// </summary>
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.ReleaseHoldByObject;
        public ReleaseHoldByObjectCommandResult(DataOperationResult<Batch> ReleaseHoldByObject)
        {
            OperationResult = ReleaseHoldByObject;
        }
    }

    /// <summary>
    /// Result of ReleaseHoldById, with the same aliased Batch payload as the by-object form.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(ReleaseHoldByIdCommandResult))]
    public class ReleaseHoldByIdCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of ReleaseHoldById
        /// </summary>
        public DataOperationResult<Batch> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.ReleaseHoldById;
        /// <summary>
        /// The parameter type uses the same alias, so callers must pass a result typed on the
        /// WorkItems Batch.
        /// </summary>
        public ReleaseHoldByIdCommandResult(DataOperationResult<Batch> ReleaseHoldById)
        {
            OperationResult = ReleaseHoldById;
        }
    }

    /// <summary>
    /// Result of SearchManualQueue. The payload is an array of ManualQueueItem from
    /// Capture.Core.Data.WorkItems, a namespace not imported above, hence the full qualification.
    /// That namespace is distinct from the imported Capture.Core.Data.Api.WorkItems.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(SearchManualQueueCommandResult))]
    public class SearchManualQueueCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of SearchManualQueue
        /// </summary>
        public DataOperationResult<Capture.Core.Data.WorkItems.ManualQueueItem[]> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.SearchManualQueue;
        /// <summary>
        /// The constructor repeats the fully qualified array type, so the argument must be a
        /// DataOperationResult of exactly that ManualQueueItem array.
        /// </summary>
        public SearchManualQueueCommandResult(DataOperationResult<Capture.Core.Data.WorkItems.ManualQueueItem[]> SearchManualQueue)
        {
            OperationResult = SearchManualQueue;
        }
    } 
    
    /// <summary>
    /// Result of SetWorkItem, with a bool payload.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(SetWorkItemCommandResult))]
    public class SetWorkItemCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of SetWorkItem
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// The tag starts as SetWorkItem. Through the interface, this tag and not the runtime type
        /// is what identifies the command.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.SetWorkItem;
        public SetWorkItemCommandResult(DataOperationResult<bool> SetWorkItem)
        {
            OperationResult = SetWorkItem;
        }
    }

    /// <summary>
    /// Result of SearchWorkQueue. The payload is an array of WorkQueue taken from
    /// Capture.Core.DataLayer, another namespace written out in full.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(SearchWorkQueueCommandResult))]
    public class SearchWorkQueueCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of SearchWorkQueue
        /// </summary>
        public DataOperationResult<Capture.Core.DataLayer.WorkQueue[]> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.SearchWorkQueue;
        /// <summary>
        /// The constructor does not look inside the result, so whatever array the result holds,
        /// empty or not, is kept as it came.
        /// </summary>
        public SearchWorkQueueCommandResult(DataOperationResult<Capture.Core.DataLayer.WorkQueue[]> SearchWorkQueue)
        {
            OperationResult = SearchWorkQueue;
        }
    } 
    
    /// <summary>
    /// Result of SetWorkQueue, with a bool payload. The search and set results for work queues use
    /// different payload types: an array versus a bool.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(SetWorkQueueCommandResult))]
    public class SetWorkQueueCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of SetWorkQueue
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.SetWorkQueue;
        public SetWorkQueueCommandResult(DataOperationResult<bool> SetWorkQueue)
        {
            OperationResult = SetWorkQueue;
        }
    }

    /// <summary>
    /// Result of RemoveManualQueue, with a bool payload.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(RemoveManualQueueCommandResult))]
    public class RemoveManualQueueCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of RemoveManualQueue
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.RemoveManualQueue;
        public RemoveManualQueueCommandResult(DataOperationResult<bool> RemoveManualQueue)
        {
            OperationResult = RemoveManualQueue;
        }
    } 
    
    /// <summary>
    /// Result of DeleteWorkQueue. Its field is the plain OperationResult with no payload type
    /// argument, so casting to this class gives a caller no extra typed data; only the tag
    /// distinguishes it.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(DeleteWorkQueueCommandResult))]
    public class DeleteWorkQueueCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of DeleteWorkQueue
        /// </summary>
        public OperationResult OperationResult;
        /// <summary>
        /// The field type and the field name are both OperationResult. In the field declaration the
        /// name is read as a type, while in this expression it refers to the field.
        /// </summary>
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.DeleteWorkQueue;
        public DeleteWorkQueueCommandResult(OperationResult DeleteWorkQueue)
        {
            OperationResult = DeleteWorkQueue;
        }
    }

    /// <summary>
    /// Result of RemoveServiceEndpointServiceEndpoint. Like the delete-work-queue result, it has an
    /// untyped OperationResult field.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(RemoveServiceEndpointServiceEndpointCommandResult))]
    public class RemoveServiceEndpointServiceEndpointCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of RemoveServiceEndpointServiceEndpoint
        /// </summary>
        public OperationResult OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// The tag is RemoveServiceEndpointServiceEndpoint. The doubled word is part of the
        /// CommandName member and must match it exactly.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.RemoveServiceEndpointServiceEndpoint;
        public RemoveServiceEndpointServiceEndpointCommandResult(OperationResult RemoveServiceEndpointServiceEndpoint)
        {
            OperationResult = RemoveServiceEndpointServiceEndpoint;
        }
    }

    /// <summary>
    /// Result of RemoveServiceEndpointServiceName. It has the same untyped field as the class above
    /// and differs only in the tag.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(RemoveServiceEndpointServiceNameCommandResult))]
    public class RemoveServiceEndpointServiceNameCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of RemoveServiceEndpointServiceName
        /// </summary>
        public OperationResult OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.RemoveServiceEndpointServiceName;
        public RemoveServiceEndpointServiceNameCommandResult(OperationResult RemoveServiceEndpointServiceName)
        {
            OperationResult = RemoveServiceEndpointServiceName;
        }
    }

    /// <summary>
    /// Result of AddStepDefinitionSerializedParameter. Its payload is an ActivityDefinition, the
    /// same type carried by the AddStepDefinitionParameter and SetStepDefinition results.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(AddStepDefinitionSerializedParameterCommandResult))]
    public class AddStepDefinitionSerializedParameterCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of AddStepDefinitionSerializedParameter
        /// </summary>
        public DataOperationResult<ActivityDefinition> OperationResult;
        /// <summary>
        /// The two add-parameter results share a payload type. Code recovering the
        /// ActivityDefinition must check the tag, or test for both classes, to know which operation
        /// produced it.
        /// </summary>
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.AddStepDefinitionSerializedParameter;
        public AddStepDefinitionSerializedParameterCommandResult(DataOperationResult<ActivityDefinition> AddStepDefinitionSerializedParameter)
        {
            OperationResult = AddStepDefinitionSerializedParameter;
        }
    }

    /// <summary>
    /// Result of AddStepDefinitionParameter, with an ActivityDefinition payload.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(AddStepDefinitionParameterCommandResult))]
    public class AddStepDefinitionParameterCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of AddStepDefinitionParameter
        /// </summary>
        public DataOperationResult<ActivityDefinition> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.AddStepDefinitionParameter;
        public AddStepDefinitionParameterCommandResult(DataOperationResult<ActivityDefinition> AddStepDefinitionParameter)
        {
            OperationResult = AddStepDefinitionParameter;
        }
    }

    /// <summary>
    /// Result of GetStepDefinition. Its payload is an ActivityDefinition array, so one result may
    /// hold many definitions.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(GetStepDefinitionCommandResult))]
    public class GetStepDefinitionCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of GetStepDefinition
        /// </summary>
        public DataOperationResult<ActivityDefinition[]> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// Example: new GetStepDefinitionCommandResult(r) reports CommandName.GetStepDefinition,
        /// and casting it back to this class yields r typed as
        /// DataOperationResult&lt;ActivityDefinition[]&gt;.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.GetStepDefinition;
        public GetStepDefinitionCommandResult(DataOperationResult<ActivityDefinition[]> GetStepDefinition)
        {
            OperationResult = GetStepDefinition;
        }
    }

    /// <summary>
    /// Result of SetStepDefinition, returning a single ActivityDefinition.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(SetStepDefinitionCommandResult))]
    public class SetStepDefinitionCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of SetStepDefinition
        /// </summary>
        public DataOperationResult<ActivityDefinition> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.SetStepDefinition;
        public SetStepDefinitionCommandResult(DataOperationResult<ActivityDefinition> SetStepDefinition)
        {
            OperationResult = SetStepDefinition;
        }
    } 
    
    /// <summary>
    /// Result of RemoveStepDefinition. Unlike the get, add and set step-definition results, it has
    /// an untyped OperationResult field.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(RemoveStepDefinitionCommandResult))]
    public class RemoveStepDefinitionCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of RemoveStepDefinition
        /// </summary>
        public OperationResult OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.RemoveStepDefinition;
        public RemoveStepDefinitionCommandResult(OperationResult RemoveStepDefinition)
        {
            OperationResult = RemoveStepDefinition;
        }
    }

    /// <summary>
    /// Result of AddWorkerByObject, with a bool payload. Its by-id counterpart carries a Worker
    /// instead, so the two add variants do not share a field type.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(AddWorkerByObjectCommandResult))]
    public class AddWorkerByObjectCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of AddWorkerByObject
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.AddWorkerByObject;
        public AddWorkerByObjectCommandResult(DataOperationResult<bool> AddWorkerByObject)
        {
            OperationResult = AddWorkerByObject;
        }
    }

    /// <summary>
    /// Result of AddWorkerById, whose payload is the Worker object.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(AddWorkerByIdCommandResult))]
    public class AddWorkerByIdCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of AddWorkerById
        /// </summary>
        public DataOperationResult<Worker> OperationResult;
        /// <summary>
        /// Casting an ICommandResult built from this class back to AddWorkerByIdCommandResult
        /// reaches the Worker-typed field. Casting it to AddWorkerByObjectCommandResult fails,
        /// since the two classes are related only through the interface.
        /// </summary>
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.AddWorkerById;
        public AddWorkerByIdCommandResult(DataOperationResult<Worker> AddWorkerById)
        {
            OperationResult = AddWorkerById;
        }
    }

    /// <summary>
    /// Result of GetWorker, carrying a Worker array.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(GetWorkerCommandResult))]
    public class GetWorkerCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of GetWorker
        /// </summary>
        public DataOperationResult<Worker[]> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.GetWorker;
        public GetWorkerCommandResult(DataOperationResult<Worker[]> GetWorker)
        {
            OperationResult = GetWorker;
        }
    }

    /// <summary>
    /// Result of SetWorker, with a single Worker payload.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(SetWorkerCommandResult))]
    public class SetWorkerCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of SetWorker
        /// </summary>
        public DataOperationResult<Worker> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.SetWorker;
        public SetWorkerCommandResult(DataOperationResult<Worker> SetWorker)
        {
            OperationResult = SetWorker;
        }
    }

    /// <summary>
    /// Result of InstallWorker. The payload is a Guid value rather than an entity.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(InstallWorkerCommandResult))]
    public class InstallWorkerCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of InstallWorker
        /// </summary>
        public DataOperationResult<Guid> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.InstallWorker;
        /// <summary>
        /// Example: given a DataOperationResult&lt;Guid&gt;, the wrapper reports
        /// CommandName.InstallWorker, and the Guid-typed result is read by casting back to
        /// InstallWorkerCommandResult.
        /// </summary>
        public InstallWorkerCommandResult(DataOperationResult<Guid> InstallWorker)
        {
            OperationResult = InstallWorker;
        }
    }

    /// <summary>
    /// Result of UninstallWorker. It also has a Guid payload, so the install and uninstall results
    /// share a field type and differ only in tag.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(UninstallWorkerCommandResult))]
    public class UninstallWorkerCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of UninstallWorker
        /// </summary>
        public DataOperationResult<Guid> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.UninstallWorker;
        public UninstallWorkerCommandResult(DataOperationResult<Guid> UninstallWorker)
        {
            OperationResult = UninstallWorker;
        }
    } 
    
    /// <summary>
    /// Result of UpdateWorkerExplicitCredentials, with an untyped OperationResult field.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(UpdateWorkerExplicitCredentialsCommandResult))]
    public class UpdateWorkerExplicitCredentialsCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of UpdateWorkerExplicitCredentials
        /// </summary>
        public OperationResult OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.UpdateWorkerExplicitCredentials;
        public UpdateWorkerExplicitCredentialsCommandResult(OperationResult UpdateWorkerExplicitCredentials)
        {
            OperationResult = UpdateWorkerExplicitCredentials;
        }
    } 
    
    /// <summary>
    /// Result of UpdateWorkerCredentialObject. Its untyped field gives it the same shape as the
    /// explicit-credentials update.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(UpdateWorkerCredentialObjectCommandResult))]
    public class UpdateWorkerCredentialObjectCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of UpdateWorkerCredentialObject
        /// </summary>
        public OperationResult OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// The initial tag is UpdateWorkerCredentialObject. It is held per instance in a private
        /// field, not a constant, so two objects of this class may report different tags if one is
        /// reassigned.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.UpdateWorkerCredentialObject;
        public UpdateWorkerCredentialObjectCommandResult(OperationResult UpdateWorkerCredentialObject)
        {
            OperationResult = UpdateWorkerCredentialObject;
        }
    }

    /// <summary>
    /// Result of RemoveWorker, with an untyped OperationResult field.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(RemoveWorkerCommandResult))]
    public class RemoveWorkerCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of RemoveWorker
        /// </summary>
        public OperationResult OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.RemoveWorker;
        /// <summary>
        /// A null argument is kept as null, and the interface getter then hands back null as well,
        /// since it only reads the field.
        /// </summary>
        public RemoveWorkerCommandResult(OperationResult RemoveWorker)
        {
            OperationResult = RemoveWorker;
        }
    }

    /// <summary>
    /// Result of StartWorkerWorkerSet, with a bool payload. The four start and four stop worker
    /// results all carry bool and share one layout; only their initial tag tells them apart.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(StartWorkerWorkerSetCommandResult))]
    public class StartWorkerWorkerSetCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of StartWorkerWorkerSet
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// The tag is StartWorkerWorkerSet. A consumer that must tell start and stop results apart
        /// reads this value, because the field type is the same for all eight.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.StartWorkerWorkerSet;
        public StartWorkerWorkerSetCommandResult(DataOperationResult<bool> StartWorkerWorkerSet)
        {
            OperationResult = StartWorkerWorkerSet;
        }
    }

    /// <summary>
    /// Result of StartWorkerWorkerExplicitCredentials, with a bool payload.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(StartWorkerWorkerExplicitCredentialsCommandResult))]
    public class StartWorkerWorkerExplicitCredentialsCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of StartWorkerWorkerExplicitCredentials
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.StartWorkerWorkerExplicitCredentials;
        public StartWorkerWorkerExplicitCredentialsCommandResult(DataOperationResult<bool> StartWorkerWorkerExplicitCredentials)
        {
            OperationResult = StartWorkerWorkerExplicitCredentials;
        }
    }

    /// <summary>
    /// Result of StartWorkerSpecificExplicitCredentials, with a bool payload.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(StartWorkerSpecificExplicitCredentialsCommandResult))]
    public class StartWorkerSpecificExplicitCredentialsCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of StartWorkerSpecificExplicitCredentials
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.StartWorkerSpecificExplicitCredentials;
        public StartWorkerSpecificExplicitCredentialsCommandResult(DataOperationResult<bool> StartWorkerSpecificExplicitCredentials)
        {
            OperationResult = StartWorkerSpecificExplicitCredentials;
        }
    }

    /// <summary>
    /// Result of StartWorkerSpecificWorkerSet, with a bool payload.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(StartWorkerSpecificWorkerSetCommandResult))]
    public class StartWorkerSpecificWorkerSetCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of StartWorkerSpecificWorkerSet
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.StartWorkerSpecificWorkerSet;
        public StartWorkerSpecificWorkerSetCommandResult(DataOperationResult<bool> StartWorkerSpecificWorkerSet)
        {
            OperationResult = StartWorkerSpecificWorkerSet;
        }
    }

    /// <summary>
    /// Result of StopWorkerWorkerSet. It has a bool payload and the same layout as the start
    /// results.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(StopWorkerWorkerSetCommandResult))]
    public class StopWorkerWorkerSetCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of StopWorkerWorkerSet
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.StopWorkerWorkerSet;
        public StopWorkerWorkerSetCommandResult(DataOperationResult<bool> StopWorkerWorkerSet)
        {
            OperationResult = StopWorkerWorkerSet;
        }
    }

    /// <summary>
    /// Result of StopWorkerWorkerExplicitCredentials, with a bool payload.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(StopWorkerWorkerExplicitCredentialsCommandResult))]
    public class StopWorkerWorkerExplicitCredentialsCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of StopWorkerWorkerExplicitCredentials
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.StopWorkerWorkerExplicitCredentials;
        /// <summary>
        /// The explicit-credentials and worker-set stop variants differ only in this initial value.
        /// </summary>
        public StopWorkerWorkerExplicitCredentialsCommandResult(DataOperationResult<bool> StopWorkerWorkerExplicitCredentials)
        {
            OperationResult = StopWorkerWorkerExplicitCredentials;
        }
    } 
    
    /// <summary>
    /// Result of StopWorkerSpecificExplicitCredentials, with a bool payload.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(StopWorkerSpecificExplicitCredentialsCommandResult))]
    public class StopWorkerSpecificExplicitCredentialsCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of StopWorkerSpecificExplicitCredentials
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.StopWorkerSpecificExplicitCredentials;
        public StopWorkerSpecificExplicitCredentialsCommandResult(DataOperationResult<bool> StopWorkerSpecificExplicitCredentials)
        {
            OperationResult = StopWorkerSpecificExplicitCredentials;
        }
    }

    /// <summary>
    /// Result of StopWorkerSpecificWorkerSet, with a bool payload.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(StopWorkerSpecificWorkerSetCommandResult))]
    public class StopWorkerSpecificWorkerSetCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of StopWorkerSpecificWorkerSet
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.StopWorkerSpecificWorkerSet;
        public StopWorkerSpecificWorkerSetCommandResult(DataOperationResult<bool> StopWorkerSpecificWorkerSet)
        {
            OperationResult = StopWorkerSpecificWorkerSet;
        }
    } 
    
    /// <summary>
    /// Result of SyncWorkerByObject, with a bool payload. It is paired with SyncWorkerById.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(SyncWorkerByObjectCommandResult))]
    public class SyncWorkerByObjectCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of SyncWorkerByObject
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.SyncWorkerByObject;
        public SyncWorkerByObjectCommandResult(DataOperationResult<bool> SyncWorkerByObject)
        {
            OperationResult = SyncWorkerByObject;
        }
    }

    /// <summary>
    /// Result of SyncWorkerById, with the same bool payload as the by-object form.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(SyncWorkerByIdCommandResult))]
    public class SyncWorkerByIdCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of SyncWorkerById
        /// </summary>
        public DataOperationResult<bool> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.SyncWorkerById;
        public SyncWorkerByIdCommandResult(DataOperationResult<bool> SyncWorkerById)
        {
            OperationResult = SyncWorkerById;
        }
    }

    /// <summary>
    /// Result of AddWorkflow, whose payload is an ActivityProcess.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(AddWorkflowCommandResult))]
    public class AddWorkflowCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of AddWorkflow
        /// </summary>
        public DataOperationResult<ActivityProcess> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.AddWorkflow;
        /// <summary>
        /// Stores the ActivityProcess-typed result unchanged. The constructor only assigns, so
        /// building the wrapper does not touch the operation that produced the result.
        /// </summary>
        public AddWorkflowCommandResult(DataOperationResult<ActivityProcess> AddWorkflow)
        {
            OperationResult = AddWorkflow;
        }
    }

    /// <summary>
    /// Result of GetWorkflow, carrying an ActivityProcess array.
    /// </summary>
    [Serializable, System.Runtime.Serialization.KnownType(typeof(GetWorkflowCommandResult))]
    public class GetWorkflowCommandResult : ICommandResult
    {
        /// <summary>
        /// Gets or Sets the property operation result of GetWorkflow
        /// </summary>
        public DataOperationResult<ActivityProcess[]> OperationResult;
        CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
        /// <summary>
        /// The tag starts as GetWorkflow and, as in every class here, can be replaced through
        /// ICommandResult.Command.
        /// </summary>
        CommandName ICommandResult.Command { get { return _command; } set { _command = value; } } private CommandName _command = CommandName.GetWorkflow;
        public GetWorkflowCommandResult(DataOperationResult<ActivityProcess[]> GetWorkflow)
        {
            OperationResult = GetWorkflow;
        }
    }
}
