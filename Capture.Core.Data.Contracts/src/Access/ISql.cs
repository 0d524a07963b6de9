using System.Data.SqlClient;
namespace Capture.Core.Data.Contracts.Access
{
    /// <summary>
    /// Manages the Sql connectionstring.
    /// </summary>
    public interface ISql
    {
        string ConnectionString { get; set; }
        /// <summary>
        /// The overload taking text builds an executor with that command already set.
        /// </summary>
        IExecutor GetExecutor();
        IExecutor GetExecutor(string command);
    }
}
