using System;
using System.Data;
using System.Runtime.Serialization;
using System.Text;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Access
{
    /// <summary>Defines object behavior for both databases accessed during service execution.</summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(ManagementDB))]
    public class ManagementDB : Sql, IManagementDB
    {
        /// <summary>Standard constructor.</summary>
        /// <param name="cluster">Cluster being accessed.</param>
        public ManagementDB(ICluster cluster)
        {
            _connectionString = cluster.ConnectionString;
        }

        /// <summary>Standard contructor.</summary>
        /// <param name="connectionString">SQL connection string.</param>
        public ManagementDB(string connectionString)
        {
            _connectionString = connectionString;
        }

        public ManagementDB(IManagementDB managementDB)
        {
            _connectionString = managementDB.ConnectionString;
        }

        /// <summary>SQL connection string.</summary>
        public string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        /// <summary>Generic alteration method.</summary>
        /// <typeparam name="IDType">Type of object ID.</typeparam>
        /// <param name="action">Action being performed (Insert, update, delete, etc.).</param>
        /// <param name="managementObject">Generic parameter bag that correlates to repsective database table.</param>
        /// <returns>Whether or not the action succeeded.</returns>
        public IDType AlterObject<IDType>(ManagementObject<IDType> managementObject, ManagementAction action)
        {
            using (var execute = GetExecutor())
            {
                execute.cmd.CommandType = CommandType.Text;
                // Building the script also adds its parameters to this executor, so it must be
                // built on the same executor whose command is then run.
                execute.cmd.CommandText = _buildScript(execute, managementObject, action);

                // ExecuteScalar yields the first column of the first row. Only an insert with
                // SqlAutoIncrement selects a value, so update and delete normally come back null
                // and return default(IDType). SCOPE_IDENTITY() returns a decimal, so 42M becomes
                // 42 when IDType is int.
                var result = execute.ExecuteScalar();

                // Convert back to IDType and return
                return (result == null || result == DBNull.Value) ? default(IDType) : (IDType) Convert.ChangeType(result, typeof(IDType));
            }
        }

        /// <summary>Builds the main body of the SQL script.</summary>
        /// <typeparam name="IDType">Type of object ID.</typeparam>
        /// <param name="executor">Executor being used.</param>
        /// <param name="mgmtObject">Object to use for parameter mapping.</param>
        /// <param name="action">Action being performed.</param>
        /// <returns>Build body of the SQL script.</returns>
        public string _buildScript<IDType>(IExecutor executor, ManagementObject<IDType> mgmtObject, ManagementAction action)
        {
            // Only Insert, Update and Delete are handled; any other action throws before a command
            // is run.
            switch (action)
            {
                case ManagementAction.Insert: // Handle object creation
                    return _buildInsertScript(executor, mgmtObject);
                case ManagementAction.Update: // Handle object reconfiguration
                    return _buildUpdateScript(executor, mgmtObject);
                case ManagementAction.Delete: // Handle object deletion
                    return _buildDeleteScript(executor, mgmtObject);
                default: // Unsupported action
                    throw new Exception("Unsupported database action");
            }
        }

        /// <summary>Builds an INSERT INTO script.</summary>
        /// <typeparam name="IDType">Type of object ID.</typeparam>
        /// <param name="executor">Executor being used.</param>
        /// <param name="mgmtObject">Object to use for parameter mapping.</param>
        /// <returns>Built SQL script.</returns>
        public string _buildInsertScript<IDType>(IExecutor executor, ManagementObject<IDType> mgmtObject)
        {
            // Setup the SQL action
            var queryKeyString = new StringBuilder();
            var queryValueString = new StringBuilder();
            // The table name and keys go into the SQL text as they are; only values are bound as
            // parameters.
            queryKeyString.AppendFormat("INSERT INTO {0} (", mgmtObject.TableName);

            // Setup keys and values
            foreach (ManagementParameter parameter in mgmtObject.Parameters)
                if (_includeParameter(ManagementAction.Insert, parameter))
                {
                    // Keys and placeholders are appended in the same order, so parameters A and B
                    // give "INSERT INTO T (A,B) VALUES (@A,@B)".
                    queryKeyString.AppendFormat("{0},", parameter.Key);
                    queryValueString.AppendFormat("@{0},", parameter.Key);
                    executor.AddParameter(parameter.Key, GetParameterValue(parameter.Value) ?? "default");
                }

            // Chop off the last comma
            queryKeyString.Length -= 1;
            // At least one parameter must pass the filter; with none, the value builder is empty
            // and setting its Length to -1 throws ArgumentOutOfRangeException.
            queryValueString.Length -= 1;

            // Configure insert script
            queryKeyString.AppendFormat(") VALUES ({0})", queryValueString);

            // If parameter has an auto increment
            if (mgmtObject.SqlAutoIncrement)
                queryKeyString.Append(" SELECT SCOPE_IDENTITY()");

            return queryKeyString.ToString();
        }

        /// <summary>Builds an UPDATE script.</summary>
        /// <typeparam name="IDType">Type of object ID.</typeparam>
        /// <param name="executor">Executor being used.</param>
        /// <param name="mgmtObject">Object to use for parameter mapping.</param>
        /// <returns>Built SQL script.</returns>
        public string _buildUpdateScript<IDType>(IExecutor executor, ManagementObject<IDType> mgmtObject)
        {
            // Verify
            if (!mgmtObject.SqlAutoIncrement)
                throw new Exception("Cannot perform action without auto-increment column");

            // Setup the SQL action
            var queryKeyString = new StringBuilder();
            queryKeyString.AppendFormat("UPDATE {0} SET ", mgmtObject.TableName);
            // Setup keys and values
            foreach (ManagementParameter parameter in mgmtObject.Parameters)
                if (_includeParameter(ManagementAction.Update, parameter))
                {
                    queryKeyString.AppendFormat("{0}=@{0},", parameter.Key);
                    // Unlike insert, a null value stays in the update and is bound as DBNull,
                    // setting the column to NULL.
                    executor.AddParameter(parameter.Key, GetParameterValue(parameter.Value) ?? DBNull.Value);
                }

            // Chop off the last comma
            queryKeyString.Length -= 1;
            // Configure insert script
            queryKeyString.Append(_buildWhereClause(executor, mgmtObject.Parameters));

            return queryKeyString.ToString();
        }

        /// <summary>Builds a DELETE FROM script.</summary>
        /// <typeparam name="IDType">Type of object ID.</typeparam>
        /// <param name="executor">Executor being used.</param>        
        /// <param name="mgmtObject">Object to use for parameter mapping.</param>
        /// <returns>Built SQL script.</returns>
        public string _buildDeleteScript<IDType>(IExecutor executor, ManagementObject<IDType> mgmtObject)
        {
            // Verify
            if (!mgmtObject.SqlAutoIncrement)
                throw new Exception("Cannot perform action without auto-increment column");

            // Setup the SQL action
            var queryKeyString = new StringBuilder();
            queryKeyString.AppendFormat("DELETE FROM {0} ", mgmtObject.TableName);
            // Configure insert script
            queryKeyString.Append(_buildWhereClause(executor, mgmtObject.Parameters));

            return queryKeyString.ToString();
        }

        /// <summary>Builds the WHERE clause of a query-style script</summary>
        /// <param name="executor">Executor being used.</param>
        /// <param name="managementParameter">Object management parameter.</param>
        /// <returns>WHERE clause of the appropriate format.</returns>
        public string _buildWhereClause(IExecutor executor, ManagementParameter[] managementParameter)
        {
            // Configure insert script
            foreach (ManagementParameter entry in managementParameter)
                if (entry.Type == ManagementPropertyType.SQLIdentity)
                {
                    executor.AddParameter(entry.Key, GetParameterValue(entry.Value));
                    // Only the first SQLIdentity parameter is used; for key Id this gives " WHERE
                    // Id=@Id".
                    return string.Format(" WHERE {0}=@{0}", entry.Key);
                }

            // Without an identity parameter, update and delete throw rather than run without a
            // WHERE clause.
            throw new Exception("SQL action could not complete because object does not have a defined identity");
        }

        /// <summary>Determines wether or not a parameter should add to the query.</summary>
        /// <param name="action">Action being performed on the parameter.</param>
        /// <param name="parameter">Parameter</param>
        /// <returns>True or false.</returns>
        public bool _includeParameter(ManagementAction action, ManagementParameter parameter)
        {
            switch (action)
            {
                case ManagementAction.Insert: // Create action specific
                    // A null value drops the column from the insert, so the column takes its table
                    // default instead of NULL.
                    if (parameter.Value == null)
                        return false;
                    // Identity columns are left out of an insert so the database assigns them,
                    // except a Guid identity, whose value the caller supplies.
                    return parameter.Type != ManagementPropertyType.SQLIdentity || parameter.Value.GetType() == typeof(Guid);
                case ManagementAction.Delete: // Delete action specific
                    return parameter.Type == ManagementPropertyType.SQLIdentity;
                case ManagementAction.Update: // Update action spcific
                    return parameter.Type != ManagementPropertyType.SQLIdentity;
                default: // Any parameter
                    return true;
            }
        }

        /// <summary>Gets health parameter value correlated to the database.</summary>
        /// <param name="parameterValue">Parameter value.</param>
        /// <returns>SQL friendly parameter value.</returns>
        private object GetParameterValue(object parameterValue)
        {
            if (parameterValue?.GetType().IsEnum == true)
            {
                // Enums are stored as their underlying integral value, e.g. an int-backed member
                // with value 2 becomes int 2.
                return Convert.ChangeType(parameterValue, ((Enum) parameterValue).GetTypeCode());
            }
            else if (parameterValue?.GetType().IsGenericType == true && parameterValue is System.Collections.IList list)
            {
                // Only generic lists are joined into text; arrays implement IList but are not
                // generic types, so they pass through unchanged.
                return GetListValue(list);
            }
            else if (parameterValue?.GetType() == typeof(TimeSpan))
            {
                // TimeSpan is stored as ticks: one second becomes 10,000,000.
                return ((TimeSpan) parameterValue).Ticks;
            }

            return parameterValue;
        }

        /// <summary>Gets a string value for a list.</summary>
        /// <param name="list">List.</param>
        /// <returns>String for the list.</returns>
        private string GetListValue(System.Collections.IList list)
        {
            var listString = string.Empty;
            foreach (var item in list)
            {
                // The first item starts the string and later ones are prefixed with ", ", so [1,
                // 2, 3] gives "1, 2, 3"; an empty list gives an empty string.
                if (string.IsNullOrWhiteSpace(listString))
                    listString = item.ToString();
                else
                    listString += $", {item}";
            }
            return listString;
        }
    }
}
