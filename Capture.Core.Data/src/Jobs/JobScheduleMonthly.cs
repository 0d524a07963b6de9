/*
 * Holds one monthly entry of a job schedule as a management object keyed by Guid. It stores a day
 * number, a last-day flag, a soft-delete flag and the ID of the parent schedule. Its constructors
 * either bind it to a ManagementDB built from a cluster or a core database connection string, or
 * copy the values of an interface or API object.
 */
using System;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Jobs
{
    [ManagementClass("Jobs_JobSchedulesMonthly", true)]
    public class JobScheduleMonthly : ManagementObject<Guid>, IJobScheduleMonthly
    {
        #region Fields

        /// <summary>
        /// Every constructor takes this value as given; none of them checks its range.
        /// </summary>
        [ManagementProperty]
        public int Day { get; set; }

        [ManagementProperty]
        public bool LastDay { get; set; }

        [ManagementProperty]
        public bool Deleted { get; set; }

        [ManagementProperty]
        public Guid ParentJobScheduleId { get; set; }

        #endregion

        #region ctors

        public JobScheduleMonthly()
        {
        }

        /// <summary>
        /// Builds an entry bound to the cluster's management database. An omitted or empty id is
        /// replaced by a fresh Guid, while a non-empty id is kept, so re-creating with a known id
        /// keeps that identity.
        /// </summary>
        public JobScheduleMonthly(ICluster cluster, int day, bool lastDay, bool deleted, Guid parentJobScheduleId, Guid id = default(Guid))
        {
            ManagementDb = new ManagementDB(cluster);
            ID = id == Guid.Empty ? Guid.NewGuid() : id;
            Day = day;
            LastDay = lastDay;
            Deleted = deleted;
            ParentJobScheduleId = parentJobScheduleId;
        }

        /// <summary>
        /// Works like the cluster constructor, but the management database is opened from the core
        /// database's connection string.
        /// </summary>
        public JobScheduleMonthly(ICoreDB coreDb, int day, bool lastDay, bool deleted, Guid parentJobScheduleId, Guid id = default(Guid))
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            ID = id == Guid.Empty ? Guid.NewGuid() : id;
            Day = day;
            LastDay = lastDay;
            Deleted = deleted;
            ParentJobScheduleId = parentJobScheduleId;
        }

        /// <summary>
        /// Copies values only and leaves ManagementDb unset, so this constructor gives the instance
        /// no database binding.
        /// </summary>
        public JobScheduleMonthly(IJobScheduleMonthly jobScheduleMonthly)
        {
            ID = jobScheduleMonthly.ID;
            Day = jobScheduleMonthly.Day;
            LastDay = jobScheduleMonthly.LastDay;
            Deleted = jobScheduleMonthly.Deleted;
            ParentJobScheduleId = jobScheduleMonthly.ParentJobScheduleId;
        }

        /// <summary>
        /// Uses the API object's Id as given, with no empty-to-new-Guid substitution, unlike the
        /// cluster and core database constructors.
        /// </summary>
        public JobScheduleMonthly(ICluster cluster, Api.Jobs.JobScheduleMonthly jobScheduleMonthlyApi)
        {
            ManagementDb = new ManagementDB(cluster);
            ID = jobScheduleMonthlyApi.Id;
            Day = jobScheduleMonthlyApi.Day;
            LastDay = jobScheduleMonthlyApi.LastDay;
            Deleted = jobScheduleMonthlyApi.Deleted;
            ParentJobScheduleId = jobScheduleMonthlyApi.ParentJobScheduleId;
        }

        #endregion
    }
}
