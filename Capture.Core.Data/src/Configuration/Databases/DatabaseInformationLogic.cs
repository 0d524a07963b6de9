/*
 * Looks up the databases the system uses and returns them through a REST-generated Get call as
 * DatabaseInformation records holding a catalog name, a DatabaseType and a server instance. Get
 * gathers the records by calling GetConfigurationDatabaseInformation, which parses the core
 * connection string and reports its catalog and data source as the configuration database. The
 * returned array always holds exactly that one entry.
 */
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Configuration;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Capture.Core.Data.Configuration.Databases
{
    /// <summary>
    /// Database Information Lookup Tool
    /// </summary>
    [GenerateApi(new ApiTarget[] { ApiTarget.REST })]
    public class DatabaseInformationLogic
    {
        /// <summary>
        /// Gets the list of databases that are associated with this cluster. 
        /// </summary>
        /// <param name="cluster">The cluster to be used.</param>
        /// <returns>The system databases</returns>
        [ApiMethod(Verb = "Get", Noun = "DatabaseInformation")]
        public static ApiReturn<DatabaseInformation[]> Get(
            [SessionInject]ApiParameter<ICluster> cluster)
        {
            var clusterPtr = cluster.GetApiParameterValue<ICluster>();

            // Results are collected in a list and copied to an array at the end, so further
            // lookups can be appended before the payload is set.
            var retVal = new ApiReturn<DatabaseInformation[]>();
            var items = new List<DatabaseInformation>();
            items.Add(GetConfigurationDatabaseInformation());

            retVal.Payload = items.ToArray();
            return retVal;
        }

        #region Private Methods
        private static DatabaseInformation GetConfigurationDatabaseInformation()
        {
            // SqlConnectionStringBuilder parses the connection string and throws on a malformed
            // one; any key the string lacks reads back as an empty string.
            var connectionStringBuilder = new SqlConnectionStringBuilder(Sql.GetCoreConnectionString());

            // DataSource is passed as the instance as written, so it may already carry a
            // server\instance or port part.
            return new DatabaseInformation(connectionStringBuilder.InitialCatalog, DatabaseType.Configuration, connectionStringBuilder.DataSource);
        }

        private static string GetFormattedInstanceString(string server, string instance)
        {
            var format = @"{0}\{1}";

            // A null, empty or whitespace instance means the default instance, and the bare server
            // name is returned.
            if (string.IsNullOrWhiteSpace(instance))
            {
                return server;
            }

            // For example, server "SQL01" and instance "INST" give "SQL01\INST".
            return string.Format(format, server, instance);
        }

        #endregion
    }

    [Serializable]
    public class DatabaseInformation
    {
        [System.Runtime.Serialization.DataMember]
        public string DatabaseName { get; set; }

        [System.Runtime.Serialization.DataMember]
        public DatabaseType Type { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Instance { get; set; }

        public DatabaseInformation(string databaseName, DatabaseType type, string instance)
        {
            DatabaseName = databaseName;
            Type = type;
            Instance = instance;
        }
    }
}
