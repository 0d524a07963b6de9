/*
 * Defines a scheduled job as a work item extended with its script, schedule, parameters, run times
 * and lock, plus the byte enums JobScope and JobType that classify it. A job refers to a script
 * through JobScriptId and JobScriptName and to a schedule through JobScheduleId.
 */
using Capture.Core.Data.Contracts.WorkItems;
using System;

namespace Capture.Core.Data.Contracts.Jobs
{
    public interface IScheduledJob : IWorkItem
    {
        /// <summary>
        /// This Id is separate from the Guid GUID inherited from IWorkItem.
        /// </summary>
        Guid Id { get; set; }
        string Name { get; set; }
        string DisplayName { get; set; }
        Guid JobScriptId { get; set; }
        string JobScriptName { get; set; }
        Guid JobScheduleId { get; set; }
        string ScriptBlock { get; set; }
        /// <summary>
        /// Nullable, matching the DateTime? lastRuntime parameter of
        /// IJobSchedule.NextScheduleTimeUTC, whereas NextRuntime is a plain DateTime and cannot be
        /// null.
        /// </summary>
        DateTime? LastRun { get; set; }
        string Parameters { get; set; }
        string Limiter { get; set; }
        JobScope Scope { get; set; }
        JobType Type { get; set; }
        DateTime NextRuntime { get; set; }
        Boolean Enabled { get; set; }
        bool SystemCreated { get; set; }
        /// <summary>
        /// A non-nullable int, unlike the int? WorkerId inherited from IWorkItem, so this field
        /// cannot express a missing worker as null.
        /// </summary>
        int LockedWorkerId { get; set; }
    }

    [global::System.Runtime.Serialization.DataContractAttribute]
    public enum JobScope : byte
    {
        [global::System.Runtime.Serialization.EnumMember]
        Worker = 0,
        [global::System.Runtime.Serialization.EnumMember]
        Machine = 1,
        [global::System.Runtime.Serialization.EnumMember]
        Cluster = 2,
        [global::System.Runtime.Serialization.EnumMember]
        Role = 3,
        [global::System.Runtime.Serialization.EnumMember]
        Migration = 4
    }

    [global::System.Runtime.Serialization.DataContractAttribute]
    public enum JobType : byte
    {
        [global::System.Runtime.Serialization.EnumMember]
        Import = 0,
        [global::System.Runtime.Serialization.EnumMember]
        Maintenance = 1,
        [global::System.Runtime.Serialization.EnumMember]
        Custom = 2,
        [global::System.Runtime.Serialization.EnumMember]
        System = 3,
        [global::System.Runtime.Serialization.EnumMember]
        Health = 4,
        [global::System.Runtime.Serialization.EnumMember]
        Activity = 5
    }
}
