/*
 * Represents one scheduled job as a work item that carries its script, schedule and run
 * bookkeeping, and hands itself to the core database when finished. Every constructor except the
 * parameterless one sets Id and the inherited GUID to the same value, and WorkItemType always
 * reports ScheduledJob. CoreDb has to be set, through a cluster or a copied job, before Commit is
 * called, since Commit passes this job to CoreDb.CompleteJob.
 */
using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.WorkItems;

namespace Capture.Core.Data.Jobs
{
    [KnownType(typeof(ScheduledJob))]
    [DataContract]
    public class ScheduledJob : WorkItem, IScheduledJob
    {
        /// <summary>
        /// The setter discards assignments, so serializers or base-class code writing this property
        /// cannot change the type.
        /// </summary>
        public override WorkItemType WorkItemType
        {
            set { }
            get => WorkItemType.ScheduledJob;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public Guid JobScriptId { get; set; }

        public string JobScriptName { get; set; }

        public Guid JobScheduleId { get; set; }

        public string ScriptBlock { get; set; }

        public DateTime? LastRun { get; set; }

        public string Parameters { get; set; }

        public string Limiter { get; set; }

        public JobScope Scope { get; set; }

        public JobType Type { get; set; }

        public DateTime NextRuntime { get; set; }

        public bool Enabled { get; set; }

        public bool SystemCreated { get; set; }
        public Guid? WorkerChildId { get; set; }

        public int LockedWorkerId { get; set; }

        /// <summary>
        /// Leaves every property at its default, including Id, GUID and CoreDb.
        /// </summary>
        public ScheduledJob()
        {
        }

        public ScheduledJob(Guid jobScriptId, string jobScriptName, Guid jobScheduleId, string name, string displayName,
            string scriptBlock,
            string limiter, JobScope scope, JobType type, string parameters, DateTime nextRuntime,
            DateTime? lastRun = null,
            Guid id = new Guid(), bool enabled = true, ItemStatus? status = null,
            ICluster cluster = null, bool sysCreated = false, Guid? workerChildId = null)
        {
            // A missing status defaults to NotStarted.
            status ??= ItemStatus.NotStarted;
            JobScriptId = jobScriptId;
            JobScriptName = jobScriptName;
            Name = name;
            DisplayName = displayName;
            JobScheduleId = jobScheduleId;
            ScriptBlock = scriptBlock;
            Limiter = limiter;
            Scope = scope;
            Type = type;
            Parameters = parameters;
            NextRuntime = nextRuntime;
            LastRun = lastRun;
            Enabled = enabled;
            Status = status.Value;
            SystemCreated = sysCreated;
            WorkerChildId = workerChildId;

            // An empty id, the default, gets a fresh Guid; Id and GUID share the value so both
            // identifiers refer to the same job.
            if (id == Guid.Empty)
            {
                Id = Guid.NewGuid();
                GUID = Id;
            }
            else
            {
                Id = id;
                GUID = id;
            }

            // Without a cluster CoreDb stays unset, and Commit cannot complete the job until it is
            // assigned.
            if (cluster != null)
            {
                CoreDb = cluster.CoreDB;
            }
        }

        /// <summary>
        /// The source must be a ScheduledJob, because CoreDb is read through a cast that throws
        /// InvalidCastException for any other IScheduledJob implementation. WorkerChildId is taken
        /// from the source's LockedWorkerChildId.
        /// </summary>
        public ScheduledJob(IScheduledJob scheduledJob)
        {
            JobScriptId = scheduledJob.JobScriptId;
            JobScriptName = scheduledJob.JobScriptName;
            JobScheduleId = scheduledJob.JobScheduleId;
            Name = scheduledJob.Name;
            DisplayName = scheduledJob.DisplayName;
            ScriptBlock = scheduledJob.ScriptBlock;
            Limiter = scheduledJob.Limiter;
            Scope = scheduledJob.Scope;
            Type = scheduledJob.Type;
            Parameters = scheduledJob.Parameters;
            NextRuntime = scheduledJob.NextRuntime;
            LastRun = scheduledJob.LastRun;
            Id = scheduledJob.Id;
            Enabled = scheduledJob.Enabled;
            Status = scheduledJob.Status;
            GUID = scheduledJob.Id;
            SystemCreated = scheduledJob.SystemCreated;
            WorkerChildId = scheduledJob.LockedWorkerChildId;
            CoreDb = ((ScheduledJob) scheduledJob).CoreDb;
        }

        public ScheduledJob(ICluster cluster, Api.Jobs.ScheduledJob jobScheduleApi)
        {
            JobScriptId = jobScheduleApi.JobScriptId;
            JobScriptName = jobScheduleApi.JobScriptName;
            JobScheduleId = jobScheduleApi.JobScheduleId;
            Name = jobScheduleApi.Name;
            DisplayName = jobScheduleApi.DisplayName;
            ScriptBlock = jobScheduleApi.ScriptBlock;
            Limiter = jobScheduleApi.Limiter;
            Scope = jobScheduleApi.Scope;
            Type = jobScheduleApi.Type;
            // Parameters are stored as the text returned by the API parameter list's ToString.
            Parameters = jobScheduleApi.ParameterList.ToString();
            NextRuntime = jobScheduleApi.NextRuntime;
            LastRun = jobScheduleApi.LastRun;
            Id = jobScheduleApi.Id;
            Enabled = jobScheduleApi.Enabled;
            Status = jobScheduleApi.Status;
            GUID = jobScheduleApi.Id;
            SystemCreated = jobScheduleApi.SystemCreated;
            WorkerChildId = LockedWorkerChildId;
            CoreDb = cluster.CoreDB;
        }


        /// <summary>
        /// Requires CoreDb to be set, either from a cluster or copied from another job.
        /// </summary>
        public void Commit()
        {
            CoreDb.CompleteJob(this);
        }

        public void Error(Exception exc)
        {
        }
    }
}
