namespace Capture.Core.Data.Api.WorkItems
{
    using System;
    using Capture.Core.Data.Api.Configuration;
    using Capture.Core.Data.Contracts.Configuration;
    using Capture.Core.Data.Contracts.WorkItems;
    using Capture.Core.Data.WorkItems;

    /// <summary>
    /// Batch Object
    /// </summary>
    [Serializable]
    public class Batch
    {
        /// <summary>
        /// OptionalField lets data serialized without this field still load. Field initializers do
        /// not run on deserialization, so such data leaves _slaMinutes at 0, not 5.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private int _slaMinutes = 5;

        internal string _LockedUserToken = string.Empty;
        /// <summary>
        /// Starts as true, so a Batch from the parameterless constructor reports Locked as false.
        /// </summary>
        internal bool _ReadOnly = true;
        internal bool _StructureChange = false;

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public ItemStatus Status { get; internal set; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        /// <returns></returns>
        public Guid Id { get; internal set; }

        /// <summary>
        /// Gets the user token who has locked it.
        /// </summary>
        /// <value>
        /// The locked user token.
        /// </value>
        public string LockedUserToken
        {
            get { return this._LockedUserToken; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is locked.
        /// </summary>
        /// <value>
        ///   <c>true</c> if locked; otherwise, <c>false</c>.
        /// </value>
        public bool Locked
        {
            // Locked is the inverse of _ReadOnly; there is no separate lock flag.
            get { return !this._ReadOnly; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets or sets the sla minutes.
        /// </summary>
        /// <value>
        /// The sla minutes.
        /// </value>
        public int SlaMinutes
        {
            get { return this._slaMinutes; }
            // Set only from inside the assembly, e.g. when copying from an IBatch.
            internal set { this._slaMinutes = value; }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets the process.
        /// </summary>
        /// <value>
        /// The activity process.
        /// </value>
        public ActivityProcess ActivityProcess { get; internal set; }

        /// <summary>
        /// Gets or sets the worker.
        /// </summary>
        /// <value>
        /// The worker.
        /// </value>
        public Worker Worker { get; internal set; }

        /// <summary>
        /// Gets or sets the activity.
        /// </summary>
        /// <value>
        /// The activity.
        /// </value>
        public Activity Activity { get; internal set; }

        /// <summary>
        /// Gets the activity that follows the current one.
        /// </summary>
        public Guid? ActivityNextStep => Activity?.PositiveNextActivity;

        /// <summary>
        /// Gets or sets the role.
        /// </summary>
        /// <value>
        /// The role.
        /// </value>
        public Role Role { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether [activity active].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [activity active]; otherwise, <c>false</c>.
        /// </value>
        public bool ActivityActive { get; internal set; }

        /// <summary>
        /// Gets or sets the locked worker time stamp.
        /// </summary>
        /// <value>
        /// The locked worker time stamp.
        /// </value>
        public DateTime? WorkerLockTimeStamp { get; internal set; }

        /// <summary>
        /// Gets or sets the locked user time stamp.
        /// </summary>
        /// <value>
        /// The locked user time stamp.
        /// </value>
        public DateTime? UserLockTimeStamp { get; internal set; }

        /// <summary>
        /// Gets or sets the scheduled deletion.
        /// </summary>
        /// <value>
        /// The scheduled deletion.
        /// </value>
        public DateTime? ScheduledDeletion { get; internal set; }

        /// <summary>
        /// Gets or sets the locked worker child identifier.
        /// </summary>
        /// <value>
        /// The locked worker child identifier.
        /// </value>
        public Guid? LockWorkerChildId { get; internal set; }

        /// <summary>
        /// Gets or sets the hold identifier.
        /// </summary>
        /// <value>
        /// The hold identifier.
        /// </value>
        public Guid? HoldId { get; internal set; }

        /// <summary>
        /// Gets the hold status.
        /// </summary>
        /// <value>
        /// The hold status.
        /// </value>
        public HoldStatus? HoldStatus { get; internal set; }

        /// <summary>
        /// Gets the scheduled hold verification.
        /// </summary>
        /// <value>
        /// The scheduled hold verification.
        /// </value>
        public DateTime? ScheduledHoldVerification { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Batch" /> class.
        /// </summary>
        public Batch()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Batch"/> class.
        /// </summary>
        /// <param name="locked">if set to <c>true</c> [locked].</param>
        /// <param name="status">The status.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="version">The version.</param>
        /// <param name="lockWorkerChildId">The lock worker child identifier.</param>
        public Batch(bool locked, ItemStatus status, Guid id, int version, Guid? lockWorkerChildId)
        {
            // The locked argument is stored inverted, so locked true gives _ReadOnly false.
            this._ReadOnly = !locked;
            this.Status = status;
            this.Id = id;
            this.Version = version;
            this.LockWorkerChildId = lockWorkerChildId;
        }

        /// <summary>
        /// Copies an IBatch. Activity, ActivityProcess and Role must be the
        /// Capture.Core.Data.Configuration types, since each is cast to that class before
        /// conversion to the API type; null ones leave the properties null.
        /// </summary>
        internal Batch(IBatch batch)
        {
            this.UserLockTimeStamp = batch.UserLockTimeStamp;
            this.WorkerLockTimeStamp = batch.WorkerLockTimeStamp;
            this.ScheduledDeletion = batch.ScheduledDeletion;
            this.Id = batch.GUID;
            this.Name = batch.Name;
            this.SlaMinutes = batch.SlaMinutes;
            this.Status = batch.Status;
            this._ReadOnly = batch.ReadOnly;
            this._LockedUserToken = batch.LockedUserToken;
            if (batch.Activity != null)
            {
                this.Activity = (Activity)(Capture.Core.Data.Configuration.Activity)batch.Activity;
            }

            this._ReadOnly = batch.ReadOnly;
            if (batch.ActivityProcess != null)
            {
                this.ActivityProcess = (ActivityProcess)(Capture.Core.Data.Configuration.ActivityProcess)batch.ActivityProcess;
            }

            if (batch.Role != null)
            {
                this.Role = (Role)(Capture.Core.Data.Configuration.Role)batch.Role;
            }

            this.ActivityActive = batch.ActivityActive;

            this.HoldId = batch.HoldId;
            this.HoldStatus = batch.HoldStatus;
            this.ScheduledHoldVerification = batch.ScheduledHoldVerification;
            this.Version = batch.Version;
            this.LockWorkerChildId = batch.LockedWorkerChildId;
        }

        /// <summary>
        /// Overwrites an existing Batch in place. A null source Activity clears Activity, but a
        /// null ActivityProcess or Role leaves the previous value.
        /// </summary>
        internal static void Replace(IBatch batch, Batch oldBatch)
        {
            oldBatch.UserLockTimeStamp = batch.UserLockTimeStamp;
            oldBatch.WorkerLockTimeStamp = batch.WorkerLockTimeStamp;
            oldBatch.ScheduledDeletion = batch.ScheduledDeletion;
            oldBatch.Id = batch.GUID;
            oldBatch.Name = batch.Name;
            oldBatch.SlaMinutes = batch.SlaMinutes;
            oldBatch.Status = batch.Status;
            oldBatch._ReadOnly = batch.ReadOnly;
            oldBatch._LockedUserToken = batch.LockedUserToken;

            if (batch.Activity != null)
            {
                oldBatch.Activity = (Activity)(Capture.Core.Data.Configuration.Activity)batch.Activity;
            }
            else
            {
                oldBatch.Activity = null;
            }

            oldBatch._ReadOnly = batch.ReadOnly;
            if (batch.ActivityProcess != null)
            {
                oldBatch.ActivityProcess = (ActivityProcess)(Capture.Core.Data.Configuration.ActivityProcess)batch.ActivityProcess;
            }

            if (batch.Role != null)
            {
                oldBatch.Role = (Role)(Capture.Core.Data.Configuration.Role)batch.Role;
            }

            oldBatch.ActivityActive = batch.ActivityActive;

            oldBatch.HoldId = batch.HoldId;
            oldBatch.HoldStatus = batch.HoldStatus;
            oldBatch.ScheduledHoldVerification = batch.ScheduledHoldVerification;
            oldBatch.Version = batch.Version;
            oldBatch.LockWorkerChildId = batch.LockedWorkerChildId;
        }

        /// <summary>
        /// Builds the Capture.Core.Data.WorkItems.Batch for this API batch; Activity,
        /// ActivityProcess and Role are rebuilt against the given cluster rather than copied.
        /// </summary>
        internal static IBatch ConvertToIBatch(ICluster cluster, Batch apiBatch)
        {
            Capture.Core.Data.WorkItems.Batch newBatch = new Capture.Core.Data.WorkItems.Batch();
            newBatch.WorkerLockTimeStamp = apiBatch.WorkerLockTimeStamp;
            newBatch.UserLockTimeStamp = apiBatch.UserLockTimeStamp;
            newBatch.ScheduledDeletion = apiBatch.ScheduledDeletion;
            newBatch.Name = apiBatch.Name;
            newBatch.SlaMinutes = apiBatch.SlaMinutes;
            newBatch.CoreDb = new Capture.Core.Data.Access.CoreDB(cluster.ConnectionString);
            // GUID and BatchID both take the API Id.
            newBatch.GUID = apiBatch.Id;
            if (apiBatch.ActivityProcess != null)
            {
                newBatch.ActivityProcess = new Capture.Core.Data.Configuration.ActivityProcess(cluster, apiBatch.ActivityProcess);
            }

            if (apiBatch.Role != null)
            {
                newBatch.Role = Api.Configuration.Role.ConvertToIRole(cluster, apiBatch.Role);
            }

            newBatch.CoreDb = cluster.CoreDB;
            newBatch.BatchID = apiBatch.Id;
            newBatch.Status = apiBatch.Status;
            // ReadOnly comes straight from _ReadOnly, so a locked API batch gives ReadOnly false.
            newBatch.ReadOnly = apiBatch._ReadOnly;
            newBatch.ActivityActive = apiBatch.ActivityActive;
            newBatch.BatchID = apiBatch.Id;

            // Metadata is keyed by the batch Id with WorkItemType.Batch.
            newBatch.Metadata = new Capture.Core.Data.WorkItems.Metadata(apiBatch.Id, WorkItemType.Batch, null);
            newBatch.LockedUserToken = apiBatch.LockedUserToken;
            if (apiBatch.Activity != null)
            {
                newBatch.Activity = new Capture.Core.Data.Configuration.Activity(cluster, apiBatch.Activity);
            }
            else
            {
                newBatch.Activity = null;
            }

            newBatch.Version = apiBatch.Version;

            newBatch.HoldId = apiBatch.HoldId;
            newBatch.HoldStatus = apiBatch.HoldStatus;
            newBatch.ScheduledHoldVerification = apiBatch.ScheduledHoldVerification;
            // The API LockWorkerChildId maps to LockedWorkerChildId here, and back again in the
            // constructor and Replace.
            newBatch.LockedWorkerChildId = apiBatch.LockWorkerChildId;
            return newBatch;
        }
    }
}
