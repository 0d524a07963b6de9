/*
 * Defines a job schedule built from lists of daily, weekly, monthly, interval and exclusion
 * entries, each with its own ID and Deleted flag and pointing back to its schedule through
 * ParentJobScheduleId. NextScheduleTimeUTC turns the schedule into the next run time in UTC from
 * an optional last run time and an optional time zone.
 */
using Capture.Core.Data.Contracts.Management;
using System;
using System.Collections.Generic;

namespace Capture.Core.Data.Contracts.Jobs
{
    public interface IJobSchedule : IManagementObject<Guid>
    {
        /// <summary>
        /// Redeclares the ID inherited from IManagementObject&lt;Guid&gt; and hides it, and one
        /// public property on an implementing class satisfies both.
        /// </summary>
        Guid ID { get; set; }
        string Name { get; set; }
        string DisplayName { get; set; }
        string Description { get; set; }
        bool Deleted { get; set; }
        bool SystemCreated { get; set; }
        List<IJobScheduleDaily> JobSchedulesDaily { get; set; }
        List<IJobScheduleWeekly> JobSchedulesWeekly { get; set; }
        List<IJobScheduleMonthly> JobSchedulesMonthly { get; set; }
        List<IJobScheduleInterval> JobSchedulesInterval { get; set; }
        List<IJobScheduleExclusion> JobSchedulesExclusion { get; set; }
        
        /// <summary>
        /// timeZone defaults to null; default values are compiled into each caller, so changing the
        /// default needs callers rebuilt.
        /// </summary>
        DateTime NextScheduleTimeUTC(DateTime? lastRuntime, TimeZoneInfo timeZone=null);
    }

    public interface IJobScheduleDaily
    {
        Guid ID { get; set; }
        TimeSpan StartTime { get; set; }
        TimeSpan EndTime { get; set; }
        bool Deleted { get; set; }
        Guid ParentJobScheduleId { get; set; }
    }

    public interface IJobScheduleExclusion
    {
        Guid ID { get; set; }
        DateTime ExcludedTimeStart { get; set; }
        DateTime ExcludedTimeEnd { get; set; }
        bool Deleted { get; set; }
        Guid ParentJobScheduleId { get; set; }
    }

    public interface IJobScheduleInterval
    {
        Guid ID { get; set; }
        bool Deleted { get; set; }
        TimeSpan Interval { get; set; }
        Guid ParentJobScheduleId { get; set; }
    }

    public interface IJobScheduleMonthly
    {
        Guid ID { get; set; }
        /// <summary>
        /// This is a plain Int32 day number, not the Day enum, and LastDay is a separate flag
        /// beside it.
        /// </summary>
        Int32 Day { get; set; }
        bool LastDay { get; set; }
        bool Deleted { get; set; }
        Guid ParentJobScheduleId { get; set; }
    }

    public interface IJobScheduleWeekly
    {
        Guid ID { get; set; }
        /// <summary>
        /// Uses the Day enum, so an entry can hold Weekend (7) or Weekday (8) as well as a single
        /// day.
        /// </summary>
        Day DayOfWeek { get; set; }
        bool Deleted { get; set; }
        Guid ParentJobScheduleId { get; set; }
    }
}
