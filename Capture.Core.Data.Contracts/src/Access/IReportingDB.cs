namespace Capture.Core.Data.Contracts.Access
{
    /// <summary>
    /// Interface for interaction with the reporting database separate from the core database and the monitoring database.
    /// </summary>
    public interface IReportingDB
    {
        /// <summary>
        /// Connection string for the reporting database, which is kept apart from the core one.
        /// </summary>
        string ReportingDbConnectionString { get; set; }
    }
}
