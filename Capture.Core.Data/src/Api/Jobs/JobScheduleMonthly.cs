namespace Capture.Core.Data.Api.Jobs
{
    using System;
    using Capture.Core.Data.Contracts.Jobs;

    /// <summary>
    /// Job Schedule Monthly information
    /// </summary>
    [Serializable]
    public class JobScheduleMonthly
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the day.
        /// </summary>
        /// <value>
        /// The day.
        /// </value>
        public int Day { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [last day].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [last day]; otherwise, <c>false</c>.
        /// </value>
        public bool LastDay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="JobScheduleMonthly" /> is deleted.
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
        /// Initializes a new instance of the <see cref="JobScheduleMonthly" /> class.
        /// </summary>
        public JobScheduleMonthly()
        {
        }

        /// <summary>
        /// Day and LastDay are copied independently. There is no range check on Day and no rule
        /// tying the two together, so whatever combination the source holds is kept.
        /// </summary>
        internal JobScheduleMonthly(IJobScheduleMonthly jobScheduleMonthly)
        {
            this.Id = jobScheduleMonthly.ID;
            this.Day = jobScheduleMonthly.Day;
            this.LastDay = jobScheduleMonthly.LastDay;
            this.Deleted = jobScheduleMonthly.Deleted;
            // The parent id is copied, not derived from the JobSchedule holding this entry, so
            // nothing here keeps the two in step.
            this.ParentJobScheduleId = jobScheduleMonthly.ParentJobScheduleId;
        }

        /// <summary>
        /// Replace operation modifying the current job schedule object
        /// </summary>
        /// <param name="jobScheduleMonthly">Core Data Job Schedule</param>
        /// <param name="oldjobScheduleMonthly">API Job Schedule</param>
        public static void Replace(Capture.Core.Data.Contracts.Jobs.IJobScheduleMonthly jobScheduleMonthly, JobScheduleMonthly oldjobScheduleMonthly)
        {
            // Overwrites the existing object in place. References to oldjobScheduleMonthly see the
            // new Day, LastDay and Deleted values, as well as any changed Id or parent id.
            oldjobScheduleMonthly.Id = jobScheduleMonthly.ID;
            oldjobScheduleMonthly.Day = jobScheduleMonthly.Day;
            oldjobScheduleMonthly.LastDay = jobScheduleMonthly.LastDay;
            oldjobScheduleMonthly.Deleted = jobScheduleMonthly.Deleted;
            oldjobScheduleMonthly.ParentJobScheduleId = jobScheduleMonthly.ParentJobScheduleId;
        }

        /// <summary>
        /// Implicit conversion from the Core.Data.Jobs.JobSchedule.
        /// </summary>
        /// <param name="oldJobScheduleMonthly">The job schedule</param>
        public static implicit operator JobScheduleMonthly(Capture.Core.Data.Jobs.JobScheduleMonthly oldJobScheduleMonthly) => new JobScheduleMonthly(oldJobScheduleMonthly);
    }
}
