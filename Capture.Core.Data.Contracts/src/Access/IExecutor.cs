/*
 * Wraps a settable SqlConnection and SqlCommand with execute methods that carry retry state, and
 * is disposable. Each execute method has two overloads: one takes logging, stopwatch and
 * outage-start state, the other takes an explicit count of retries left, alongside the settable
 * RetryCount.
 */
using Capture.Core.Data.Contracts.Management;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace Capture.Core.Data.Contracts.Access
{
    /// <summary>
    ///Interfaces with the SQL database.
    /// </summary>

    public interface IExecutor : IDisposable
    {
        SqlConnection conn { get; set; }
        SqlCommand cmd { get; set; }
        int RetryCount { get; set; }

        int ExecuteNonQuery(Boolean hasLogged = false, Stopwatch sw = null, DateTime? outageStart = null);
        int ExecuteNonQuery(Int32 retriesLeft);

        Object ExecuteScalar(Boolean hasLogged = false, Stopwatch sw = null, DateTime? outageStart = null);
        Object ExecuteScalar(Int32 retriesLeft);

        SqlDataReader ExecuteReader(Boolean hasLogged = false, Stopwatch sw = null, DateTime? outageStart = null);
        SqlDataReader ExecuteReader(Int32 retriesLeft);

        void AddParameter(string parameterName, Object value);

        void AddParameter(string parameterName, Object value, SqlDbType type);

        /// <summary>
        /// typeName feeds what SqlParameter.TypeName uses to name a table-valued parameter's SQL
        /// type.
        /// </summary>
        void AddParameter(string parameterName, Object value, SqlDbType type, string typeName);

        void Dispose();
    }
}
