/*
 * Defines the mutable record behind IWorkQueue: item identity, status, worker and user locks, hold
 * and scheduling fields. It has no logic of its own and is exchanged through the data-contract
 * serializer.
 */
using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;

namespace Capture.Core.DataLayer
{
	 /// <summary>
	 /// IsReference makes the serializer keep object identity: an instance reached twice in one
	 /// graph is written once and then referred to by id, not duplicated.
	 /// </summary>
	 [DataContract(IsReference = true)]
	 [KnownType(typeof (WorkQueue))]
	 public class WorkQueue : IWorkQueue
	 {
		  public WorkQueue()
		  {

		  }

		  [DataMember]
		  public string BatchName { get; set; }
		  [DataMember]
		  public Guid ItemId { get; set; }
		  [DataMember]
		  public WorkItemType ItemType { get; set; }
		  [DataMember]
		  public Guid? ActivityId { get; set; }
		  [DataMember]
		  public ItemStatus Status { get; set; }
		  [DataMember]
		  public Guid? RoleId { get; set; }
		  [DataMember]
		  public DateTime DueDate { get; set; }
		  /// <summary>
		  /// Nullable members like this one serialize as null when unset, while DueDate,
		  /// ActivityActive and Suspended are value types and always carry a value.
		  /// </summary>
		  [DataMember]
		  public int? LockWorkerId { get; set; }
		  [DataMember]
		  public Guid? LockWorkerChildId { get; set; }
		  [DataMember]
		  public int? WorkerId { get; set; }
		  [DataMember]
		  public bool ActivityActive { get; set; }
		  [DataMember]
		  public bool Suspended { get; set; }
		  [DataMember]
		  public string UserToken { get; set; }
		  [DataMember]
		  public DateTime? WorkerLockTimeStamp { get; set; }
		  [DataMember]
		  public DateTime? UserLockTimeStamp { get; set; }
		  [DataMember]
		  public DateTime? ScheduledDeletion { get; set; }
		  [DataMember]
		  public Guid? HoldId { get; set; }
		  [DataMember]
		  public HoldStatus? HoldStatus { get; set; }
		  [DataMember]
		  public DateTime? ScheduledHoldVerification { get; set; }
	 }
}
