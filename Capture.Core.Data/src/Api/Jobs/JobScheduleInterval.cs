namespace Capture.Core.Data.Api.Jobs
{
    using System;
    using Capture.Core.Data.Contracts.Jobs;

    /// <summary>
    /// Job Schedule for repeating at an interval
    /// </summary>
    [Serializable]
    public class JobScheduleInterval
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the interval.
        /// </summary>
        /// <value>
        /// The interval.
        /// </value>
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="JobScheduleInterval" /> is deleted.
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
        /// Initializes a new instance of the <see cref="JobScheduleInterval" /> class.
        /// </summary>
        public JobScheduleInterval()
        {
        }

        /// <summary>
        /// Copies the contract values as they are. Interval is not checked, so a zero or negative
        /// span passes through unchanged.
        /// </summary>
        internal JobScheduleInterval(IJobScheduleInterval jobScheduleInterval)
        {
            this.Id = jobScheduleInterval.ID;
            this.Interval = jobScheduleInterval.Interval;
            this.Deleted = jobScheduleInterval.Deleted;
            // The parent id is copied, not derived from any owning JobSchedule, so it matches the
            // owner only if the source kept it in step.
            this.ParentJobScheduleId = jobScheduleInterval.ParentJobScheduleId;
        }

        /// <summary>
        /// Replace operation modifying the current job schedule object
        /// </summary>
        /// <param name="jobScheduleWeekly">Core Data Job Schedule</param>
        /// <param name="oldJobScheduleInterval">API Job Schedule</param>
        public static void Replace(Capture.Core.Data.Contracts.Jobs.IJobScheduleInterval jobScheduleWeekly, JobScheduleInterval oldJobScheduleInterval)
        {
            // Updates the existing object in place. Callers holding oldJobScheduleInterval see the
            // new values, including a possibly different Id and ParentJobScheduleId.
            oldJobScheduleInterval.Id = jobScheduleWeekly.ID;
            oldJobScheduleInterval.Interval = jobScheduleWeekly.Interval;
            oldJobScheduleInterval.Deleted = jobScheduleWeekly.Deleted;
            oldJobScheduleInterval.ParentJobScheduleId = jobScheduleWeekly.ParentJobScheduleId;
        }

        /// <summary>
        /// Implicit conversion from the Core.Data.Jobs.JobSchedule.
        /// </summary>
        /// <param name="jobScheduleInterval">The job schedule</param>
        public static implicit operator JobScheduleInterval(Capture.Core.Data.Jobs.JobScheduleInterval jobScheduleInterval) => new JobScheduleInterval(jobScheduleInterval);
    }
}
