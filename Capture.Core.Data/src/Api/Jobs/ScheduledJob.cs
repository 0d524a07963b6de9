/*
 * Represents a scheduled job with its script, schedule, scope, type, run times, status, locking
 * worker and parameters. Parameters keeps the parameter text, and ParameterList keeps the same
 * text parsed through ParameterList's implicit conversion from String. The internal constructor
 * builds a new object from an IScheduledJob, and the public Replace overwrites an existing one.
 * The implicit operator converts a Capture.Core.Data.Jobs.ScheduledJob through the constructor.
 */
using System;
using Capture.Core.Data.Contracts.Jobs;

namespace Capture.Core.Data.Api.Jobs
{
    [Serializable()]
    public class ScheduledJob
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public Guid JobScriptId { get; set; }
        public string JobScriptName { get; set; }
        public Guid JobScheduleId { get; set; }
        public string ScriptBlock { get; set; }
        public DateTime? LastRun { get; set; }
        public string Limiter { get; set; }
        public JobScope Scope { get; set; }
        public JobType Type { get; set; }
        public DateTime NextRuntime { get; set; }
        public string Parameters { get; set; }
        public bool Enabled { get; set; }
        public Core.Data.Contracts.WorkItems.ItemStatus Status { get; set; }
        /// <summary>
        /// Starts as an empty ParameterList so a default-constructed job has non-null lists. The
        /// IScheduledJob constructor and Replace overwrite it with a parsed one.
        /// </summary>
        public Core.Data.Api.Configuration.ParameterList ParameterList  = new Configuration.ParameterList();
        public bool SystemCreated { get; set; }
        public int LockedWorkerId { get; set; }

        public ScheduledJob()
        {
        }

        internal ScheduledJob(IScheduledJob scheduledJob)
        {
            this.JobScriptId = scheduledJob.JobScriptId;
            this.JobScriptName = scheduledJob.JobScriptName;
            this.Name = scheduledJob.Name;
            this.DisplayName = scheduledJob.DisplayName;
            this.JobScheduleId = scheduledJob.JobScheduleId;
            this.ScriptBlock = scheduledJob.ScriptBlock;
            this.Limiter = scheduledJob.Limiter;
            this.Scope = scheduledJob.Scope;
            this.Type = scheduledJob.Type;
            this.Id = scheduledJob.Id;
            this.Parameters = scheduledJob.Parameters;
            // Assigning the string invokes ParameterList's implicit operator, which parses it with
            // ParameterListLogic.GetParametersFromPowershellString. The result is a new
            // ParameterList built from the same text stored in Parameters on the line above.
            this.ParameterList = scheduledJob.Parameters;
            this.LockedWorkerId = scheduledJob.LockedWorkerId;
            this.LastRun = scheduledJob.LastRun;
            this.NextRuntime = scheduledJob.NextRuntime;
            this.Enabled = scheduledJob.Enabled;
            this.Status = scheduledJob.Status;
            this.SystemCreated = scheduledJob.SystemCreated;
        }

        /// <summary>
        /// Overwrites every member, including a freshly parsed ParameterList, so a ParameterList
        /// reference taken before the call keeps the old parameters.
        /// </summary>
        public static void Replace (IScheduledJob scheduledJob, ScheduledJob oldScheduledJob)
        {
            oldScheduledJob.JobScriptId = scheduledJob.JobScriptId;
            oldScheduledJob.LockedWorkerId = scheduledJob.LockedWorkerId;
            oldScheduledJob.JobScriptName = scheduledJob.JobScriptName;
            oldScheduledJob.Name = scheduledJob.Name;
            oldScheduledJob.DisplayName = scheduledJob.DisplayName;
            oldScheduledJob.JobScheduleId = scheduledJob.JobScheduleId;
            oldScheduledJob.ScriptBlock = scheduledJob.ScriptBlock;
            oldScheduledJob.Limiter = scheduledJob.Limiter;
            oldScheduledJob.Scope = scheduledJob.Scope;
            oldScheduledJob.Type = scheduledJob.Type;
            oldScheduledJob.Id = scheduledJob.Id;
            oldScheduledJob.Parameters = scheduledJob.Parameters;
            oldScheduledJob.ParameterList = scheduledJob.Parameters;
            oldScheduledJob.LastRun = scheduledJob.LastRun;
            oldScheduledJob.NextRuntime = scheduledJob.NextRuntime;
            oldScheduledJob.Enabled = scheduledJob.Enabled;
            oldScheduledJob.Status = scheduledJob.Status;
            oldScheduledJob.SystemCreated = scheduledJob.SystemCreated;
        }

        public static implicit operator ScheduledJob(Capture.Core.Data.Jobs.ScheduledJob scheduledJob)
        {
            return new ScheduledJob(scheduledJob);
        }
    }
}
