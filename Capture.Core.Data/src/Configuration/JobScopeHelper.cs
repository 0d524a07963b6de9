/*
 * Turns a short or long job scope name into a JobScope value, matching case-insensitively, and
 * throws for an empty or unrecognized name.
 */
using System;
using Capture.Core.Data.Contracts.Jobs;

namespace Capture.Core.Data.Configuration
{
    public class JobScopeHelper
    {
        public static JobScope Parse(string name)
        {
            // Lowercasing makes "W", "Worker" and "worker" all map to Worker; a null name throws
            // here, before any case is tried.
            switch (name.ToLower())
            {
                case "w":
                case "worker":
                    return JobScope.Worker;
                case "m":
                case "machine":
                    return JobScope.Machine;
                case "c":
                case "cluster":
                    return JobScope.Cluster;
                case "r":
                case "role":
                    return JobScope.Role;
                case "":
                    throw new Exception("Job Scope was not specified");

                default://Invalid Scope
                    throw new Exception(String.Format("Job Scope '{0}' is not supported", name));
            }
        }

    }
}
