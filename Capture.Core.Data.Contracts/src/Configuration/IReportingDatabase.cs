using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Contracts.Configuration
{
    /// <summary>
    /// Managers the Addition, Listing and Removal of Reporting Database instances.
    /// </summary> 
    public interface IReportingDatabase : IManagementObject<int>
    {
        /// <summary>
        /// The address of the database management system
        /// </summary>
        [ManagementProperty]
        string Server { get; set; }
        /// <summary>
        /// Any specific specification of SQL instance to enable login to the database.
        /// </summary>
        [ManagementProperty]
        string Instance { get; set; }

        /// <summary>
        /// The port number used by the SQL server, required if the SQL Server is not using standard port 1433.
        /// </summary>
        [ManagementProperty]
        string Port { get; set; }
        /// <summary>
        /// The name given to the database.
        /// </summary>
        [ManagementProperty]
        string Name { get; set; }
        /// <summary>
        /// The UserName to login to the reporting database.
        /// </summary>
        [ManagementProperty]
        string UserName { get; set; }
        /// <summary>
        /// The password to login to the reporting database.
        /// </summary>
        [ManagementProperty]
        string Password { get; set; }
        /// <summary>
        /// The extension given to the batch log tables to seperate results individually.
        /// </summary>
        [ManagementProperty]
        string DbPostPend { get; set; }
        /// <summary>
        /// The ID given to the reporting database instance.
        /// </summary>
        [ManagementProperty(ManagementPropertyType.SQLIdentity)]
        new int ID { get; set; }
        /// <summary>
        /// Creates a connection string to the reporting database.
        /// </summary>
        /// <returns></returns>
        string BuildConnectionString();
    }
}
