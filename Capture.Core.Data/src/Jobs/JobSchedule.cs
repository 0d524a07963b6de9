/*
 * Holds one named job schedule and works out its next run time from child rules: daily time
 * windows, weekly days, monthly days, a repeat interval and exclusion ranges. NextScheduleTimeUTC
 * converts the last run into the given time zone and adds the active interval through AddInterval.
 * It falls back to NextTimeOfDay when there is no active interval or the result breaks a rule,
 * then steps forward one day at a time until IsValid accepts the candidate, and converts the
 * result back to UTC. Each constructor creates the child lists through InitCollections before they
 * are read.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Jobs
{
    [ManagementClass("Jobs_JobSchedules", true)]
    public class JobSchedule : ManagementObject<Guid>, IJobSchedule
    {
        [ManagementProperty] public string Name { get; set; }

        [ManagementProperty] public string DisplayName { get; set; }

        [ManagementProperty] public string Description { get; set; }

        [ManagementProperty] public bool Deleted { get; set; }

        [ManagementProperty] public bool SystemCreated { get; set; }

        public List<IJobScheduleDaily> JobSchedulesDaily { get; set; }

        public List<IJobScheduleWeekly> JobSchedulesWeekly { get; set; }

        public List<IJobScheduleMonthly> JobSchedulesMonthly { get; set; }

        public List<IJobScheduleInterval> JobSchedulesInterval { get; set; }

        public List<IJobScheduleExclusion> JobSchedulesExclusion { get; set; }

        public JobSchedule()
        {
            InitCollections();
        }

        /// <summary>
        /// A default (empty) id is replaced with a fresh Guid, so every schedule built here gets a
        /// non-empty ID; the database handle is built from the cluster.
        /// </summary>
        public JobSchedule(ICluster cluster, string name, string displayName, bool deleted = false, Guid id = new Guid(), string description = "", bool systemCreated = false)
        {
            ManagementDb = new ManagementDB(cluster);
            Name = name;
            DisplayName = displayName;
            Description = description;
            Deleted = deleted;
            SystemCreated = systemCreated;
            ID = (id == Guid.Empty) ? Guid.NewGuid() : id;
            InitCollections();
        }

        /// <summary>
        /// Same as the cluster overload, except that the database handle comes from the connection
        /// string of coreDb.
        /// </summary>
        public JobSchedule(ICoreDB coreDb, string name, string displayName, bool deleted = false, Guid id = new Guid(), string description = "", bool systemCreated = false)
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            Name = name;
            DisplayName = displayName;
            Description = description;
            Deleted = deleted;
            SystemCreated = systemCreated;
            ID = (id == Guid.Empty) ? Guid.NewGuid() : id;
            InitCollections();
        }

        /// <summary>
        /// Copies the scalar fields and ID of another schedule; its daily, weekly, monthly and
        /// interval entries go into new lists, so a later Add or Remove on either schedule's lists
        /// leaves the other unchanged.
        /// </summary>
        public JobSchedule(IJobSchedule jobSchedule)
        {
            ManagementDb = new ManagementDB(jobSchedule.ManagementDb.ConnectionString);
            Name = jobSchedule.Name;
            DisplayName = jobSchedule.DisplayName;
            Description = jobSchedule.Description;

            InitCollections();

            foreach (var js in jobSchedule.JobSchedulesDaily)
            {
                JobSchedulesDaily.Add(js);
            }
            foreach (var js in jobSchedule.JobSchedulesWeekly)
            {
                JobSchedulesWeekly.Add(js);
            }
            foreach (var js in jobSchedule.JobSchedulesMonthly)
            {
                JobSchedulesMonthly.Add(js);
            }
            foreach (var js in jobSchedule.JobSchedulesInterval)
            {
                JobSchedulesInterval.Add(js);
            }

            Deleted = jobSchedule.Deleted;
            SystemCreated = jobSchedule.SystemCreated;

            ID = jobSchedule.ID;
        }

        /// <summary>
        /// Builds each child rule from its API counterpart through the matching constructor with
        /// the same cluster, and takes the ID from the API object unchanged.
        /// </summary>
        public JobSchedule(ICluster cluster, Capture.Core.Data.Api.Jobs.JobSchedule jobScheduleApi)
        {
            ManagementDb = new ManagementDB(cluster);
            Deleted = jobScheduleApi.Deleted;
            SystemCreated = jobScheduleApi.SystemCreated;


            InitCollections();
            foreach (var js in jobScheduleApi.JobSchedulesDaily)
            {
                JobSchedulesDaily.Add(new JobScheduleDaily(cluster, js));
            }
            foreach (var js in jobScheduleApi.JobSchedulesWeekly)
            {
                JobSchedulesWeekly.Add(new JobScheduleWeekly(cluster, js));
            }
            foreach (var js in jobScheduleApi.JobSchedulesMonthly)
            {
                JobSchedulesMonthly.Add(new JobScheduleMonthly(cluster, js));
            }
            foreach (var js in jobScheduleApi.JobSchedulesInterval)
            {
                JobSchedulesInterval.Add(new JobScheduleInterval(cluster, js));
            }
            


            ID = jobScheduleApi.Id;
        }

        private void InitCollections()
        {
            JobSchedulesDaily = new List<IJobScheduleDaily>();
            JobSchedulesWeekly = new List<IJobScheduleWeekly>();
            JobSchedulesMonthly = new List<IJobScheduleMonthly>();
            JobSchedulesInterval = new List<IJobScheduleInterval>();
            JobSchedulesExclusion = new List<IJobScheduleExclusion>();
        }

        /// <summary>
        /// Exclusions are not counted, so a schedule that has only exclusions has no children and
        /// NextScheduleTimeUTC returns DateTime.MaxValue for it.
        /// </summary>
        public bool HasChildren()
        {
            return JobSchedulesDaily.Any() || JobSchedulesWeekly.Any() || JobSchedulesMonthly.Any() ||
                   JobSchedulesInterval.Any();
        }

        public DateTime NextScheduleTimeUTC(DateTime? lastRuntime, TimeZoneInfo timeZone = null)
        {
            // A null last run means now, so the result lies after the current moment.
            if (lastRuntime == null)
            {
                lastRuntime = DateTime.UtcNow;
            }

            if (timeZone == null)
            {
                timeZone = TimeZoneInfo.Local;
            }

            // All rule checks below compare wall-clock values in timeZone, so lastRuntime is
            // treated as a UTC value here.
            lastRuntime = TimeZoneInfo.ConvertTimeFromUtc(lastRuntime.Value, timeZone);

            if (!HasChildren())
            {
                return DateTime.MaxValue;
            }

            var nextRuntime = AddInterval(lastRuntime.Value);

            // Example: interval 15 minutes, daily window 09:00–17:00, last run 16:50 local.
            // AddInterval gives 17:05, which is outside the window, so NextTimeOfDay moves the
            // candidate to 09:00 on the next day. Without an active interval this step always
            // runs.
            if (!JobSchedulesInterval.Any(j => j.Deleted == false) || !IsValid(nextRuntime))
            {
                nextRuntime = NextTimeOfDay(nextRuntime);
            }

            // Adds whole days and keeps the time of day; e.g. Saturday 09:00 with a Weekday rule
            // becomes Sunday 09:00 and then Monday 09:00.
            while (!IsValid(nextRuntime))
            {
                nextRuntime = nextRuntime.AddDays(1);

                // Ends the search when no date satisfies all rules together, such as an exclusion
                // range that covers every later candidate.
                if (nextRuntime.Year >= 3000)
                {
                    throw new ConfigurationErrorsException("Next schedule date could not be computed.");
                }
            }

            nextRuntime = TimeZoneInfo.ConvertTimeToUtc(nextRuntime, timeZone);
            return nextRuntime;
        }

        private DateTime AddInterval(DateTime lastRun)
        {
            var nextRun = lastRun;
            // Only entries with Deleted false count; with none, the last run is returned
            // unchanged.
            if (JobSchedulesInterval.Any(j => j.Deleted == false))
            {
                // Single throws when more than one entry is active; that case, and any other
                // exception raised inside this block, is reported with the message below.
                try
                {
                    var interval = JobSchedulesInterval.Single(j => j.Deleted == false);
                    nextRun = nextRun.Add(interval.Interval);
                }
                catch (Exception)
                {
                    throw new Exception($"More than one active interval for JobScheduleId: {this.ID}");
                }
            }

            return nextRun;
        }

        private bool IsValid(DateTime nextRuntime)
        {
            // Both ends of a daily window are inclusive and only the time of day is compared;
            // falling inside any one window is enough.
            if (JobSchedulesDaily.Count > 0 && !JobSchedulesDaily.Any(daily =>
                    daily.StartTime <= nextRuntime.TimeOfDay && nextRuntime.TimeOfDay <= daily.EndTime))
            {
                return false;
            }

            // Weekly entries are combined with OR: one matching entry accepts the date.
            if (JobSchedulesWeekly.Count > 0)
            {
                var verified = false;
                foreach (var weekly in JobSchedulesWeekly)
                {
                    switch (weekly.DayOfWeek)
                    {
                        case Day.Weekend:
                        {
                            if (nextRuntime.DayOfWeek == DayOfWeek.Sunday ||
                                nextRuntime.DayOfWeek == DayOfWeek.Saturday)
                            {
                                verified = true;
                            }

                            // continue skips the numeric comparison below, which only applies to
                            // single-day values.
                            continue;
                        }
                        case Day.Weekday:
                        {
                            // DayOfWeek runs from Sunday (0) to Saturday (6), so this range is
                            // Monday through Friday.
                            if (nextRuntime.DayOfWeek > DayOfWeek.Sunday && nextRuntime.DayOfWeek < DayOfWeek.Saturday)
                            {
                                verified = true;
                            }

                            continue;
                        }
                    }

                    // Depends on the single-day values of Day having the same numbers as
                    // System.DayOfWeek.
                    if ((int)nextRuntime.DayOfWeek == (int)weekly.DayOfWeek)
                    {
                        verified = true;
                    }
                }

                if (!verified)
                {
                    return false;
                }
            }

            if (JobSchedulesMonthly.Count > 0)
            {
                var verified = false;
                foreach (var monthly in JobSchedulesMonthly)
                {
                    if (nextRuntime.Day == monthly.Day)
                    {
                        verified = true;
                    }

                    // LastDay matches the final day of whichever month the candidate falls in,
                    // e.g. the 29th in February 2024 and the 30th in April.
                    if (monthly.LastDay)
                    {
                        var daysInMonth = DateTime.DaysInMonth(nextRuntime.Year, nextRuntime.Month);
                        if (nextRuntime.Day == daysInMonth)
                        {
                            verified = true;
                        }
                    }
                }

                if (!verified)
                {
                    return false;
                }
            }

            if (JobSchedulesExclusion.Count > 0)
            {
                // The candidate must lie outside every exclusion range; a time equal to
                // ExcludedTimeStart or ExcludedTimeEnd counts as excluded.
                if (!JobSchedulesExclusion.All(exclusion =>
                        exclusion.ExcludedTimeStart > nextRuntime || nextRuntime > exclusion.ExcludedTimeEnd))
                {
                    return false;
                }
            }

            return true;
        }

        private DateTime NextTimeOfDay(DateTime lastRuntime)
        {
            DateTime runDate;

            var tempLastRun = new DateTime(lastRuntime.Ticks);

            if (JobSchedulesDaily.Any())
            {
                // Sorting by StartTime makes the first match below the earliest start still ahead
                // today.
                var schedulesDaily = (from o in JobSchedulesDaily orderby o.StartTime select o).ToList();

                // The comparison is strict, so a candidate exactly at a start time moves on to the
                // next start rather than the same one.
                var nextDaily = schedulesDaily.FirstOrDefault(f => f.StartTime > lastRuntime.TimeOfDay);
                // No start remains today, so wrap to the earliest start tomorrow; e.g. starts
                // 09:00 and 13:00 with a candidate of 17:05 give 09:00 the next day.
                if (nextDaily == null)
                {
                    nextDaily = schedulesDaily.FirstOrDefault();
                    tempLastRun = new DateTime(tempLastRun.Year, tempLastRun.Month, tempLastRun.Day);
                    tempLastRun = tempLastRun.AddDays(1);
                }
                else
                {
                    tempLastRun = new DateTime(tempLastRun.Year, tempLastRun.Month, tempLastRun.Day);
                }

                tempLastRun = tempLastRun.Add(nextDaily.StartTime);
            }
            else
            {
                // Without daily windows the next candidate is midnight of the following day.
                tempLastRun = new DateTime(tempLastRun.Year, tempLastRun.Month, tempLastRun.Day);
                tempLastRun = tempLastRun.AddDays(1);
            }

            runDate = tempLastRun;

            return runDate;
        }
    }
}
