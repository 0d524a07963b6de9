/*
 * Checks how JobSchedule.NextScheduleTimeUTC derives the next run from the last run and the
 * schedule's interval, daily, weekly and monthly parts. Each schedule is built in memory only.
 */
using System;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Jobs;
using Xunit;

namespace Capture.Core.Data.Tests
{
    public class JobScheduleTests
    {
        /// <summary>
        /// Passing TimeZoneInfo.Utc makes the expected wall-clock times equal UTC, so the cases do
        /// not depend on the machine's zone.
        /// </summary>
        private static DateTime Next(JobSchedule schedule, DateTime lastRun)
        {
            return schedule.NextScheduleTimeUTC(lastRun, TimeZoneInfo.Utc);
        }

        [Fact]
        public void IntervalRunsWithinItsDailyWindowAndWaitsForTheNextWindow()
        {
            var schedule = new JobSchedule();
            schedule.JobSchedulesInterval.Add(new JobScheduleInterval { Interval = TimeSpan.FromHours(1) });
            schedule.JobSchedulesDaily.Add(new JobScheduleDaily { StartTime = TimeSpan.FromHours(9), EndTime = TimeSpan.FromHours(12) });

            // Inside the 9:00 to 12:00 window, the hourly interval simply adds one hour: 9:30
            // gives 10:30. From 11:30, adding one hour gives 12:30, which is past the window, so
            // the next run moves to 9:00 the next day.
            Assert.Equal(new DateTime(2024, 3, 5, 10, 30, 0), Next(schedule, new DateTime(2024, 3, 5, 9, 30, 0)));
            // the window ends before the next run: the first start of the next day
            Assert.Equal(new DateTime(2024, 3, 6, 9, 0, 0), Next(schedule, new DateTime(2024, 3, 5, 11, 30, 0)));
        }

        [Fact]
        public void DeletedIntervalIsLeftOut()
        {
            var schedule = new JobSchedule();
            // Because the interval is marked Deleted, only the 18:00 daily start counts. From 7:00
            // the next run is therefore 18:00, not 8:00.
            schedule.JobSchedulesInterval.Add(new JobScheduleInterval { Interval = TimeSpan.FromHours(1), Deleted = true });
            schedule.JobSchedulesDaily.Add(new JobScheduleDaily { StartTime = TimeSpan.FromHours(18), EndTime = TimeSpan.FromHours(18) });

            Assert.Equal(new DateTime(2024, 3, 5, 18, 0, 0), Next(schedule, new DateTime(2024, 3, 5, 7, 0, 0)));
        }

        [Fact]
        public void DailyRunsAtTheNextStartTime()
        {
            var schedule = new JobSchedule();
            schedule.JobSchedulesDaily.Add(new JobScheduleDaily { StartTime = TimeSpan.FromHours(18), EndTime = TimeSpan.FromHours(18) });
            // The starts were added 18:00 first, yet from 19:00 the next run is 6:00 the next day.
            // The earliest upcoming start wins regardless of the order the starts were added.
            schedule.JobSchedulesDaily.Add(new JobScheduleDaily { StartTime = TimeSpan.FromHours(6), EndTime = TimeSpan.FromHours(6) });

            Assert.Equal(new DateTime(2024, 3, 5, 18, 0, 0), Next(schedule, new DateTime(2024, 3, 5, 7, 0, 0)));
            Assert.Equal(new DateTime(2024, 3, 6, 6, 0, 0), Next(schedule, new DateTime(2024, 3, 5, 19, 0, 0)));
        }

        [Fact]
        public void WeeklyAndMonthlyPickTheNextMatchingDay()
        {
            var weekend = new JobSchedule();
            weekend.JobSchedulesWeekly.Add(new JobScheduleWeekly { DayOfWeek = Day.Weekend });
            weekend.JobSchedulesDaily.Add(new JobScheduleDaily { StartTime = TimeSpan.FromHours(6), EndTime = TimeSpan.FromHours(6) });
            // Monday 1 January 2024 -> Saturday the 6th
            Assert.Equal(new DateTime(2024, 1, 6, 6, 0, 0), Next(weekend, new DateTime(2024, 1, 1, 7, 0, 0)));

            var wednesday = new JobSchedule();
            wednesday.JobSchedulesWeekly.Add(new JobScheduleWeekly { DayOfWeek = Day.Wednesday });
            // With no daily part, the run falls at midnight of the matching day, here Wednesday 3
            // January.
            Assert.Equal(new DateTime(2024, 1, 3), Next(wednesday, new DateTime(2024, 1, 1, 7, 0, 0)));

            var lastDay = new JobSchedule();
            // LastDay with a Day past any month's length still resolves: in leap-year February
            // 2024 it gives the 29th.
            lastDay.JobSchedulesMonthly.Add(new JobScheduleMonthly { Day = 40, LastDay = true });
            Assert.Equal(new DateTime(2024, 2, 29), Next(lastDay, new DateTime(2024, 2, 10, 12, 0, 0)));

            var fifteenth = new JobSchedule();
            fifteenth.JobSchedulesMonthly.Add(new JobScheduleMonthly { Day = 15 });
            // From 12:00 on 15 February, midnight of that day has already passed, so the next run
            // is 15 March.
            Assert.Equal(new DateTime(2024, 3, 15), Next(fifteenth, new DateTime(2024, 2, 15, 12, 0, 0)));
        }

        [Fact]
        public void ScheduleWithoutPartsNeverRuns()
        {
            // With no parts at all, this overload without a time zone returns DateTime.MaxValue as
            // "never".
            Assert.Equal(DateTime.MaxValue, new JobSchedule().NextScheduleTimeUTC(DateTime.UtcNow));
        }
    }
}
