/*
 * Represents one daily time window of a job schedule as a management object keyed by a Guid. The
 * window holds a start and end time of day, a deleted flag and the id of the parent schedule. The
 * class attribute and the four ManagementProperty attributes mark it for management handling. The
 * constructors only fill these values, and, when given a cluster or a core database, create the
 * ManagementDB that the object works through.
 */
using System;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.Management;
using api = Capture.Core.Data.Api;

namespace Capture.Core.Data.Jobs
{
    [ManagementClass("Jobs_JobSchedulesDaily", true)]
    public class JobScheduleDaily : ManagementObject<Guid>, IJobScheduleDaily
    {
        #region Constructors

        public JobScheduleDaily()
        {
            
        }

        /// <summary>
        /// Builds a window bound to the cluster's management database. An empty id, which is the
        /// default, is replaced by a fresh Guid, so a caller passes an existing id to rebuild a
        /// known window or omits it to create a new one.
        /// </summary>
        public JobScheduleDaily(ICluster cluster, TimeSpan startTime, TimeSpan endTime, bool deleted, Guid parentJobScheduleId, Guid id = new Guid())
        {
            ManagementDb = new ManagementDB(cluster);
            this.ID = id == Guid.Empty ? Guid.NewGuid() : id;
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.Deleted = deleted;
            this.ParentJobScheduleId = parentJobScheduleId;
        }
        
        /// <summary>
        /// Works like the cluster overload, but opens the management database from the core
        /// database's connection string.
        /// </summary>
        public JobScheduleDaily(ICoreDB coreDb, TimeSpan startTime, TimeSpan endTime, bool deleted, Guid parentJobScheduleId, Guid id = new Guid())
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            this.ID = id == Guid.Empty ? Guid.NewGuid() : id;
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.Deleted = deleted;
            this.ParentJobScheduleId = parentJobScheduleId;
        }

        /// <summary>
        /// Copies another IJobScheduleDaily field by field and keeps its id unchanged, even an
        /// empty one; this overload creates no ManagementDB.
        /// </summary>
        public JobScheduleDaily(IJobScheduleDaily jobScheduleDaily)
        {
            this.ID = jobScheduleDaily.ID;
            this.ID = jobScheduleDaily.ID;
            this.StartTime = jobScheduleDaily.StartTime;
            this.EndTime = jobScheduleDaily.EndTime;
            this.Deleted = jobScheduleDaily.Deleted;
            this.ParentJobScheduleId = jobScheduleDaily.ParentJobScheduleId;
        }

        /// <summary>
        /// Maps an API-layer schedule onto this type and takes its Id as given, with no fresh Guid
        /// substituted for an empty one.
        /// </summary>
        public JobScheduleDaily(ICluster cluster, api.Jobs.JobScheduleDaily jobScheduleDailyApi)
        {
            ManagementDb = new ManagementDB(cluster);
            this.ID = jobScheduleDailyApi.Id;
            this.StartTime = jobScheduleDailyApi.StartTime;
            this.EndTime = jobScheduleDailyApi.EndTime;
            this.Deleted = jobScheduleDailyApi.Deleted;
            this.ParentJobScheduleId = jobScheduleDailyApi.ParentJobScheduleId;
        }

        #endregion

        #region Implementation of IJobScheduleDaily

        /// <summary>
        /// Nothing here requires StartTime to precede EndTime or stay within one day, so any
        /// TimeSpan is stored.
        /// </summary>
        [ManagementProperty]
        public TimeSpan StartTime { get; set; }
        [ManagementProperty]
        public TimeSpan EndTime { get; set; }
        [ManagementProperty]
        public bool Deleted { get; set; }
        [ManagementProperty]
        public Guid ParentJobScheduleId { get; set; }


        #endregion
    }
}
