/*
 * Models a configured service endpoint as a management object keyed by an int: a machine and
 * service name pair, with a temp directory and a monitor database id. Each constructor first
 * builds its own ManagementDB, from another endpoint's database, from a cluster, or from a core
 * database's connection string. It then fills the exposed fields, so every instance carries the
 * database it is managed through.
 */
using System.Runtime.Serialization;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;
using Capture.Core.Utility;

namespace Capture.Core.Data.Configuration
{
    /// <summary>
    /// IsReference makes serialization keep one endpoint that is referenced several times as a
    /// single shared object.
    /// </summary>
    [ManagementClass("ServiceEndpoints", true)]
    [DataContract(IsReference = true)]
    [KnownType(typeof(ServiceEndpoint))]
    public class ServiceEndpoint : ManagementObject<int>, IServiceEndpoint
    {
        #region Properties
        [ManagementProperty]
        [DataMember]
        public string MachineName { get; set; }
        [ManagementProperty]
        [DataMember]
        public string ServiceName { get; set; }
        [ManagementProperty]
        [DataMember]
        public string TempDirectory { get; set; }
        [ManagementProperty]
        [DataMember]
        public int MonitorDatabaseID { get; set; }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Copy constructor: the source's ManagementDb is wrapped in a new ManagementDB instead of
        /// being shared.
        /// </summary>
        public ServiceEndpoint(IServiceEndpoint serviceEndpoint)
        {
            ManagementDb = new ManagementDB(serviceEndpoint.ManagementDb);
            MachineName = serviceEndpoint.MachineName;
            ServiceName = serviceEndpoint.ServiceName;
            TempDirectory = serviceEndpoint.TempDirectory;
            ID = serviceEndpoint.ID;
        }
        /// <summary>
        /// Builds an endpoint from an API object; the cluster supplies the database, and the API's
        /// Id becomes ID.
        /// </summary>
        public ServiceEndpoint(ICluster cluster, Capture.Core.Data.Api.Configuration.ServiceEndpoint serviceEndpointApi)
        {
            ManagementDb = new ManagementDB(cluster);
            MachineName = serviceEndpointApi.MachineName;
            ServiceName = serviceEndpointApi.ServiceName;
            TempDirectory = serviceEndpointApi.TempDirectory;
            ID = serviceEndpointApi.Id;
        }
        /// <summary>
        /// Leaves ID and TempDirectory unset. ServiceEndpointLogic.Add uses this form, sets the
        /// temp directory itself and then calls AddToDB.
        /// </summary>
        public ServiceEndpoint(ICoreDB coreDb, string machineName, string serviceName)
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            MachineName = machineName;
            ServiceName = serviceName;
        }
        public ServiceEndpoint(ICoreDB coreDb, int id, string machineName, string serviceName, string tempDirectory)
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            ID = id;
            MachineName = machineName;
            ServiceName = serviceName;
            TempDirectory = tempDirectory;
        }
        /// <summary>
        /// Same as the previous constructor, but it also records the monitor database id.
        /// </summary>
        public ServiceEndpoint(ICoreDB coreDb, int id, string machineName, string serviceName, string tempDirectory, int monitorID)
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            ID = id;
            MachineName = machineName;
            ServiceName = serviceName;
            TempDirectory = tempDirectory;
            MonitorDatabaseID = monitorID;
        }
        #endregion Constructor
    }
}
