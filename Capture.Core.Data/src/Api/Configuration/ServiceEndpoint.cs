/*
 * Holds a service endpoint's machine name, service name, temporary directory and integer id. The
 * internal constructor copies an IServiceEndpoint into a new object, and Replace overwrites an
 * existing one. The implicit operator converts a Capture.Core.Data.Configuration.ServiceEndpoint
 * through the constructor.
 */
using System;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Api.Configuration
{
  [Serializable()]
  public class ServiceEndpoint
  {
    public int Id { get; set; }
    public String MachineName { get; set; }
    public String ServiceName { get; set; }
    public String TempDirectory { get; set; }

    public ServiceEndpoint()
    {
    }

    internal ServiceEndpoint(IServiceEndpoint serviceEndpoint)
    {
      MachineName = serviceEndpoint.MachineName;
      ServiceName = serviceEndpoint.ServiceName;
      TempDirectory = serviceEndpoint.TempDirectory;
      Id = serviceEndpoint.ID;
    }

    /// <summary>
    /// Updates oldServiceEndpoint in place, so every holder of that reference sees the new values.
    /// </summary>
    internal static void Replace(IServiceEndpoint serviceEndpoint, ServiceEndpoint oldServiceEndpoint)
    {
      oldServiceEndpoint.MachineName = serviceEndpoint.MachineName;
      oldServiceEndpoint.ServiceName = serviceEndpoint.ServiceName;
      oldServiceEndpoint.TempDirectory = serviceEndpoint.TempDirectory;
      oldServiceEndpoint.Id = serviceEndpoint.ID;
    }

    public static implicit operator ServiceEndpoint(Capture.Core.Data.Configuration.ServiceEndpoint serviceEndpoint)
    {
      return new ServiceEndpoint(serviceEndpoint);
    }
  }
}
