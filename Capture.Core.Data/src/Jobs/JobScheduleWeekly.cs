/*
 * Holds one weekly entry of a job schedule as a management object keyed by Guid. It stores a Day
 * value, a soft-delete flag and the ID of the parent schedule. Its constructors either bind it to
 * a ManagementDB built from a cluster or a core database connection string, or copy the values of
 * an interface or API object.
 */
using System;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Jobs
{
    [ManagementClass("Jobs_JobSchedulesWeekly", true)]
    public class JobScheduleWeekly : ManagementObject<Guid>, IJobScheduleWeekly
    {
        #region Fields

        [ManagementProperty]
        public Day DayOfWeek { get; set; }

        [ManagementProperty]
        public bool Deleted { get; set; }

        [ManagementProperty]
        public Guid ParentJobScheduleId { get; set; }

        #endregion

        #region ctors

        public JobScheduleWeekly()
        {
        }

        /// <summary>
        /// Builds an entry bound to the cluster's management database. An omitted or empty id gets
        /// a fresh Guid, while any other id is kept unchanged. The day parameter is stored in
        /// DayOfWeek.
        /// </summary>
        public JobScheduleWeekly(ICluster cluster, Day day, bool deleted, Guid parentJobScheduleId, Guid id = default(Guid))
        {
            ManagementDb = new ManagementDB(cluster);
            ID = id == Guid.Empty ? Guid.NewGuid() : id;
            DayOfWeek = day;
            Deleted = deleted;
            ParentJobScheduleId = parentJobScheduleId;
        }

        /// <summary>
        /// Works like the cluster constructor, but the management database is opened from the core
        /// database's connection string.
        /// </summary>
        public JobScheduleWeekly(ICoreDB coreDb, Day day, bool deleted, Guid parentJobScheduleId, Guid id = default(Guid))
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            ID = id == Guid.Empty ? Guid.NewGuid() : id;
            DayOfWeek = day;
            Deleted = deleted;
            ParentJobScheduleId = parentJobScheduleId;
        }

        /// <summary>
        /// Copies values only and leaves ManagementDb unset, so this constructor gives the instance
        /// no database binding.
        /// </summary>
        public JobScheduleWeekly(IJobScheduleWeekly jobScheduleWeekly)
        {
            ID = jobScheduleWeekly.ID;
            DayOfWeek = jobScheduleWeekly.DayOfWeek;
            Deleted = jobScheduleWeekly.Deleted;
            ParentJobScheduleId = jobScheduleWeekly.ParentJobScheduleId;
        }

        /// <summary>
        /// Uses the API object's Id as given, with no empty-to-new-Guid substitution, unlike the
        /// cluster and core database constructors.
        /// </summary>
        public JobScheduleWeekly(ICluster cluster, Api.Jobs.JobScheduleWeekly jobScheduleWeeklyApi)
        {
            ManagementDb = new ManagementDB(cluster);
            ID = jobScheduleWeeklyApi.Id;
            DayOfWeek = jobScheduleWeeklyApi.DayOfWeek;
            Deleted = jobScheduleWeeklyApi.Deleted;
            ParentJobScheduleId = jobScheduleWeeklyApi.ParentJobScheduleId;
        }

        #endregion
    }
}
