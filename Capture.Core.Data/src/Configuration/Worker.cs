/*
 * Defines a worker record under "Workers", keyed by an int ID rather than a Guid. It describes a
 * machine and service name, a RoleID, activity and job thread counts, a poll interval and a
 * profile string. Constructors copy another IWorker, map an API Worker, take full values with an
 * ICoreDB, or set only part of the state.
 */
using Capture.Core.Data.Access;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;
using System;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Configuration
{
    [ManagementClass("Workers", true)]
    [DataContract(IsReference = true)]
    [KnownType(typeof(Worker))]
    public class Worker : ManagementObject<int>, IWorker
    {

        [ManagementProperty]
        [DataMember]
        public string MachineName { get; set; }

        [ManagementProperty]
        [DataMember]
        public string ServiceName { get; set; }

        [ManagementProperty]
        [DataMember]
        public Guid RoleID { get; set; }

        [ManagementProperty]
        [DataMember]
        public short Threads { get; set; }

        [ManagementProperty]
        [DataMember]
        public short JobThreads { get; set; }

        [ManagementProperty]
        [DataMember]
        public int PollInterval { get; set; }

        [ManagementProperty]
        [DataMember]
        public string Profile { get; set; }

        /// <summary>
        /// Sets only the database link; every other property keeps its default.
        /// </summary>
        public Worker(ICluster cluster)
        {
            ManagementDb = new ManagementDB(cluster);
        }

        public Worker(IWorker worker)
        {
            ID = worker.ID;
            ManagementDb = new ManagementDB(worker.ManagementDb);
            ServiceName = worker.ServiceName;
            PollInterval = worker.PollInterval;
            Threads = worker.Threads;
            JobThreads = worker.JobThreads;
            MachineName = worker.MachineName;
            RoleID = worker.RoleID;
        }

        public Worker(ICluster cluster, Api.Configuration.Worker workerApi)
        {
            ID = workerApi.Id;
            ManagementDb = new ManagementDB(cluster);
            ServiceName = workerApi.ServiceName;
            PollInterval = workerApi.PollInterval;
            // The API's ActivityThreads fills Threads; the two names hold the same count.
            Threads = workerApi.ActivityThreads;
            JobThreads = workerApi.JobThreads;
            MachineName = workerApi.MachineName;
            RoleID = workerApi.RoleID;
        }

        /// <summary>
        /// The only constructor that sets Profile.
        /// </summary>
        public Worker(ICoreDB coreDb, int id, string machineName, string serviceName, Guid roleID, short threads, short jobThreads, int pollInterval, string profile)
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            ID = id;
            ServiceName = serviceName;
            PollInterval = pollInterval;
            Threads = threads;
            JobThreads = jobThreads;
            MachineName = machineName;
            RoleID = roleID;
            Profile = profile;
        }

        /// <summary>
        /// Sets no ManagementDb, and ID stays 0; the object carries only the machine and service
        /// names.
        /// </summary>
        public Worker(string machineName, string serviceName)
        {
            ServiceName = serviceName;
            MachineName = machineName;
        }

        /// <summary>
        /// Binds an otherwise empty worker to the database named by coreDb's connection string.
        /// </summary>
        public Worker(ICoreDB coreDb)
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
        }
    }
}
