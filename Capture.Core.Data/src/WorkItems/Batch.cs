using System;
using System.Linq;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;

namespace Capture.Core.Data.WorkItems
{
    /// <summary>
    /// Concrete implementation of the Capture.Core.Data.Contracts.IBatch Class
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Batch))]
    public class Batch : WorkItem, IBatch
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Batch Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the SLA Minutes
        /// </summary>
        public int SlaMinutes { get; set; }

        /// <summary>
        /// Gets or sets the Batch Creation Date
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Gets or sets the Work Item Type.  Always <see cref="Capture.Core.Data.Contracts.Configuration.WorkItemType.Batch"/> for an instance of the Batch class
        /// </summary>
        public override WorkItemType WorkItemType
        {
            get
            {
                return WorkItemType.Batch;
            }
            // Assigned values, including those set while deserializing, are dropped, so the type
            // can never drift from Batch.
            set
            {
                //WorkItemType value will always be WorkItemType.Batch 
            }
        }

        #endregion //Properties

        #region "Constructors"
        /// <summary>
        /// Initializes a new instance of the Batch class
        /// </summary>
        public Batch() { }

        /// <summary>
        /// Initializes a new instance of the Batch class
        /// </summary>
        /// <param name="cluster">The cluster used to create the batch </param>
        /// <param name="batchId">The batch identifier</param>
        /// <param name="batchName">The batch name</param>
        /// <param name="activityProcessID">The activity process identifier the batch will be located in</param>
        /// <param name="slaMinutes">The sla minutes used to determie the batch's due date</param>
        /// <param name="status">The batch's status</param>
        /// <param name="activityActive">The flag specifying if the batch is active or not</param>
        public Batch(ICluster cluster, Guid batchId, string batchName, Guid activityProcessID, int slaMinutes, ItemStatus status, bool activityActive = true)
        {
            // Single throws InvalidOperationException when activityProcessID matches no process or
            // more than one, so the batch is never built against an unknown process.
            Name = batchName;
            this.SlaMinutes = slaMinutes;

            // Need to make sure that a unique ID is given to the batch
            this._guid = batchId == Guid.Empty ? Guid.NewGuid() : batchId;

            // Get the activity process and use it to populate the instance's activity
            IActivityProcess activityProcess = cluster.ActivityProcesses.Single(ap => ap.ID == activityProcessID);

            // With no first activity, Activity, Role and ActivityProcess stay unset and the batch
            // starts outside any step.
            if (activityProcess.FirstActivity != null)
            {
                this.Activity = activityProcess.FirstActivity;
                // The definition lookup must find exactly one match, but a missing role only
                // leaves Role null.
                this.Role = cluster.Roles.SingleOrDefault(r => r.ID == cluster.ActivityDefinitions.Single(sd => sd.ID.Equals(this.Activity.DefinitionID)).RoleID);
                this.ActivityProcess = activityProcess;
            }
            
            this.CoreDb = cluster.CoreDB;
            // A batch is its own top-level item, so BatchID equals its GUID.
            this.BatchID = this.GUID;
            this.Status = ItemStatus.Unassigned;
            Version = 1;
            this.WorkerId = 0;
            // A new batch starts writable; batches loaded from storage are handled by the other
            // constructor.
            _readOnly = false;
            this.ActivityActive = activityActive;
        }

        /// <summary>
        /// Initializes a new instance of the Batch class
        /// </summary>
        /// <param name="batchName">The name of the newly created batch</param>
        /// <param name="guid">The unique identifier from the database</param>
        /// <param name="creationDate">The creation date of the batch</param>
        /// <param name="status">The current status of the batch</param>
        /// <param name="activityActive">The current state of the batch</param>
        public Batch(string batchName, Guid guid, DateTime creationDate, ItemStatus status, bool activityActive = true)
        {
            // Builds a batch from stored values; Activity, CoreDb and Version are left at their
            // defaults.
            this.Name = batchName;
            this.CreationDate = creationDate;
            this._guid = guid;
            this.BatchID = this.GUID;
            this.Status = status;
            this.ActivityActive = activityActive;
            this.WorkerId = 0;
        }
        #endregion
       
        #region Methods

        /// <summary>
        /// Deletes the Batch Object
        /// </summary>
        public void Delete()
        {
             
        }
        #endregion //Methods
    }
}
