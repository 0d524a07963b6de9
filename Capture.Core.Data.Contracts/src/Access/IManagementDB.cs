/*
 * Turns a ManagementObject into SQL work: AlterObject takes the object and a ManagementAction such
 * as Insert, Update or Delete, and returns an id of the object's IDType. The underscore-prefixed
 * builders split that work into per-action scripts, a WHERE clause built from ManagementParameter
 * values and a per-parameter inclusion test. Each builder takes the IExecutor involved.
 */
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Contracts.Access
{
    /// <summary>
    ///     Interface for interaction with the details data source.
    /// </summary>
    public interface IManagementDB
    {
        IDType AlterObject<IDType>(ManagementObject<IDType> managementObject, ManagementAction action);
        string _buildScript<IDType>(IExecutor executor, ManagementObject<IDType> mgmtObject, ManagementAction action);
        string _buildInsertScript<IDType>(IExecutor executor, ManagementObject<IDType> mgmtObject);
        string _buildUpdateScript<IDType>(IExecutor executor, ManagementObject<IDType> mgmtObject);
        string _buildDeleteScript<IDType>(IExecutor executor, ManagementObject<IDType> mgmtObject);
        string _buildWhereClause(IExecutor executor, ManagementParameter[] managementParameter);
        bool _includeParameter(ManagementAction action, ManagementParameter parameter);
        string ConnectionString { get; set; }
    }
}
