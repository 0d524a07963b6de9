/*
 * An integration test of job scheduling against the shared core database. It adds a job script and
 * a schedule with one part of each of the four kinds, reads them back through a fresh cluster, and
 * edits a daily part. It then creates a scheduled job on that schedule, renames it, finds it by
 * search and count, stops it, unlocks jobs and removes it.
 */
using System;
using System.Linq;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Jobs;
using Xunit;
using static Capture.Core.Data.Tests.ApiAssert;

namespace Capture.Core.Data.Tests
{
    [Collection("core database")]
    public class JobTests
    {
        private readonly CoreDatabase _database;

        public JobTests(CoreDatabase database)
        {
            _database = database;
        }

        [Fact]
        public void SchedulesAJobAndFindsStopsAndRemovesIt()
        {
            var cluster = _database.Cluster();
            var script = Ok(JobScriptLogic.Add(cluster, "Cleanup", "Remove-Item $path", "Clean up", JobType.Maintenance, JobScope.Cluster, "", null, false, false));
            var schedule = Ok(JobScheduleLogic.Add(cluster, "Nightly", "Nightly", null, "every night", false));
            // A daily window from 01:00 to 05:00. The end time is what the test later changes to
            // 06:00.
            Ok(JobScheduleDailyLogic.Add(cluster, schedule, null, TimeSpan.FromHours(1), TimeSpan.FromHours(5), null, null, null, null, null, null, null));
            Ok(JobScheduleWeeklyLogic.Add(cluster, schedule, null, Day.Monday, null));
            Ok(JobScheduleMonthlyLogic.Add(cluster, schedule, null, 1, false, null));
            Ok(JobScheduleIntervalLogic.Add(cluster, schedule, null, TimeSpan.FromMinutes(30), null));

            cluster = _database.Cluster();
            Assert.Equal("Remove-Item $path", Ok(JobScriptLogic.Get(cluster, script.Id)).Single().Script);
            var stored = Ok(JobScheduleLogic.Get(cluster, schedule.Id)).Single();
            Assert.Equal(TimeSpan.FromHours(5), stored.JobSchedulesDaily.Single().EndTime);
            // Changes the loaded object in place and saves it with Set. The check on the next line
            // reads it back through a new cluster, so it proves the change was stored.
            stored.JobSchedulesDaily.Single().EndTime = TimeSpan.FromHours(6);
            Ok(JobScheduleDailyLogic.Set(cluster, stored.JobSchedulesDaily.Single()));
            Assert.Equal(TimeSpan.FromHours(6), Ok(JobScheduleLogic.Get(_database.Cluster(), schedule.Id)).Single().JobSchedulesDaily.Single().EndTime);
            Assert.Equal(Day.Monday, stored.JobSchedulesWeekly.Single().DayOfWeek);
            Assert.Equal(1, stored.JobSchedulesMonthly.Single().Day);
            Assert.Equal(TimeSpan.FromMinutes(30), stored.JobSchedulesInterval.Single().Interval);

            var job = Ok(ScheduledJobLogic.Add(cluster, script, null, null, "cleanup", stored, "Clean up", null, null, null, "$path='x'", null, true, null, false));
            // Only checks that adding the job computed a next runtime that is not earlier than one
            // minute ago.
            Assert.True(job.NextRuntime > DateTime.UtcNow.AddMinutes(-1));
            var found = Ok(ScheduledJobLogic.Get(cluster, null, script.Id)).Single();
            Assert.Equal(JobScope.Cluster, found.Scope);
            Ok(ScheduledJobLogic.Set(cluster, found, null, "Clean up all"));
            // Searches in lower case for "clean", ordered by Name ascending, with a page size of
            // 10 and page 0. The result must show the DisplayName set just before.
            var page = Ok(ScheduledJobLogic.Search(cluster, "clean", null, null, null, null, null, null, null, null, null, "Name", "ASC", 10, 0));
            Assert.Equal("Clean up all", page.Single().DisplayName);
            // The count is given "Clean up" in a different parameter position from the search, and
            // the expected count is one.
            Assert.Equal(1, Ok(ScheduledJobLogic.SearchCount(cluster, null, "Clean up", null, null, null, null, null, null, null, null, null, null, null, null)));
            Ok(ScheduledJobLogic.Stop(cluster, found, null));
            Ok(ScheduledJobLogic.UnlockAllJobs(cluster, 7));

            Ok(ScheduledJobLogic.Remove(cluster, null, found.Id));
            // After Remove, looking the job up by its script id finds nothing.
            Assert.Empty(Ok(ScheduledJobLogic.Get(cluster, null, script.Id)));
        }
    }
}
