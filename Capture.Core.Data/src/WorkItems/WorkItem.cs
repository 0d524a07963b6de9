using Capture.Core.Data.Access;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Capture.Core.Data.Contracts.Jobs;
using System.Runtime.Serialization;

namespace Capture.Core.Data.WorkItems
{
    /// <summary>
    /// The basic work item.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(WorkItem))]
    public abstract class WorkItem : IWorkItem
    {
        #region Fields
        /// <summary>
        /// Holds the value of the <see cref="GUID"/> cproperty.
        /// </summary>
        protected Guid _guid;

        /// <summary>
        /// Holds the value of the <see cref="WaitExpirationTime"/> property.
        /// </summary>
        protected DateTime _waitExpirationTime;

        /// <summary>
        /// Holds the value of the <see cref="Status"/> property.
        /// </summary>
        protected ItemStatus _status;

        protected bool _readOnly = true;

        private Metadata _metadata;
        private Capture.Core.Data.Configuration.Activity _activity;
        private ActivityDefinition _activityDefinition;
        private IActivityProcess _activityProcess;
        private ICoreDB _coreDb;
        private IRole _role;
        private Guid? _lockedWorkerChildId;
        #endregion //Fields
        #region Properties

        /// <summary>
        /// Gets or sets the work item type.
        /// </summary>
        /// <value>
        /// The work item type.
        /// </value>
        public abstract WorkItemType WorkItemType { get; set; }

        /// <summary>
        /// Gets or sets a values indicating the current record version of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        /// <value>
        /// An <see cref="int"/> indicating the current record version of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </value>
        public int Version { get; set; }
        /// <summary>
        /// Gets or sets the <see cref="IActivityProcess"/> for this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        /// <value>
        /// A <see cref="IActivityProcess"/> for this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </value>
        public IActivityProcess ActivityProcess
        {
            get { return this._activityProcess; }
            set
            {
                if (value == null)
                {
                    _activityProcess = null;
                }
                else
                {
                    // The getter returns this new ActivityProcess built from value, never the
                    // instance that was assigned.
                    this._activityProcess = new Capture.Core.Data.Configuration.ActivityProcess(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ICoreDB"/> object related to this 
        /// <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        /// <value>
        /// A <see cref="CoreDB"/> object related to this 
        /// <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </value>
        public ICoreDB CoreDb
        {
            get
            {
                return this._coreDb;
            }
            set
            {
                // Every assignment is wrapped in a new CoreDB, so the getter never returns the
                // instance that was assigned.
                this._coreDb = new Data.Access.CoreDB(value);
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="Contracts.WorkItems.IWorkItem"/> state of this
        /// <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> representing the locked state of this 
        /// <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </value>
        public string LockedUserToken { get; set; }

        /// <summary>
        /// Gets or sets the worker child ID of the locked state.
        /// </summary>
        /// <value>
        /// The identifier of the locked worker child.
        /// </value>
        public Guid? LockedWorkerChildId
        {
            get
            {
                return _lockedWorkerChildId;
            }

            set
            {
                _lockedWorkerChildId = value;
            }
        }

        /// <summary>
        /// Gets or sets who has locked the <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        /// <value>
        /// An <see cref="int"/> represeting who has locked the <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </value>
        public int? WorkerId { get; set; }

        /// <summary>
        /// Gets or sets the value indicating the activity state of this 
        /// <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        /// <value>
        /// A <see cref="bool"/> describing the activity state of this 
        /// <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </value>
        public bool ActivityActive { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether or not this 
        /// <see cref="Contracts.WorkItems.IWorkItem"/> object is suspended.
        /// </summary>
        /// <value>
        /// A <see cref="bool"/> describing the suspended state of this 
        /// <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </value>
        public bool Suspended { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        /// <value>
        /// A <see cref="Guid"/> representing the unique identifier
        /// of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </value>
        public Guid GUID
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Gets or sets the value indiciating whether or not this 
        /// <see cref="Contracts.WorkItems.IWorkItem"/> is a read-only data object or not.
        /// </summary>
        /// <value>
        /// <see cref="bool.True"/> if the <see cref="Contracts.WorkItems.IWorkItem"/> object is read-only
        /// and <see cref="bool.False"/> if it is not.
        /// </value>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets a value indicating whether or not this <see cref="Contracts.WorkItems.IWorkItem"/> object is
        /// the master.
        /// </summary>
        /// <value>
        /// <see cref="bool.True"/> if this <see cref="Contracts.WorkItems.IWorkItem"/> object is the master and
        /// <see cref="bool.False"/> if it is not.
        /// </value>
        public bool IsMaster
        {
            get
            {
                // Only scheduled jobs and batches count as masters. Commit rejects every other
                // work item.
                if (this is IScheduledJob || this is Batch)
                    return true;

                return false;
            }
            private set { }
        }
       

        /// <summary>
        /// Gets or sets the due date of this Capture.Core.Data.Contracts.WorkItems.IWorkItem object.
        /// </summary>
        public DateTime DueDate { get; set; }

        /// <summary>
        /// Enter activity process
        /// </summary>
        /// <param name="cluster">The cluster the activity process exist within</param>
        /// <param name="activityProcess">The activity process to enter</param>
        public void EnterActivityProcess(ICluster cluster, IActivityProcess activityProcess)
        {
            // Activity must be set first because the definition lookup reads
            // Activity.DefinitionID. RoleID is then taken from that definition.
            this.Activity = new Capture.Core.Data.Configuration.Activity(activityProcess.FirstActivity);
            // Single throws InvalidOperationException if no definition, or more than one, has the
            // activity's DefinitionID.
            this.ActivityDefinition = new ActivityDefinition(cluster.ActivityDefinitions.Single(sd => sd.ID.Equals(this.Activity.DefinitionID)));
            this.RoleID = this.ActivityDefinition.RoleID;
        }

        /// <summary>
        /// Gets a the <see cref="Contracts.Configuration.IActivity"/> object this
        /// Capture.Core.Data.Contracts.WorkItems.IWorkItem increments.
        /// </summary>
        public Contracts.Configuration.IActivity Activity
        {
            get
            {
                return _activity;
            }

            set
            {
                if (value != null)
                {
                    // Stores a new Activity built from value, so the getter never returns the
                    // assigned instance.
                    _activity = new Capture.Core.Data.Configuration.Activity(value);
                }
                else
                {
                    _activity = null;
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="ActivityDefinition"/> for this 
        /// Capture.Core.Data.Contracts.WorkItems.IWorkItem.
        /// </summary>
        public IActivityDefinition ActivityDefinition {
            get {
                return this._activityDefinition;
            }
            set {
                if (value == null)
                {
                    this._activityDefinition = null;
                }
                else
                {
                    // Stores a new ActivityDefinition built from value, so the getter never
                    // returns the assigned instance.
                    this._activityDefinition = new ActivityDefinition(value);
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="IRole"/> for this <see cref="IWorkItem"/> object.
        /// </summary>
        public IRole Role {
            get { 
                return this._role;
            }
            set {
                if (value == null)
                {
                    this._role = null;
                }
                else
                {
                    // Stores a new Role built from value, so the getter never returns the assigned
                    // instance.
                    this._role = new Capture.Core.Data.Configuration.Role(value);
                }
            }
        }

        /// <summary>
        ///  Gets the Role ID of the Current Step
        /// </summary>
        public Guid RoleID { get; set; }

        /// <summary>
        /// Gets or sets the optional worker lock timestamp of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        public DateTime? WorkerLockTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the optional user lock timestamp of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        public DateTime? UserLockTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the optionally scheduled item deletion date of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        public DateTime? ScheduledDeletion { get; set; }

        /// <summary>
        /// Gets or sets the hold identifier of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        public Guid? HoldId { get; set; }

        /// <summary>
        /// Gets or sets the optional <see cref="Contracts.WorkItems.HoldStatus"/> of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        public HoldStatus? HoldStatus { get; set; }

        /// <summary>
        /// Gets or sets the optional schedule hold verification date of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        public DateTime? ScheduledHoldVerification { get; set; }

        /// <summary>
        /// Gets or sets the batch identifier of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        public Guid BatchID { get; set; }

        #endregion //Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the WorkItem class
        /// </summary>
        public WorkItem() { }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Saves this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        public void Save()
        {
            // Scheduled jobs are never created as work items here.
            if (this is IScheduledJob)
                return;

            // Only Unassigned items are created. Moving to Created afterwards makes a repeated
            // Save a no-op.
            if (this.Status == ItemStatus.Unassigned)
            {
                // A batch is created under its Name; any other item is created under its GUID
                // string. Activity must be non-null here.
                this.CoreDb.CreateWorkItem(this.BatchID, this.RoleID, this.Activity.ID, (this as Batch)?.Name ?? this.GUID.ToString());
                this.Version = 1;
                this.Status = ItemStatus.Created;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ItemStatus"/> of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        /// <value>
        /// The <see cref="ItemStatus"/> of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </value>
        public ItemStatus Status {
            get 
            {
                return _status;
            }
            set {
                _status = value;
            }
        }

        /// <summary>
        /// Updates just manual queue item
        /// </summary>
        public void UpdateManualQueueItem()
        {
            CoreDb.CommitItemToManual(this);
        }

        /// <summary>
        /// Commits the changes.
        /// </summary>
        /// <param name="deleteManualQueue">Indicates a DeleteManualQueue stored procedure should be executed to remove Manual Queue entries</param>
        public void Commit(bool deleteManualQueue = true)
        {
            // Can only commit a master
            if (!this.IsMaster)
                throw new Exception("Commit may only be called on the master object");

            // Can only commit a locked object
            if (this.ReadOnly)
                throw new Exception("Commit may not be called because item is not locked");

            // Process scheduled job
            if (this is IScheduledJob)
            {
                // Completing the job replaces the whole save and commit path for scheduled jobs.
                this.CoreDb.CompleteJob((IScheduledJob)this);
                return;
            }

            // Save
            Save();

            // If the activity is not active then the work item is to be updated, but not moved in Capture
            if (!this.ActivityActive)
            {
                // With an inactive activity the item is updated in place, and deleteManualQueue is
                // forwarded unchanged.
                this.CoreDb.CommitItem(this, deleteManualQueue);
            }
            else
            {
                // The activity is active, so we will move the item
                switch (this.Status)
                {
                    case Contracts.WorkItems.ItemStatus.Released:
                        // A released batch is completed. A released item that is not a batch makes
                        // no database call.
                        if (this is Batch)
                            this.CoreDb.CompleteItem(this);
                        break;

                    default:
                        // Every other status is committed in place, and deleteManualQueue is
                        // forwarded.
                        this.CoreDb.CommitItem(this, deleteManualQueue);
                        break;
                }
            }

            // Success!
            this.ReadOnly = true;
        }

        /// <summary>
        /// Locks the work item object preventing others from accessing this item.
        /// </summary>
        public bool Lock(bool lockWorker = false, string userToken = null)
        {
            // ReadOnly is cleared, and the change logged, only when the database reports the lock
            // as taken.
            bool isLocked = this.CoreDb.LockWorkItem(this.GUID, lockWorker, userToken);   

            if (isLocked)
            {
                this.ReadOnly = false;
                // An empty or null token leaves any previously recorded LockedUserToken in place.
                if (!string.IsNullOrEmpty(userToken))
                {
                    this.LockedUserToken = userToken;
                }

                CoreLogger.LogBatchLockChange(this.GUID, userToken, lockWorker);
            }

            return isLocked;
        }

        /// <summary>
        /// Unlocks this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        public bool Unlock(bool unlockWorker = false, bool unlockUser = false)
        {
            // ReadOnly is set only on a successful unlock, while the log entry below is written
            // whether or not the unlock succeeded.
            bool isUnlocked = this.CoreDb.UnlockWorkItem(this.GUID, unlockWorker, unlockUser);

            if (isUnlocked)
            {
                this.ReadOnly = true;
                if (unlockUser)
                {
                    // The token is cleared only when the user lock was requested to be released
                    // and the unlock succeeded.
                    this.LockedUserToken = null;
                }
            }
            CoreLogger.LogBatchLockChange(this.GUID, "", unlockWorker);

            return isUnlocked;
        }

        /// <summary>
        /// Sets this <see cref="Contracts.WorkItems.IWorkItem"/> object in an error state.
        /// </summary>
        /// <param name="exc">The reason why this <see cref="Contracts.WorkItems.IWorkItem"/> object is in an error state.</param>
        public void Error(System.Exception exc)
        {
            // If ErrorItem throws, ReadOnly keeps its current value.
            this.CoreDb.ErrorItem(this, exc);
            this.ReadOnly = true;
        }

        /// <summary>
        /// Releases this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        /// <remarks>
        /// This method marks this <see cref="Contracts.WorkItems.IWorkItem"/> object to go to the next
        /// <see cref="Contracts.Configuration.IActivity"/> of its <see cref="Contracts.Configuration.IActivityProcess"/>.
        /// </remarks>
        public void Release()
        {
            // If ReleaseItem throws, ReadOnly keeps its current value.
            this.CoreDb.ReleaseItem(this);
            this.ReadOnly = true;
        }

        /// <summary>
        /// Gets or sets the <see cref="IManualQueueFieldCollection"/> collection for the work item
        /// </summary>
        public IManualQueueFieldCollection ManualQueueFields { get; set; }

        /// <summary>
        /// Gets or set the Metadata object of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        /// <value>
        /// The <see cref="Metadata"/> of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </value>
        public Metadata Metadata 
        {
            get
            {
                // Created lazily on first read. Because the setter discards assignments, this is
                // always the instance built from this item.
                if (this._metadata == null)
                {
                    this._metadata = new Metadata(this);
                }

                return this._metadata;
            }

            set
            {

            }
        }

        /// <summary>
        /// Gets or sets the index of this <see cref="Contracts.WorkItems.IWorkItem"/> object.
        /// </summary>
        /// <value>
        /// The <see cref="int"/> indicating the index of this <see cref="Contracts.WorkItems.IWorkItem"/>
        /// object.
        /// </value>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether or not this 
        /// <see cref="Contracts.WorkItems.IWorkItem"/> object is dirty.
        /// </summary>
        /// <value>
        /// The <see cref="bool"/> indicating whether or not this 
        /// <see cref="Contracts.WorkItems.IWorkItem"/> object is dirty.
        /// </value>
        public bool IsDirty { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether or not this <see cref="Contracts.WorkItems.IWorkItem"/>
        /// will use the legacy search stored procedure or default to the new procedure.
        /// </summary>
        /// <value>
        /// The value indicating whether or not this <see cref="Contracts.WorkItems.IWorkItem"/>
        /// will use the legacy search stored procedure or default to the new procedure.
        /// </value>
        public bool UseLegacy { get; set; }
        #endregion //Methods
    }
}
