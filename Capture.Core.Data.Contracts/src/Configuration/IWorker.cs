/*
 * Defines a worker keyed by an Int32 through IManagementObject<Int32>, giving where it runs, the
 * Guid of its role, and its thread, poll and profile settings.
 */
using System;
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Contracts.Configuration {
    public interface IWorker : IManagementObject<Int32> {
        [ManagementProperty]
        string MachineName { get; set; }
        [ManagementProperty]
        string ServiceName { get; set; }
        [ManagementProperty]
        Guid RoleID { get; set; }
        /// <summary>
        /// Int16 holds at most 32767 and is narrower than the Int32 defaults on IRole, so copying a
        /// role default into Threads or JobThreads needs an explicit cast.
        /// </summary>
        [ManagementProperty]
        Int16 Threads { get; set; }
        [ManagementProperty]
        Int16 JobThreads { get; set; }
        [ManagementProperty]
        Int32 PollInterval { get; set; }
        [ManagementProperty]
        String Profile { get; set; }
    }
}
