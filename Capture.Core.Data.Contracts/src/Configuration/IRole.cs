/*
 * Defines a role keyed by a Guid through IManagementObject<Guid>, with a name, default activity
 * process and job thread counts and a default poll interval, each marked ManagementProperty.
 */
using Capture.Core.Data.Contracts.Management;
using System;

namespace Capture.Core.Data.Contracts.Configuration
{
    public interface IRole : IManagementObject<Guid>
    {
        [ManagementProperty]
        String Name { get; set; }
        [ManagementProperty]
        Int32 DefaultActivityProcessThreads { get; set; }
        [ManagementProperty]
        Int32 DefaultJobThreads { get; set; }
        [ManagementProperty]
        Int32 DefaultPollInterval { get; set; }
    }
}
