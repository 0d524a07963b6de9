using System;
using System.Linq;
using Capture.Core.Data.Configuration;
using Xunit;

namespace Capture.Core.Data.Tests
{
    [Collection("core database")]
    public class ClusterTests
    {
        private readonly CoreDatabase _database;

        public ClusterTests(CoreDatabase database)
        {
            _database = database;
        }

        [Fact]
        public void OpensTheClusterFromTheSettings()
        {
            var cluster = _database.Cluster().Payload;

            Assert.Contains(cluster.Roles, r => r.Name == "Activity Processing");
            var entry = cluster.ActivityProcesses.Single(p => p.Name == "Entry Process");
            Assert.Equal("Entry", entry.Activities.Single().Name);
            Assert.Empty(cluster.Workers);
            Assert.Empty(cluster.JobScripts);
            Assert.Empty(cluster.JobSchedules);
        }
    }
}
