using System.Collections.Generic;
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data
{
    /// <summary>
    /// Add always writes to cluster.CoreDB, while Set writes to the ManagementDb the directive was
    /// read from.
    /// </summary>
    public static class SystemDirectiveLogic
    {
        /// <summary>
        /// Queues a directive for a module (a worker's machine, or "machine:service").
        /// </summary>
        public static void Add(ICluster cluster, string module, string instructions, string payload, string status = "", bool received = false, string message = "")
        {
            // The executor is disposed even if ExecuteNonQuery throws.
            using (var executor = cluster.CoreDB.GetExecutor("AddSystemDirective"))
            {
                executor.AddParameter("target", module);
                executor.AddParameter("action", instructions);
                executor.AddParameter("parameters", payload);
                executor.AddParameter("status", status);
                executor.AddParameter("received", received);
                executor.AddParameter("message", message);
                executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The directives for a module, all or only those (not) yet received.
        /// </summary>
        public static List<ISystemDirective> Get(ICluster cluster, string target, bool? received = null)
        {
            // A null received returns every directive for the target; true or false returns only
            // matching ones.
            return cluster.CoreDB.GetSystemDirectives(cluster.CoreDB, target, received);
        }

        /// <summary>
        /// Stores the status of a directive that was read from the database.
        /// </summary>
        public static void Set(ISystemDirective directive)
        {
            // Works only for SystemDirective instances with ManagementDb set, as Get returns them.
            // Other ISystemDirective types throw InvalidCastException, and a null ManagementDb
            // throws NullReferenceException.
            using (var executor = ((SystemDirective)directive).ManagementDb.GetExecutor("SetSystemDirective"))
            {
                executor.AddParameter("id", directive.ID);
                executor.AddParameter("status", directive.Status);
                executor.AddParameter("received", directive.Received);
                executor.AddParameter("message", directive.Message);
                executor.ExecuteNonQuery();
            }
        }
    }
}
