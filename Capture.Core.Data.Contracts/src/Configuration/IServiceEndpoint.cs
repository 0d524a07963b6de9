/*
 * Defines a service endpoint keyed by an Int32 through IManagementObject<Int32>, naming a machine,
 * a service and a temp directory, each marked ManagementProperty.
 */
using Capture.Core.Data.Contracts.Management;
using System;

namespace Capture.Core.Data.Contracts.Configuration {
    public interface IServiceEndpoint : IManagementObject<Int32> {
        [ManagementProperty]
        String MachineName { get; set; }
        [ManagementProperty]
        String ServiceName { get; set; }
        [ManagementProperty]
        String TempDirectory { get; set; }

    }
}
