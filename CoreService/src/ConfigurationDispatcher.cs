/*
 * Wraps the outcomes of workflow, activity and job-schedule configuration commands in small result
 * objects that can be handled the same way through ICommandResult. Each class takes a typed
 * DataOperationResult in its constructor and keeps it in a public field. It exposes that same
 * value again through the interface as the base OperationResult, next to a CommandName preset to
 * the matching command. Code holding only an ICommandResult can read which command ran and its
 * outcome without knowing the payload type, while code that knows the concrete class reads the
 * typed field directly. The classes share no state, and no call order is needed beyond
 * construction.
 */
#region AssemblyReferences
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
#region MCF 
// No MCF specific Assemblies
#endregion
#region Capture Core
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Api.Jobs;
#endregion
#region Dispatch
using DispatchLayer;
#endregion
using CoreServiceTypes.Common;
#endregion
#pragma warning disable 1591
namespace CoreService
{
	/// <summary>
	/// [Serializable] lets field-based serializers write both the public OperationResult field and
	/// the compiler-generated backing field of the Command property, so the command tag travels
	/// with the payload. The KnownType attribute names this same class for DataContract-based
	/// serialization.
	/// </summary>
	[Serializable]
	[KnownType(typeof(SetWorkflowByObjectCommandResult))]
	public class SetWorkflowByObjectCommandResult : ICommandResult
	{
		/// <summary>
		/// Typed payload of the set-by-object command. It is public and writable, so code holding
		/// the concrete class can read it or replace it after construction.
		/// </summary>
		public DataOperationResult<ActivityProcess>	OperationResult;
		/// <summary>
		/// Explicit interface implementation lets the public field and the ICommandResult property
		/// share the name OperationResult. This member is reachable only through an ICommandResult
		/// reference, where it returns the field's current value typed as the base OperationResult.
		/// Reassigning the field therefore changes what the interface reports.
		/// </summary>
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		/// <summary>
		/// The property initializer runs before the constructor body, so every new instance starts
		/// tagged SetWorkflowByObject. The setter is reachable through the interface, and a value
		/// assigned there replaces the tag for the rest of the object's life.
		/// </summary>
		CommandName ICommandResult.Command { get; set; } = CommandName.SetWorkflowByObject;
		/// <summary>
		/// Stores the argument as given, with no null check, so a null argument is kept as null in
		/// the field.
		/// </summary>
		public SetWorkflowByObjectCommandResult(DataOperationResult<ActivityProcess> SetWorkflowByObject)
		{
			OperationResult	=	SetWorkflowByObject;
		}
	}
	/// <summary>
	/// Same shape as the by-object class above, but tagged SetWorkflowById. Both wrap a single
	/// ActivityProcess result, so the two differ only in the CommandName they report.
	/// </summary>
	[Serializable]
	[KnownType(typeof(SetWorkflowByIdCommandResult))]
	public class SetWorkflowByIdCommandResult : ICommandResult
	{
		public DataOperationResult<ActivityProcess>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		/// <summary>
		/// Example: new SetWorkflowByIdCommandResult(r), read as an ICommandResult, reports Command
		/// equal to CommandName.SetWorkflowById and exposes r through the base-typed
		/// OperationResult.
		/// </summary>
		CommandName ICommandResult.Command { get; set; } = CommandName.SetWorkflowById;
		public SetWorkflowByIdCommandResult(DataOperationResult<ActivityProcess> SetWorkflowById)
		{
			OperationResult	=	SetWorkflowById;
		}
	}
	/// <summary>
	/// Remove results carry a DataOperationResult of Boolean instead of an ActivityProcess, so a
	/// consumer reads a Boolean value from the typed field rather than an object.
	/// </summary>
	[Serializable]
	[KnownType(typeof(RemoveWorkflowByObjectCommandResult))]
	public class RemoveWorkflowByObjectCommandResult : ICommandResult
	{
		/// <summary>
		/// Holds the Boolean-typed result. Through the interface it appears as the same base
		/// OperationResult type that the ActivityProcess-typed classes return.
		/// </summary>
		public DataOperationResult<Boolean>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.RemoveWorkflowByObject;
		public RemoveWorkflowByObjectCommandResult(DataOperationResult<Boolean> RemoveWorkflowByObject)
		{
			OperationResult	=	RemoveWorkflowByObject;
		}
	}
	/// <summary>
	/// By-id counterpart of the remove result above. It has the same Boolean payload and differs
	/// only in its preset CommandName.
	/// </summary>
	[Serializable]
	[KnownType(typeof(RemoveWorkflowByIdCommandResult))]
	public class RemoveWorkflowByIdCommandResult : ICommandResult
	{
		public DataOperationResult<Boolean>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.RemoveWorkflowById;
		public RemoveWorkflowByIdCommandResult(DataOperationResult<Boolean> RemoveWorkflowById)
		{
			OperationResult	=	RemoveWorkflowById;
		}
	}
	/// <summary>
	/// Copy results wrap an ActivityProcess, the same payload type as set results. A consumer must
	/// therefore use the Command value, not the payload type, to tell a copy from a set.
	/// </summary>
	[Serializable]
	[KnownType(typeof(CopyWorkflowByObjectCommandResult))]
	public class CopyWorkflowByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<ActivityProcess>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.CopyWorkflowByObject;
		public CopyWorkflowByObjectCommandResult(DataOperationResult<ActivityProcess> CopyWorkflowByObject)
		{
			OperationResult	=	CopyWorkflowByObject;
		}
	}
	/// <summary>
	/// By-id copy result, tagged CopyWorkflowById. Its payload type is identical to the by-object
	/// copy result.
	/// </summary>
	[Serializable]
	[KnownType(typeof(CopyWorkflowByIdCommandResult))]
	public class CopyWorkflowByIdCommandResult : ICommandResult
	{
		public DataOperationResult<ActivityProcess>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.CopyWorkflowById;
		public CopyWorkflowByIdCommandResult(DataOperationResult<ActivityProcess> CopyWorkflowById)
		{
			OperationResult	=	CopyWorkflowById;
		}
	}
	/// <summary>
	/// Check-out result for a workflow addressed by object. It wraps a single ActivityProcess, like
	/// the set and copy results.
	/// </summary>
	[Serializable]
	[KnownType(typeof(CheckOutWorkflowByObjectCommandResult))]
	public class CheckOutWorkflowByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<ActivityProcess>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		/// <summary>
		/// The CheckOutWorkflowByObject tag is the only thing that separates this instance, seen
		/// through ICommandResult, from the other ActivityProcess-typed results in this group.
		/// </summary>
		CommandName ICommandResult.Command { get; set; } = CommandName.CheckOutWorkflowByObject;
		public CheckOutWorkflowByObjectCommandResult(DataOperationResult<ActivityProcess> CheckOutWorkflowByObject)
		{
			OperationResult	=	CheckOutWorkflowByObject;
		}
	}
	/// <summary>
	/// By-id check-out result, with the same payload shape as the by-object version.
	/// </summary>
	[Serializable]
	[KnownType(typeof(CheckOutWorkflowByIdCommandResult))]
	public class CheckOutWorkflowByIdCommandResult : ICommandResult
	{
		public DataOperationResult<ActivityProcess>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.CheckOutWorkflowById;
		public CheckOutWorkflowByIdCommandResult(DataOperationResult<ActivityProcess> CheckOutWorkflowById)
		{
			OperationResult	=	CheckOutWorkflowById;
		}
	}
	/// <summary>
	/// Check-in result for a workflow addressed by object. It wraps a single ActivityProcess.
	/// </summary>
	[Serializable]
	[KnownType(typeof(CheckInWorkflowByObjectCommandResult))]
	public class CheckInWorkflowByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<ActivityProcess>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.CheckInWorkflowByObject;
		public CheckInWorkflowByObjectCommandResult(DataOperationResult<ActivityProcess> CheckInWorkflowByObject)
		{
			OperationResult	=	CheckInWorkflowByObject;
		}
	}
	/// <summary>
	/// By-id check-in result. It is tagged CheckInWorkflowById and otherwise matches the by-object
	/// check-in result.
	/// </summary>
	[Serializable]
	[KnownType(typeof(CheckInWorkflowByIdCommandResult))]
	public class CheckInWorkflowByIdCommandResult : ICommandResult
	{
		public DataOperationResult<ActivityProcess>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.CheckInWorkflowById;
		public CheckInWorkflowByIdCommandResult(DataOperationResult<ActivityProcess> CheckInWorkflowById)
		{
			OperationResult	=	CheckInWorkflowById;
		}
	}
	/// <summary>
	/// Undo-check-out result for a workflow addressed by object. Like check-in and check-out, it
	/// carries an ActivityProcess payload rather than a Boolean.
	/// </summary>
	[Serializable]
	[KnownType(typeof(UndoCheckOutWorkflowByObjectCommandResult))]
	public class UndoCheckOutWorkflowByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<ActivityProcess>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.UndoCheckOutWorkflowByObject;
		public UndoCheckOutWorkflowByObjectCommandResult(DataOperationResult<ActivityProcess> UndoCheckOutWorkflowByObject)
		{
			OperationResult	=	UndoCheckOutWorkflowByObject;
		}
	}
	/// <summary>
	/// By-id undo-check-out result, tagged UndoCheckOutWorkflowById.
	/// </summary>
	[Serializable]
	[KnownType(typeof(UndoCheckOutWorkflowByIdCommandResult))]
	public class UndoCheckOutWorkflowByIdCommandResult : ICommandResult
	{
		public DataOperationResult<ActivityProcess>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.UndoCheckOutWorkflowById;
		public UndoCheckOutWorkflowByIdCommandResult(DataOperationResult<ActivityProcess> UndoCheckOutWorkflowById)
		{
			OperationResult	=	UndoCheckOutWorkflowById;
		}
	}
	/// <summary>
	/// Activity results begin here. Add, set and remove keep the workflow pattern, but the
	/// single-item payload type changes from ActivityProcess to Activity.
	/// </summary>
	[Serializable]
	[KnownType(typeof(AddActivityByObjectCommandResult))]
	public class AddActivityByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<Activity>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.AddActivityByObject;
		/// <summary>
		/// As in every class here, the constructor only assigns the field. Any validation of the
		/// Activity result happens before it is wrapped, not in this class.
		/// </summary>
		public AddActivityByObjectCommandResult(DataOperationResult<Activity> AddActivityByObject)
		{
			OperationResult	=	AddActivityByObject;
		}
	}
	/// <summary>
	/// By-id add-activity result, with the same Activity payload as the by-object version.
	/// </summary>
	[Serializable]
	[KnownType(typeof(AddActivityByIdCommandResult))]
	public class AddActivityByIdCommandResult : ICommandResult
	{
		public DataOperationResult<Activity>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.AddActivityById;
		public AddActivityByIdCommandResult(DataOperationResult<Activity> AddActivityById)
		{
			OperationResult	=	AddActivityById;
		}
	}
	/// <summary>
	/// Get results wrap an Activity array rather than a single Activity, so the payload may hold
	/// any number of activities. An empty array and a null array stay distinct, because the
	/// constructor stores whatever it receives.
	/// </summary>
	[Serializable]
	[KnownType(typeof(GetActivityByObjectCommandResult))]
	public class GetActivityByObjectCommandResult : ICommandResult
	{
		/// <summary>
		/// Array-typed payload. Code reading it through the concrete class gets the array directly,
		/// while interface callers see only the base OperationResult and must cast to reach the
		/// elements.
		/// </summary>
		public DataOperationResult<Activity[]>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.GetActivityByObject;
		public GetActivityByObjectCommandResult(DataOperationResult<Activity[]> GetActivityByObject)
		{
			OperationResult	=	GetActivityByObject;
		}
	}
	/// <summary>
	/// By-id get-activity result, also array-typed.
	/// </summary>
	[Serializable]
	[KnownType(typeof(GetActivityByIdCommandResult))]
	public class GetActivityByIdCommandResult : ICommandResult
	{
		public DataOperationResult<Activity[]>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.GetActivityById;
		public GetActivityByIdCommandResult(DataOperationResult<Activity[]> GetActivityById)
		{
			OperationResult	=	GetActivityById;
		}
	}
	/// <summary>
	/// Set-activity result for an activity addressed by object. It carries a single Activity,
	/// unlike the get results above.
	/// </summary>
	[Serializable]
	[KnownType(typeof(SetActivityByObjectCommandResult))]
	public class SetActivityByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<Activity>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.SetActivityByObject;
		public SetActivityByObjectCommandResult(DataOperationResult<Activity> SetActivityByObject)
		{
			OperationResult	=	SetActivityByObject;
		}
	}
	/// <summary>
	/// By-id set-activity result, tagged SetActivityById.
	/// </summary>
	[Serializable]
	[KnownType(typeof(SetActivityByIdCommandResult))]
	public class SetActivityByIdCommandResult : ICommandResult
	{
		public DataOperationResult<Activity>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.SetActivityById;
		public SetActivityByIdCommandResult(DataOperationResult<Activity> SetActivityById)
		{
			OperationResult	=	SetActivityById;
		}
	}
	/// <summary>
	/// Remove-activity result. It uses a Boolean payload, the same as the workflow remove results.
	/// </summary>
	[Serializable]
	[KnownType(typeof(RemoveActivityByObjectCommandResult))]
	public class RemoveActivityByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<Boolean>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.RemoveActivityByObject;
		public RemoveActivityByObjectCommandResult(DataOperationResult<Boolean> RemoveActivityByObject)
		{
			OperationResult	=	RemoveActivityByObject;
		}
	}
	/// <summary>
	/// By-id remove-activity result, with a Boolean payload.
	/// </summary>
	[Serializable]
	[KnownType(typeof(RemoveActivityByIdCommandResult))]
	public class RemoveActivityByIdCommandResult : ICommandResult
	{
		public DataOperationResult<Boolean>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.RemoveActivityById;
		public RemoveActivityByIdCommandResult(DataOperationResult<Boolean> RemoveActivityById)
		{
			OperationResult	=	RemoveActivityById;
		}
	}
	/// <summary>
	/// Interval job-schedule results begin here. They follow the same add, get, set and remove
	/// pattern with JobScheduleInterval as the item type.
	/// </summary>
	[Serializable]
	[KnownType(typeof(AddJobScheduleIntervalByObjectCommandResult))]
	public class AddJobScheduleIntervalByObjectCommandResult : ICommandResult
	{
		/// <summary>
		/// Single JobScheduleInterval payload for the add-by-object command.
		/// </summary>
		public DataOperationResult<JobScheduleInterval>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.AddJobScheduleIntervalByObject;
		public AddJobScheduleIntervalByObjectCommandResult(DataOperationResult<JobScheduleInterval> AddJobScheduleIntervalByObject)
		{
			OperationResult	=	AddJobScheduleIntervalByObject;
		}
	}
	/// <summary>
	/// By-id add result for interval schedules.
	/// </summary>
	[Serializable]
	[KnownType(typeof(AddJobScheduleIntervalByIdCommandResult))]
	public class AddJobScheduleIntervalByIdCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleInterval>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.AddJobScheduleIntervalById;
		public AddJobScheduleIntervalByIdCommandResult(DataOperationResult<JobScheduleInterval> AddJobScheduleIntervalById)
		{
			OperationResult	=	AddJobScheduleIntervalById;
		}
	}
	/// <summary>
	/// Get results for interval schedules carry a JobScheduleInterval array, mirroring the activity
	/// get results.
	/// </summary>
	[Serializable]
	[KnownType(typeof(GetJobScheduleIntervalByObjectCommandResult))]
	public class GetJobScheduleIntervalByObjectCommandResult : ICommandResult
	{
		/// <summary>
		/// Because the payload is an array, the same wrapper type is used however many intervals
		/// the result holds, including none.
		/// </summary>
		public DataOperationResult<JobScheduleInterval[]>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.GetJobScheduleIntervalByObject;
		public GetJobScheduleIntervalByObjectCommandResult(DataOperationResult<JobScheduleInterval[]> GetJobScheduleIntervalByObject)
		{
			OperationResult	=	GetJobScheduleIntervalByObject;
		}
	}
	/// <summary>
	/// By-id get result for interval schedules, also array-typed.
	/// </summary>
	[Serializable]
	[KnownType(typeof(GetJobScheduleIntervalByIdCommandResult))]
	public class GetJobScheduleIntervalByIdCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleInterval[]>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.GetJobScheduleIntervalById;
		public GetJobScheduleIntervalByIdCommandResult(DataOperationResult<JobScheduleInterval[]> GetJobScheduleIntervalById)
		{
			OperationResult	=	GetJobScheduleIntervalById;
		}
	}
	/// <summary>
	/// Set result for an interval schedule addressed by object. It carries a single
	/// JobScheduleInterval.
	/// </summary>
	[Serializable]
	[KnownType(typeof(SetJobScheduleIntervalByObjectCommandResult))]
	public class SetJobScheduleIntervalByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleInterval>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.SetJobScheduleIntervalByObject;
		public SetJobScheduleIntervalByObjectCommandResult(DataOperationResult<JobScheduleInterval> SetJobScheduleIntervalByObject)
		{
			OperationResult	=	SetJobScheduleIntervalByObject;
		}
	}
	/// <summary>
	/// By-id set result for interval schedules.
	/// </summary>
	[Serializable]
	[KnownType(typeof(SetJobScheduleIntervalByIdCommandResult))]
	public class SetJobScheduleIntervalByIdCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleInterval>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.SetJobScheduleIntervalById;
		public SetJobScheduleIntervalByIdCommandResult(DataOperationResult<JobScheduleInterval> SetJobScheduleIntervalById)
		{
			OperationResult	=	SetJobScheduleIntervalById;
		}
	}
	/// <summary>
	/// Remove result for interval schedules, with a Boolean payload.
	/// </summary>
	[Serializable]
	[KnownType(typeof(RemoveJobScheduleIntervalByObjectCommandResult))]
	public class RemoveJobScheduleIntervalByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<Boolean>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.RemoveJobScheduleIntervalByObject;
		public RemoveJobScheduleIntervalByObjectCommandResult(DataOperationResult<Boolean> RemoveJobScheduleIntervalByObject)
		{
			OperationResult	=	RemoveJobScheduleIntervalByObject;
		}
	}
	/// <summary>
	/// By-id remove result for interval schedules.
	/// </summary>
	[Serializable]
	[KnownType(typeof(RemoveJobScheduleIntervalByIdCommandResult))]
	public class RemoveJobScheduleIntervalByIdCommandResult : ICommandResult
	{
		public DataOperationResult<Boolean>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.RemoveJobScheduleIntervalById;
		public RemoveJobScheduleIntervalByIdCommandResult(DataOperationResult<Boolean> RemoveJobScheduleIntervalById)
		{
			OperationResult	=	RemoveJobScheduleIntervalById;
		}
	}
	/// <summary>
	/// Monthly job-schedule results begin here. They use the same four-operation pattern with
	/// JobScheduleMonthly as the item type.
	/// </summary>
	[Serializable]
	[KnownType(typeof(AddJobScheduleMonthlyByObjectCommandResult))]
	public class AddJobScheduleMonthlyByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleMonthly>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.AddJobScheduleMonthlyByObject;
		public AddJobScheduleMonthlyByObjectCommandResult(DataOperationResult<JobScheduleMonthly> AddJobScheduleMonthlyByObject)
		{
			OperationResult	=	AddJobScheduleMonthlyByObject;
		}
	}
	/// <summary>
	/// By-id add result for monthly schedules.
	/// </summary>
	[Serializable]
	[KnownType(typeof(AddJobScheduleMonthlyByIdCommandResult))]
	public class AddJobScheduleMonthlyByIdCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleMonthly>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.AddJobScheduleMonthlyById;
		public AddJobScheduleMonthlyByIdCommandResult(DataOperationResult<JobScheduleMonthly> AddJobScheduleMonthlyById)
		{
			OperationResult	=	AddJobScheduleMonthlyById;
		}
	}
	/// <summary>
	/// Get result for monthly schedules, wrapping a JobScheduleMonthly array.
	/// </summary>
	[Serializable]
	[KnownType(typeof(GetJobScheduleMonthlyByObjectCommandResult))]
	public class GetJobScheduleMonthlyByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleMonthly[]>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.GetJobScheduleMonthlyByObject;
		public GetJobScheduleMonthlyByObjectCommandResult(DataOperationResult<JobScheduleMonthly[]> GetJobScheduleMonthlyByObject)
		{
			OperationResult	=	GetJobScheduleMonthlyByObject;
		}
	}
	/// <summary>
	/// By-id get result for monthly schedules, also array-typed.
	/// </summary>
	[Serializable]
	[KnownType(typeof(GetJobScheduleMonthlyByIdCommandResult))]
	public class GetJobScheduleMonthlyByIdCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleMonthly[]>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.GetJobScheduleMonthlyById;
		public GetJobScheduleMonthlyByIdCommandResult(DataOperationResult<JobScheduleMonthly[]> GetJobScheduleMonthlyById)
		{
			OperationResult	=	GetJobScheduleMonthlyById;
		}
	}
	/// <summary>
	/// Set result for a monthly schedule addressed by object, with a single JobScheduleMonthly
	/// payload.
	/// </summary>
	[Serializable]
	[KnownType(typeof(SetJobScheduleMonthlyByObjectCommandResult))]
	public class SetJobScheduleMonthlyByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleMonthly>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.SetJobScheduleMonthlyByObject;
		public SetJobScheduleMonthlyByObjectCommandResult(DataOperationResult<JobScheduleMonthly> SetJobScheduleMonthlyByObject)
		{
			OperationResult	=	SetJobScheduleMonthlyByObject;
		}
	}
	/// <summary>
	/// By-id set result for monthly schedules.
	/// </summary>
	[Serializable]
	[KnownType(typeof(SetJobScheduleMonthlyByIdCommandResult))]
	public class SetJobScheduleMonthlyByIdCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleMonthly>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.SetJobScheduleMonthlyById;
		public SetJobScheduleMonthlyByIdCommandResult(DataOperationResult<JobScheduleMonthly> SetJobScheduleMonthlyById)
		{
			OperationResult	=	SetJobScheduleMonthlyById;
		}
	}
	/// <summary>
	/// Remove result for monthly schedules, with a Boolean payload.
	/// </summary>
	[Serializable]
	[KnownType(typeof(RemoveJobScheduleMonthlyByObjectCommandResult))]
	public class RemoveJobScheduleMonthlyByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<Boolean>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.RemoveJobScheduleMonthlyByObject;
		public RemoveJobScheduleMonthlyByObjectCommandResult(DataOperationResult<Boolean> RemoveJobScheduleMonthlyByObject)
		{
			OperationResult	=	RemoveJobScheduleMonthlyByObject;
		}
	}
	/// <summary>
	/// By-id remove result for monthly schedules.
	/// </summary>
	[Serializable]
	[KnownType(typeof(RemoveJobScheduleMonthlyByIdCommandResult))]
	public class RemoveJobScheduleMonthlyByIdCommandResult : ICommandResult
	{
		public DataOperationResult<Boolean>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.RemoveJobScheduleMonthlyById;
		public RemoveJobScheduleMonthlyByIdCommandResult(DataOperationResult<Boolean> RemoveJobScheduleMonthlyById)
		{
			OperationResult	=	RemoveJobScheduleMonthlyById;
		}
	}
	/// <summary>
	/// Weekly job-schedule results begin here, using JobScheduleWeekly as the item type.
	/// </summary>
	[Serializable]
	[KnownType(typeof(AddJobScheduleWeeklyByObjectCommandResult))]
	public class AddJobScheduleWeeklyByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleWeekly>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.AddJobScheduleWeeklyByObject;
		public AddJobScheduleWeeklyByObjectCommandResult(DataOperationResult<JobScheduleWeekly> AddJobScheduleWeeklyByObject)
		{
			OperationResult	=	AddJobScheduleWeeklyByObject;
		}
	}
	/// <summary>
	/// By-id add result for weekly schedules.
	/// </summary>
	[Serializable]
	[KnownType(typeof(AddJobScheduleWeeklyByIdCommandResult))]
	public class AddJobScheduleWeeklyByIdCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleWeekly>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.AddJobScheduleWeeklyById;
		public AddJobScheduleWeeklyByIdCommandResult(DataOperationResult<JobScheduleWeekly> AddJobScheduleWeeklyById)
		{
			OperationResult	=	AddJobScheduleWeeklyById;
		}
	}
	/// <summary>
	/// Get result for weekly schedules, wrapping a JobScheduleWeekly array.
	/// </summary>
	[Serializable]
	[KnownType(typeof(GetJobScheduleWeeklyByObjectCommandResult))]
	public class GetJobScheduleWeeklyByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleWeekly[]>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.GetJobScheduleWeeklyByObject;
		public GetJobScheduleWeeklyByObjectCommandResult(DataOperationResult<JobScheduleWeekly[]> GetJobScheduleWeeklyByObject)
		{
			OperationResult	=	GetJobScheduleWeeklyByObject;
		}
	}
	/// <summary>
	/// By-id get result for weekly schedules, also array-typed.
	/// </summary>
	[Serializable]
	[KnownType(typeof(GetJobScheduleWeeklyByIdCommandResult))]
	public class GetJobScheduleWeeklyByIdCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleWeekly[]>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		CommandName ICommandResult.Command { get; set; } = CommandName.GetJobScheduleWeeklyById;
		public GetJobScheduleWeeklyByIdCommandResult(DataOperationResult<JobScheduleWeekly[]> GetJobScheduleWeeklyById)
		{
			OperationResult	=	GetJobScheduleWeeklyById;
		}
	}
	/// <summary>
	/// Set result for a weekly schedule addressed by object, with a single JobScheduleWeekly
	/// payload.
	/// </summary>
	[Serializable]
	[KnownType(typeof(SetJobScheduleWeeklyByObjectCommandResult))]
	public class SetJobScheduleWeeklyByObjectCommandResult : ICommandResult
	{
		public DataOperationResult<JobScheduleWeekly>	OperationResult;
		CoreServiceTypes.Common.OperationResult ICommandResult.OperationResult => OperationResult;
		/// <summary>
		/// Tagged SetJobScheduleWeeklyByObject. As in every class above, the tag is set when the
		/// object is created and changes only if a caller assigns it through the interface.
		/// </summary>
		CommandName ICommandResult.Command { get; set; } = CommandName.SetJobScheduleWeeklyByObject;
		public SetJobScheduleWeeklyByObjectCommandResult(DataOperationResult<JobScheduleWeekly> SetJobScheduleWeeklyByObject)
		{
			OperationResult	=	SetJobScheduleWeeklyByObject;
		}
	}
}
#pragma warning restore 1591
