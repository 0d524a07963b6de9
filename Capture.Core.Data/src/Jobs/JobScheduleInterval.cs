/*
 * Holds one interval entry of a job schedule as a management object keyed by Guid: a TimeSpan, a
 * soft-delete flag and the ID of the parent schedule. Its constructors build it in one of two
 * ways. Some bind it to a ManagementDB built from either a cluster or a core database connection
 * string. The others copy the values of an interface or API object.
 */
using System;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Jobs
{
    [ManagementClass("Jobs_JobSchedulesInterval", true)]
    public class JobScheduleInterval : ManagementObject<Guid>, IJobScheduleInterval
    {
        #region Fields

        [ManagementProperty]
        public bool Deleted { get; set; }

        [ManagementProperty]
        public TimeSpan Interval { get; set; }

        [ManagementProperty]
        public Guid ParentJobScheduleId { get; set; }

        #endregion

        #region ctors

        public JobScheduleInterval()
        {
        }

        /// <summary>
        /// Builds an entry bound to the cluster's management database. An omitted or empty id is
        /// replaced by a fresh Guid, so two calls without an id give two distinct IDs, while a
        /// non-empty id is kept unchanged.
        /// </summary>
        public JobScheduleInterval(ICluster cluster, TimeSpan interval, bool deleted, Guid parentJobScheduleId, Guid id = default(Guid))
        {
            ManagementDb = new ManagementDB(cluster);
            ID = id == Guid.Empty ? Guid.NewGuid() : id;
            Interval = interval;
            Deleted = deleted;
            ParentJobScheduleId = parentJobScheduleId;
        }

        /// <summary>
        /// Works like the cluster constructor, but the management database is opened from the core
        /// database's connection string.
        /// </summary>
        public JobScheduleInterval(ICoreDB coreDb, TimeSpan interval, bool deleted, Guid parentJobScheduleId, Guid id = default(Guid))
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            ID = id == Guid.Empty ? Guid.NewGuid() : id;
            Interval = interval;
            Deleted = deleted;
            ParentJobScheduleId = parentJobScheduleId;
        }

        /// <summary>
        /// Copies values only. ManagementDb is left unset here, so this instance gets no database
        /// binding from this constructor.
        /// </summary>
        public JobScheduleInterval(IJobScheduleInterval jobScheduleInterval)
        {
            ID = jobScheduleInterval.ID;
            Interval = jobScheduleInterval.Interval;
            Deleted = jobScheduleInterval.Deleted;
            ParentJobScheduleId = jobScheduleInterval.ParentJobScheduleId;
        }

        /// <summary>
        /// Takes the API object's Id as given, without the empty-to-new-Guid substitution the other
        /// constructors apply.
        /// </summary>
        public JobScheduleInterval(ICluster cluster, Api.Jobs.JobScheduleInterval jobScheduleIntervalApi)
        {
            ManagementDb = new ManagementDB(cluster);
            ID = jobScheduleIntervalApi.Id;
            Interval = jobScheduleIntervalApi.Interval;
            Deleted = jobScheduleIntervalApi.Deleted;
            ParentJobScheduleId = jobScheduleIntervalApi.ParentJobScheduleId;
        }

        #endregion
    }
}
