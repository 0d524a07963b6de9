/*
 * Defines a role record under "Roles" with a name and default values for activity-process threads,
 * job threads and poll interval. Constructors copy another IRole, bind an empty role to a cluster,
 * or build one from values, with each missing value becoming 0.
 */
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;
using System;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Configuration
{
    [ManagementClass("Roles", true)]
    [DataContract(IsReference = true)]
    [KnownType(typeof(Role))]
    [KnownType(typeof(ManagementObject<Guid>))]
    public class Role : ManagementObject<Guid>, IRole
    {
        [ManagementProperty]
        [DataMember]
        public string Name { get; set; }
        [ManagementProperty]
        [DataMember]
        public int DefaultActivityProcessThreads { get; set; }
        [ManagementProperty]
        [DataMember]
        public int DefaultJobThreads { get; set; }
        [ManagementProperty]
        [DataMember]
        public int DefaultPollInterval { get; set; }

        public Role()
        {

        }

        public Role(IRole role)
        {
            // Passes the source's ManagementDb object to ManagementDB rather than its connection
            // string, unlike the ICoreDB overloads below.
            ManagementDb = new ManagementDB(role.ManagementDb);
            Name = role.Name;
            DefaultActivityProcessThreads = role.DefaultActivityProcessThreads;
            DefaultJobThreads = role.DefaultJobThreads;
            DefaultPollInterval = role.DefaultPollInterval;
            ID = role.ID;
        }

        /// <summary>
        /// Sets only the database link; Name, the defaults and ID keep their type defaults.
        /// </summary>
        public Role(ICluster cluster)
        {
            ManagementDb = new ManagementDB(cluster);
        }

        /// <summary>
        /// Each null value is replaced by 0 before .Value is read, so .Value cannot throw; e.g.
        /// (null, 4, null) gives 0, 4 and 0. A new ID is generated.
        /// </summary>
        public Role(ICoreDB coreDb, string name, int? defaultActivityProcessThreads, int? defaultJobThreads, int? defaultPollInterval)
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            defaultActivityProcessThreads = defaultActivityProcessThreads ?? 0;
            defaultJobThreads = defaultJobThreads ?? 0;
            defaultPollInterval = defaultPollInterval ?? 0;
            ID = Guid.NewGuid();
            Name = name;
            DefaultActivityProcessThreads = defaultActivityProcessThreads.Value;
            DefaultJobThreads = defaultJobThreads.Value;
            DefaultPollInterval = defaultPollInterval.Value;
        }

        /// <summary>
        /// Same zero defaults as above, but ID comes from the caller.
        /// </summary>
        public Role(ICoreDB coreDb, string name, Guid id, int? defaultActivityProcessThreads, int? defaultJobThreads, int? defaultPollInterval)
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            defaultActivityProcessThreads = defaultActivityProcessThreads ?? 0;
            defaultJobThreads = defaultJobThreads ?? 0;
            defaultPollInterval = defaultPollInterval ?? 0;
            Name = name;
            DefaultActivityProcessThreads = defaultActivityProcessThreads.Value;
            DefaultJobThreads = defaultJobThreads.Value;
            DefaultPollInterval = defaultPollInterval.Value;
            ID = id;
        }


    }
}
