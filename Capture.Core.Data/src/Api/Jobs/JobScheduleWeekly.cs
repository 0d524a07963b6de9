namespace Capture.Core.Data.Api.Jobs
{
    using System;
    using Capture.Core.Data.Contracts.Jobs;

    /// <summary>
    /// Schedule a job to run periodically on specific days of the week.
    /// </summary>
    [Serializable]
    public class JobScheduleWeekly
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the day of week.
        /// </summary>
        /// <value>
        /// The day of week.
        /// </value>
        public Day DayOfWeek { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="JobScheduleWeekly" /> is deleted.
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
        /// Initializes a new instance of the <see cref="JobScheduleWeekly" /> class.
        /// </summary>
        public JobScheduleWeekly()
        {
        }

        /// <summary>
        /// Copies the contract values. DayOfWeek is of the Day type, not System.DayOfWeek, and its
        /// value is passed through without validation.
        /// </summary>
        internal JobScheduleWeekly(IJobScheduleWeekly jobScheduleWeekly)
        {
            this.Id = jobScheduleWeekly.ID;
            this.DayOfWeek = jobScheduleWeekly.DayOfWeek;
            this.Deleted = jobScheduleWeekly.Deleted;
            // The parent id is copied from the source, not taken from any owning JobSchedule, so
            // it matches the owner only if the source kept it in step.
            this.ParentJobScheduleId = jobScheduleWeekly.ParentJobScheduleId;
        }

        /// <summary>
        /// Replace operation modifying the current job schedule object
        /// </summary>
        /// <param name="jobScheduleWeekly">Core Data Job Schedule</param>
        /// <param name="oldjobScheduleWeekly">API Job Schedule</param>
        public static void Replace(Capture.Core.Data.Contracts.Jobs.IJobScheduleWeekly jobScheduleWeekly, JobScheduleWeekly oldjobScheduleWeekly)
        {
            // Updates in place, so callers holding oldjobScheduleWeekly see the new day, Deleted
            // flag, Id and parent id.
            oldjobScheduleWeekly.Id = jobScheduleWeekly.ID;
            oldjobScheduleWeekly.DayOfWeek = jobScheduleWeekly.DayOfWeek;
            oldjobScheduleWeekly.Deleted = jobScheduleWeekly.Deleted;
            oldjobScheduleWeekly.ParentJobScheduleId = jobScheduleWeekly.ParentJobScheduleId;
        }

        /// <summary>
        /// Implicit conversion from the Core.Data.Jobs.JobSchedule.
        /// </summary>
        /// <param name="oldJobScheduleWeekly">The job schedule</param>
        public static implicit operator JobScheduleWeekly(Capture.Core.Data.Jobs.JobScheduleWeekly oldJobScheduleWeekly) => new JobScheduleWeekly(oldJobScheduleWeekly);
    }
}
