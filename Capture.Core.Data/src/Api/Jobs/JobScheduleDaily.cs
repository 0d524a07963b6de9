namespace Capture.Core.Data.Api.Jobs
{
    using System;
    using Capture.Core.Data.Contracts.Jobs;

    /// <summary>
    /// Job Schedule Daily Information
    /// </summary>
    [Serializable]
    public class JobScheduleDaily
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>
        /// The start time.
        /// </value>
        public TimeSpan StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>
        /// The end time.
        /// </value>
        public TimeSpan EndTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="JobScheduleDaily" /> is deleted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if deleted; otherwise, <c>false</c>.
        /// </value>
        public bool Deleted { get; set; }

        /// <summary>
        /// Gets or sets the parent job schedule identifier.
        /// </summary>
        /// <value>
        /// The parent job schedule identifier.
        /// </value>
        public Guid ParentJobScheduleId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="JobScheduleDaily" /> class.
        /// </summary>
        public JobScheduleDaily()
        {
        }

        /// <summary>
        /// Copies the contract values field by field. StartTime and EndTime are taken as they come,
        /// with no check that EndTime falls after StartTime or that either lies within one day.
        /// </summary>
        internal JobScheduleDaily(IJobScheduleDaily jobScheduleDaily)
        {
            this.Id = jobScheduleDaily.ID;
            this.StartTime = jobScheduleDaily.StartTime;
            this.EndTime = jobScheduleDaily.EndTime;
            this.Deleted = jobScheduleDaily.Deleted;
            // The parent id is copied from the source, not derived from the JobSchedule holding
            // this entry, so nothing here keeps the two in step.
            this.ParentJobScheduleId = jobScheduleDaily.ParentJobScheduleId;
        }

        /// <summary>
        /// Replace operation modifying the current job schedule object
        /// </summary>
        /// <param name="jobScheduleDaily">Core Data Job Schedule</param>
        /// <param name="oldjobScheduleDaily">API Job Schedule</param>
        public static void Replace(Capture.Core.Data.Contracts.Jobs.IJobScheduleDaily jobScheduleDaily, JobScheduleDaily oldjobScheduleDaily)
        {
            // Writes into the existing object instead of creating one, so anything holding
            // oldjobScheduleDaily sees the new values. Id and ParentJobScheduleId are overwritten
            // too, so the object can end up under a different parent.
            oldjobScheduleDaily.Id = jobScheduleDaily.ID;
            oldjobScheduleDaily.StartTime = jobScheduleDaily.StartTime;
            oldjobScheduleDaily.EndTime = jobScheduleDaily.EndTime;
            oldjobScheduleDaily.Deleted = jobScheduleDaily.Deleted;
            oldjobScheduleDaily.ParentJobScheduleId = jobScheduleDaily.ParentJobScheduleId;
        }

        /// <summary>
        /// Implicit conversion from the Core.Data.Jobs.JobSchedule.
        /// </summary>
        /// <param name="oldjobScheduleDaily">The job schedule</param>
        public static implicit operator JobScheduleDaily(Capture.Core.Data.Jobs.JobScheduleDaily oldjobScheduleDaily) => new JobScheduleDaily(oldjobScheduleDaily);
    }
}
