/*
 * Wraps one SqlConnection and one SqlCommand, opening the connection as soon as the object is
 * built. Callers add parameters, run one of the Execute methods and then dispose. Two retry styles
 * exist. The overloads with optional outage arguments loop while CatchSleepContinue approves the
 * failure, sleeping between tries. They write an event-log error once per outage and a warning
 * with its duration on recovery. The int overloads retry a fixed number of times by recursion. The
 * tolerance settings are read once from app settings into static fields that every instance
 * shares.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using Capture.Core.Data.Contracts.Access;

namespace Capture.Core.Data.Access
{
    /// <summary>Defines a wrapper for connection to the database.</summary>
    public class Executor : IExecutor, IDisposable
    {
        /// <summary>Standard constructor.</summary>
        /// <param name="connectionString">SQL connection string.</param>
        public Executor(string connectionString) : this(connectionString, "")
        {
        }

        private string productname = "AlvaDor";
        
        /// <summary>Full constructor.</summary>
        /// <param name="connectionString">SQL connection string.</param>
        /// <param name="command">SQL command.</param>
        public Executor(string connectionString, string command)
        {
            // Blank or null connection strings fail here, before any connection object is created.
            if (string.IsNullOrWhiteSpace(connectionString))
                throw new ArgumentException("The Connection String is not valid or you did not provide a valid Cluster.");
            conn = new SqlConnection(connectionString);
            // Opening happens in the constructor, so construction blocks while OpenConn retries
            // during a tolerated outage.
            OpenConn(conn);
            cmd = new SqlCommand(command, conn);
            // Text with no space is treated as a stored procedure name, so "GetItems" becomes a
            // procedure call while "SELECT 1" stays text. The one-argument constructor passes an
            // empty string, which contains no space.
            if (!command.Contains(" "))
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
        }

        /// <summary>
        /// Retries conn.Open in a loop for as long as CatchSleepContinue approves the exception;
        /// any other failure is rethrown. The optional arguments carry outage state: hasLogged
        /// suppresses repeat error entries, and sw with outageStart time the outage from the first
        /// failure.
        /// </summary>
        private void OpenConn(SqlConnection conn, bool hasLogged = false, Stopwatch sw = null, DateTime? outageStart = null)
        {
            while (true)
            {
            try
            {
                conn.Open();
                // A stopwatch exists only if at least one earlier attempt failed, so the recovery
                // warning is written only after a real outage.
                if (sw != null)
                {
                    sw.Stop();
                    EventLog.WriteEntry(productname, $"SQL Outage lasted {sw.ElapsedMilliseconds} milliseconds, started {outageStart} UTC", EventLogEntryType.Warning, 10001);
                }
                return;
            }
            catch (Exception ex)
            {
                if (CatchSleepContinue(ex))
                {
                    if (!hasLogged)
                    {
                        EventLog.WriteEntry(productname, $"SQL Error {ex}", EventLogEntryType.Error, 10000);
                        hasLogged = true;
                    }
                    if (sw == null)
                    {
                        // Timing starts at the first tolerated failure and keeps running across
                        // later retries in the same loop.
                        sw = Stopwatch.StartNew();
                        outageStart = DateTime.UtcNow;
                    }
                    continue;
                }
                else throw;
            }
            }
        }

        /// <summary>SQL Connection.</summary>
        public SqlConnection conn { get; set; }

        /// <summary>SQL command.</summary>
        public SqlCommand cmd { get; set; }

        /// <summary>Represents count of retries.</summary>
        public int RetryCount { get; set; }

        /// <summary>Executes SQL non-query script.</summary>
        /// <returns>Returns an int.</returns>
        public int ExecuteNonQuery(
            bool hasLogged = false,
            Stopwatch sw = null,
            DateTime? outageStart = null
            )
        {
            // From here on the three tolerant Execute methods follow the same loop, differing only
            // in the command call and its return type.
            int ret = 0;
            while (true)
            {
            try
            {
                ret = cmd.ExecuteNonQuery();
                if (sw != null)
                {
                    sw.Stop();
                    EventLog.WriteEntry(productname, $"SQL Outage lasted {sw.ElapsedMilliseconds} milliseconds, started {outageStart} UTC", EventLogEntryType.Warning, 10001);
                }
                return ret;
            }
            catch (Exception ex)
            {
                if (CatchSleepContinue(ex))
                {
                    if (!hasLogged)
                    {
                        EventLog.WriteEntry(productname, $"SQL Error {ex}", EventLogEntryType.Error, 10000);
                        hasLogged = true;
                    }
                    if (sw == null)
                    {
                        sw = Stopwatch.StartNew();
                        outageStart = DateTime.UtcNow;
                    }

                    // A failure can leave the connection broken. It is closed and reopened through
                    // OpenConn, and passing hasLogged keeps the error from being logged again
                    // there.
                    if (conn.State != System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                        OpenConn(conn, hasLogged);
                    }
                    continue;
                }
                // Rethrowing with a bare throw keeps the original stack trace of an error that is
                // not tolerated.
                throw;
            }
            }
        }

        /// <summary>
        /// Retries regardless of exception type. With retriesLeft 2 the first failure recurses with
        /// 1, the second with 0, and the third throws because 0 &gt; 0 is false, so there are at
        /// most three attempts.
        /// </summary>
        public int ExecuteNonQuery(int retriesLeft)
        {
            try
            {
                return cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                if (retriesLeft-- > 0)
                {
                    // Only a fully closed connection is reopened; other states are retried as they
                    // are.
                    if (conn.State == System.Data.ConnectionState.Closed)
                        conn.Open();
                    return ExecuteNonQuery(retriesLeft);
                }
                else throw;
            }
        }

        
        

        /// <summary>Executes SQL scalar script.</summary>
        /// <returns>Returns an object.</returns>
        public object ExecuteScalar(
            bool hasLogged = false,
            Stopwatch sw = null, 
            DateTime? outageStart = null
            )
        {
            // Same loop as the tolerant ExecuteNonQuery, but it returns the first column of the
            // first row.
            while (true)
            {
            try
            {
                var retObject = cmd.ExecuteScalar();
                if (sw != null)
                {
                    sw.Stop();
                    EventLog.WriteEntry(productname, $"SQL Outage lasted {sw.ElapsedMilliseconds} milliseconds, started {outageStart} UTC", EventLogEntryType.Warning, 10001);
                }
                return retObject;
            }
            catch (Exception ex)
            {
                if (CatchSleepContinue(ex))
                {
                    if (!hasLogged)
                    {
                        EventLog.WriteEntry(productname, $"SQL Error {ex}", EventLogEntryType.Error, 10000);
                        hasLogged = true;
                    }
                    if (sw == null)
                    {
                        sw = Stopwatch.StartNew();
                        outageStart = DateTime.UtcNow;
                    }

                    if (conn.State != System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                        OpenConn(conn, hasLogged);
                    }
                    continue;
                }
                throw;
            }
            }
        }

       

        /// <summary>
        /// Same counted-retry recursion as ExecuteNonQuery(int): n retries allow n + 1 attempts in
        /// total.
        /// </summary>
        public object ExecuteScalar(int retriesLeft)
        {
            try
            {
                return cmd.ExecuteScalar();
            }
            catch (Exception)
            {
                if (retriesLeft-- > 0)
                {
                    if (conn.State == System.Data.ConnectionState.Closed)
                        conn.Open();
                    return ExecuteScalar(retriesLeft);
                }
                else throw;
            }
        }

        /// <summary>Executes SQL reader script.</summary>
        /// <returns>Returns a data reader.</returns>
        public SqlDataReader ExecuteReader(
            bool hasLogged = false,
            Stopwatch sw = null,
            DateTime? outageStart = null)
        {
            // The returned reader uses this executor's connection, so it has to be consumed before
            // Dispose closes that connection.
            while (true)
            {
            try
            {
                var retObject = cmd.ExecuteReader();
                if (sw != null)
                {
                    sw.Stop();
                    EventLog.WriteEntry(productname, $"SQL Outage lasted {sw.ElapsedMilliseconds} milliseconds, started {outageStart} UTC", EventLogEntryType.Warning, 10001);
                }
                return retObject;
            }
            catch (Exception ex)
            {
                if (CatchSleepContinue(ex))
                {
                    if (!hasLogged)
                    {
                        EventLog.WriteEntry(productname, $"SQL Error {ex}", EventLogEntryType.Error, 10000);
                        hasLogged = true;
                    }
                    if (sw == null)
                    {
                        sw = Stopwatch.StartNew();
                        outageStart = DateTime.UtcNow;
                    }

                    if (conn.State != System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                        OpenConn(conn, hasLogged);
                    }
                    continue;
                }
                throw;
            }
            }
        }

        /// <summary>
        /// Same counted-retry recursion as the other int overloads.
        /// </summary>
        public SqlDataReader ExecuteReader(int retriesLeft)
        {
            try
            {
                return cmd.ExecuteReader();
            }
            catch (Exception)
            {
                if (retriesLeft-- > 0)
                {
                    if (conn.State == System.Data.ConnectionState.Closed)
                        conn.Open();
                    return ExecuteReader(retriesLeft);
                }
                else throw;
            }
        }

        /// <summary>Adds a parameter to the SQL query.</summary>
        /// <param name="parameterName">Parameter name.</param>
        /// <param name="value">Value.</param>
        public void AddParameter(string parameterName, object value)
        {
            // The value's type is inferred by SqlParameter from the object passed in.
            cmd.Parameters.Add(new SqlParameter(parameterName, value));
        }

        /// <summary>Adds a parameter to the SQL query.</summary>
        /// <param name="parameterName">Parameter name.</param>
        /// <param name="value">Value.</param>
        /// <param name="type">SqlDbType.</param>
        public void AddParameter(string parameterName, object value, System.Data.SqlDbType type)
        {
            // An explicit SqlDbType avoids relying on inference, for example for null values or
            // ambiguous types.
            var result = new SqlParameter(parameterName, type);
            result.Value = value;
            cmd.Parameters.Add(result);
        }

        /// <summary>
        /// Add a paramter to the execution command
        /// </summary>
        /// <param name="parameterName">The name of the parameter</param>
        /// <param name="value">The value of the parameter</param>
        /// <param name="type">The SQL <see cref="System.Data.SqlDbType"/> DB Type</param>
        /// <param name="typeName">The special table type object name in the database</param>
        public void AddParameter(string parameterName, object value, System.Data.SqlDbType type, string typeName)
        {
            // Builds a table-valued parameter whose structure is the database table type named by
            // typeName.
            var result = new SqlParameter(parameterName, System.Data.SqlDbType.Structured)
            {
                TypeName = typeName,
                Value = value
            };
            cmd.Parameters.Add(result);
        }

        /// <summary>Disposes SQL connection and command.</summary>
        public void Dispose()
        {
            // The command is disposed before the connection it uses. Any failure is swallowed so
            // that disposal never throws.
            try
            {
                cmd.Dispose();
                conn.Dispose();
            }
            catch (Exception)
            {
                //Since we don't want to throw an exception on a dispose
            }
        }


        /// <summary>
        /// If null will read value of EnableSQLTolerance from web.config, if false will throw and exception as normal, and if true will enabling waiting/sleeping on sql server errors
        /// </summary>
        static bool? _enableSQLTolerance = null;
        /// <summary>
        /// Parsed once per process; a missing setting means false. A value that bool.Parse cannot
        /// read throws on first use.
        /// </summary>
        private bool EnableSQLTolerance
        {
            get
            {
                if (_enableSQLTolerance == null)
                {
                    if (ConfigurationManager.AppSettings["EnableSQLTolerance"] != null)
                    {
                        _enableSQLTolerance = bool.Parse(ConfigurationManager.AppSettings["EnableSQLTolerance"]);
                    }
                    else
                    {
                        _enableSQLTolerance = false;
                    }
                }
                return _enableSQLTolerance.Value;
            }
        }


        /// <summary>
        /// Set this to severity numbers to sleep for then retry when SQL resumes normal operation on that severity. Found in web.config value SQLToleranceServerityList. Example <add key="SQLToleranceServerityList" value="2;3;4;5;7" />
        /// </summary>
        static System.Collections.Hashtable _sQLToleranceServerityList = null;
        /// <summary>
        /// The severity list setting is semicolon-separated. For "2;3;4;5;7" the keys are the bytes
        /// 2, 3, 4, 5 and 7. Keys are stored as byte because SqlError.Class is a byte, and a boxed
        /// int key would never match it. A repeated number makes Hashtable.Add throw, and an empty
        /// entry makes int.Parse throw.
        /// </summary>
        private System.Collections.Hashtable SQLToleranceServerityList
        {
            get
            {
                if (_sQLToleranceServerityList == null)
                {
                    if (ConfigurationManager.AppSettings["SQLToleranceServerityList"] != null)
                    {
                        _sQLToleranceServerityList = new System.Collections.Hashtable();
                        foreach (var s in ConfigurationManager.AppSettings["SQLToleranceServerityList"].Split(';').ToArray())
                        {
                            _sQLToleranceServerityList.Add((byte)int.Parse(s), (byte)int.Parse(s));
                        }
                    }
                    else
                    {
                        // A missing setting yields an empty table, so no severity ever qualifies
                        // for retry.
                        _sQLToleranceServerityList = new System.Collections.Hashtable();
                    }
                }
                return _sQLToleranceServerityList;
            }
        }


        /// <summary>
        /// How many milliseconds to sleep for then retry. Default 0 milliseconds. Found in web.config value SQLToleranceSleepMilliseconds.
        /// </summary>
        static int _sQLToleranceSleepMilliseconds = -1;
        /// <summary>
        /// -1 marks "not yet read"; a missing setting becomes 0, which retries without pausing.
        /// </summary>
        private int SQLToleranceSleepMilliseconds
        {
            get
            {
                if (_sQLToleranceSleepMilliseconds == -1)
                {
                    if (ConfigurationManager.AppSettings["SQLToleranceSleepMilliseconds"] != null)
                    {
                        _sQLToleranceSleepMilliseconds = int.Parse(ConfigurationManager.AppSettings["SQLToleranceSleepMilliseconds"]);
                    }
                    else
                    {
                        _sQLToleranceSleepMilliseconds = 0;
                    }
                }
                return _sQLToleranceSleepMilliseconds;
            }
        }

        /// <returns>True if we are to continue, false if we are to throw and stop the execution</returns>
        private bool CatchSleepContinue(Exception e)
        {
            // Returns true only when tolerance is enabled, the exception is a SqlException, and at
            // least one of its errors has a listed severity. It sleeps before returning true, so
            // the caller's continue is already delayed.
            if (this.EnableSQLTolerance)
            {
                var sqlE = e as SqlException;
                if (sqlE != null)
                {
                    foreach (System.Data.SqlClient.SqlError s in sqlE.Errors)
                    {
                        // The first matching error is enough; the other errors in the collection
                        // are not checked.
                        if (this.SQLToleranceServerityList.ContainsKey(s.Class))
                        {
                            System.Threading.Thread.Sleep(this.SQLToleranceSleepMilliseconds);
                            return true;
                        }
                    }
                    // A SqlException with no listed severity is not tolerated, and neither is any
                    // other exception type.
                    return false;
                }
                return false;
            }
            return false;
        }

    }
}
