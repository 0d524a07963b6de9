namespace Capture.Core.Data.Api.Jobs
{
    using System;
    using System.Collections.Generic;
    using Capture.Core.Data.Contracts.Jobs;

    /// <summary>
    /// Job schedule definition
    /// </summary>
    [Serializable]
    public class JobSchedule
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="JobSchedule" /> is deleted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if deleted; otherwise, <c>false</c>.
        /// </value>
        public bool Deleted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [system created].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [system created]; otherwise, <c>false</c>.
        /// </value>
        public bool SystemCreated { get; set; }

        /// <summary>
        /// Gets or sets the job schedules daily.
        /// </summary>
        /// <value>
        /// The job schedules daily.
        /// </value>
        public List<JobScheduleDaily> JobSchedulesDaily { get; set; }

        /// <summary>
        /// Gets or sets the job schedules weekly.
        /// </summary>
        /// <value>
        /// The job schedules weekly.
        /// </value>
        public List<JobScheduleWeekly> JobSchedulesWeekly { get; set; }

        /// <summary>
        /// Gets or sets the job schedules monthly.
        /// </summary>
        /// <value>
        /// The job schedules monthly.
        /// </value>
        public List<JobScheduleMonthly> JobSchedulesMonthly { get; set; }

        /// <summary>
        /// Gets or sets the job schedules interval.
        /// </summary>
        /// <value>
        /// The job schedules interval.
        /// </value>
        public List<JobScheduleInterval> JobSchedulesInterval { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="JobSchedule" /> class.
        /// </summary>
        public JobSchedule()
        {
        }

        /// <summary>
        /// Builds the API copy from a contract instance. Scalar fields are copied as they are. The
        /// four child lists are always created fresh, so the result never shares a list with the
        /// source and never holds a null list, even when the source has no children.
        /// </summary>
        internal JobSchedule(IJobSchedule jobSchedule)
        {
            this.Id = jobSchedule.ID;
            this.Name = jobSchedule.Name;
            this.DisplayName = jobSchedule.DisplayName;
            this.Description = jobSchedule.Description;
            this.Deleted = jobSchedule.Deleted;
            this.SystemCreated = jobSchedule.SystemCreated;
            this.JobSchedulesDaily = new List<JobScheduleDaily>();
            this.JobSchedulesWeekly = new List<JobScheduleWeekly>();
            this.JobSchedulesMonthly = new List<JobScheduleMonthly>();
            this.JobSchedulesInterval = new List<JobScheduleInterval>();
            // Each element must be the concrete Capture.Core.Data.Jobs type, or the explicit cast
            // throws InvalidCastException. The cast feeds the implicit operator on the API child
            // class, which builds a separate API object. A null source collection makes foreach
            // throw NullReferenceException.
            foreach (IJobScheduleDaily jobScheduleDaily in jobSchedule.JobSchedulesDaily)
            {
                this.JobSchedulesDaily.Add((Capture.Core.Data.Jobs.JobScheduleDaily)jobScheduleDaily);
            }

            foreach (IJobScheduleWeekly jobScheduleWeekly in jobSchedule.JobSchedulesWeekly)
            {
                this.JobSchedulesWeekly.Add((Capture.Core.Data.Jobs.JobScheduleWeekly)jobScheduleWeekly);
            }

            foreach (IJobScheduleMonthly jobScheduleMonthly in jobSchedule.JobSchedulesMonthly)
            {
                this.JobSchedulesMonthly.Add((Capture.Core.Data.Jobs.JobScheduleMonthly)jobScheduleMonthly);
            }

            foreach (IJobScheduleInterval jobScheduleInterval in jobSchedule.JobSchedulesInterval)
            {
                this.JobSchedulesInterval.Add((Capture.Core.Data.Jobs.JobScheduleInterval)jobScheduleInterval);
            }
        }

        /// <summary>
        /// Replace operation modifying the current job schedule object
        /// </summary>
        /// <param name="jobSchedule">Core Data Job Schedule</param>
        /// <param name="oldJobSchedule">API Job Schedule</param>
        public static void Replace(Capture.Core.Data.Contracts.Jobs.IJobSchedule jobSchedule, JobSchedule oldJobSchedule)
        {
            // Overwrites every field of the existing API object in place, so references to
            // oldJobSchedule see the new values. The child lists are replaced, not cleared, so
            // code still holding the previous list objects keeps the old entries.
            oldJobSchedule.Id = jobSchedule.ID;
            oldJobSchedule.Name = jobSchedule.Name;
            oldJobSchedule.DisplayName = jobSchedule.DisplayName;
            oldJobSchedule.Description = jobSchedule.Description;
            oldJobSchedule.Deleted = jobSchedule.Deleted;
            oldJobSchedule.SystemCreated = jobSchedule.SystemCreated;
            oldJobSchedule.JobSchedulesDaily = new List<JobScheduleDaily>();
            oldJobSchedule.JobSchedulesWeekly = new List<JobScheduleWeekly>();
            oldJobSchedule.JobSchedulesMonthly = new List<JobScheduleMonthly>();
            oldJobSchedule.JobSchedulesInterval = new List<JobScheduleInterval>();
            // The same cast rule as in the constructor applies here. Source lists are walked in
            // order, so child order is kept.
            foreach (IJobScheduleDaily jobScheduleDaily in jobSchedule.JobSchedulesDaily)
            {
                oldJobSchedule.JobSchedulesDaily.Add((Capture.Core.Data.Jobs.JobScheduleDaily)jobScheduleDaily);
            }

            foreach (IJobScheduleWeekly jobScheduleWeekly in jobSchedule.JobSchedulesWeekly)
            {
                oldJobSchedule.JobSchedulesWeekly.Add((Capture.Core.Data.Jobs.JobScheduleWeekly)jobScheduleWeekly);
            }

            foreach (IJobScheduleMonthly jobScheduleMonthly in jobSchedule.JobSchedulesMonthly)
            {
                oldJobSchedule.JobSchedulesMonthly.Add((Capture.Core.Data.Jobs.JobScheduleMonthly)jobScheduleMonthly);
            }

            foreach (IJobScheduleInterval jobScheduleInterval in jobSchedule.JobSchedulesInterval)
            {
                oldJobSchedule.JobSchedulesInterval.Add((Capture.Core.Data.Jobs.JobScheduleInterval)jobScheduleInterval);
            }
        }

        /// <summary>
        /// Implicit conversion from the Core.Data.Jobs.JobSchedule.
        /// </summary>
        /// <param name="jobSchedule">The job schedule.</param>
        public static implicit operator JobSchedule(Capture.Core.Data.Jobs.JobSchedule jobSchedule) => new JobSchedule(jobSchedule);
    }
}
