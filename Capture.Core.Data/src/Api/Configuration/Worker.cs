/*
 * Holds a worker service's machine, service name, role, activity and job thread counts, poll
 * interval, id and profile. The internal constructor copies an IWorker into a new object, and
 * Replace overwrites an existing one. The implicit operator converts a
 * Capture.Core.Data.Configuration.Worker through the constructor.
 */
using System;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Api.Configuration
{
  [Serializable()]
  public class Worker
  {
    public String MachineName { get; set; }
    public String ServiceName { get; set; }
    public Guid RoleID { get; set; }
    public Int16 ActivityThreads { get; set; }
    public Int16 JobThreads { get; set; }
    public Int32 PollInterval { get; set; }
    public Int32 Id { get; set; }
    public String Profile { get; set; }

    public Worker()
    {
    }

    internal Worker(IWorker worker)
    {
        Id = worker.ID;
        ServiceName = worker.ServiceName;
        PollInterval = worker.PollInterval;
        // The source's Threads value is stored as ActivityThreads, because the names differ
        // between the two types; Replace maps it the same way.
        ActivityThreads = worker.Threads;
        JobThreads = worker.JobThreads;
        MachineName = worker.MachineName;
        RoleID = worker.RoleID;
        Profile = worker.Profile;
    }

    internal static void Replace(IWorker worker, Worker oldWorker)
    {
      oldWorker.Id = worker.ID;
      oldWorker.ServiceName = worker.ServiceName;
      oldWorker.PollInterval = worker.PollInterval;
      oldWorker.ActivityThreads = worker.Threads;
      oldWorker.JobThreads = worker.JobThreads;
      oldWorker.MachineName = worker.MachineName;
      oldWorker.RoleID = worker.RoleID;
      oldWorker.Profile = worker.Profile;
    }

    public static implicit operator Worker(Capture.Core.Data.Configuration.Worker worker)
    {
        return new Worker(worker);
    }
  }
}
