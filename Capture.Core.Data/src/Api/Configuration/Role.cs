/*
 * Holds a role's name and its default thread counts for activity processes and jobs, plus its
 * default poll interval. The public constructor and Replace copy these from an IRole.
 * ConvertToIRole works in the other direction and builds a configuration Role bound to a cluster.
 * The implicit operator converts a Capture.Core.Data.Configuration.Role through the constructor.
 */
using System;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Api.Configuration
{
    [Serializable()]
    public class Role
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int DefaultActivityProcessThreads { get; set; }
        public int DefaultJobThreads { get; set; }
        public int DefaultPollInterval { get; set; }

        public Role()
        {
        }

        public Role(IRole role)
        {
            Name = role.Name;
            DefaultActivityProcessThreads = role.DefaultActivityProcessThreads;
            DefaultJobThreads = role.DefaultJobThreads;
            DefaultPollInterval = role.DefaultPollInterval;
            Id = role.ID;
           
        }

        /// <summary>
        /// The cluster is only handed to the configuration Role constructor. The five members are
        /// then set by the object initializer, which runs after that constructor.
        /// </summary>
        internal static IRole ConvertToIRole(ICluster cluster, Role apiRole)
        {
            return new Capture.Core.Data.Configuration.Role(cluster) 
                { 
                    Name = apiRole.Name,
                    DefaultActivityProcessThreads = apiRole.DefaultActivityProcessThreads,
                    DefaultJobThreads = apiRole.DefaultJobThreads,
                    DefaultPollInterval = apiRole.DefaultPollInterval,
                    ID = apiRole.Id
                };
        }

        /// <summary>
        /// A null role or a null oldRole throws NullReferenceException at the first assignment.
        /// </summary>
        internal static void Replace(IRole role, Role oldRole)
        {
            oldRole.Name = role.Name;
            oldRole.DefaultActivityProcessThreads = role.DefaultActivityProcessThreads;
            oldRole.DefaultJobThreads = role.DefaultJobThreads;
            oldRole.DefaultPollInterval = role.DefaultPollInterval;
            oldRole.Id = role.ID;
        }

        public static implicit operator Role (Capture.Core.Data.Configuration.Role role)
        {
            return new Role(role);
        }
    }
}
