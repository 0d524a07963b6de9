/*
 * Returns a Cluster whose CoreDB is built from either a full connection string or separate server,
 * instance, database, port and credential parts, or returns an empty Cluster when neither a
 * connection string nor a database name is given.
 */
using Capture.Core.Data.Access;
using Capture.Core.Utility;

namespace Capture.Core.Data.Configuration
{
    public class ClusterLogic
    {
        public static Cluster Get(string connectionString = null, string database = null,
            string server = null, string instance = null, string port = null, string userName = null,
            string password = null, string dbPostPendString = null, bool liveMode = false)
        {
            Cluster clusterPtr = null;

            if (string.IsNullOrEmpty(connectionString) && string.IsNullOrEmpty(database))
                clusterPtr = new Cluster();
            else if (!string.IsNullOrEmpty(connectionString))
                clusterPtr = new Cluster(new CoreDB(connectionString), null, null, liveMode);
            else
            {
                // This branch is reached only when a database name was given without a connection
                // string.
                var connectionStringPtr = Database.BuildConnection(server, instance, database, port,
                    userName, password, dbPostPendString, true);
                clusterPtr = new Cluster(new CoreDB(connectionStringPtr), null, null, liveMode);
            }

            return clusterPtr;
        }
    }
}
