/*
 * Supplies the reporting database connection string, built on first read from values under a
 * local-machine registry key and then cached. The server and database name come from the key.
 * Integrated security is used unless both a user and a password value are present. Failures are
 * written to the trace output instead of thrown. In that case the getter returns null and the
 * cache stays empty, so the next read tries the registry again. The setter can override or clear
 * the cached value.
 */
using Capture.Core.Data.Contracts.Access;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.Objects;
using System;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;

namespace Capture.Core.Data.Access
{
    public class ReportingDB : Sql, IReportingDB
    {
        private string _reportingDbConnectionString;

        public string ReportingDbConnectionString
        {
            get
            {
                if (_reportingDbConnectionString == null)
                {
                    try
                    {
                        // A missing key is turned into an exception so it reaches the same
                        // trace-and-return-null path as other failures.
                        RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ALVADOR\CAPTURE SERVER\REPORTINGDB");
                        if (key == null)
                        {
                            throw new Exception(string.Format("Registry key {0} not found.", @"SOFTWARE\ALVADOR\CAPTURE SERVER\REPORTINGDB"));
                        }
                        // A missing DbName or Server value makes ToString throw on null, which is
                        // caught below.
                        string databaseName = key.GetValue("DbName").ToString();
                        string sqlServerInstance = key.GetValue("Server").ToString();
                        object sqlUser = key.GetValue("User");
                        object sqlPassword = key.GetValue("Password");
                        key.Close();

                        var sb = new StringBuilder();

                        sb.Append("Data Source=");
                        sb.Append(sqlServerInstance);
                        sb.Append(";Initial Catalog=");
                        sb.Append(databaseName);

                        // Both credentials are needed for SQL authentication; if either value is
                        // absent the Windows identity of the process is used.
                        if (sqlUser == null || sqlPassword == null)
                        {
                            //use windows credentials
                            sb.Append(";Integrated Security=SSPI");
                        }
                        else
                        {
                            sb.Append(";User=");
                            sb.Append(sqlUser);
                            sb.Append(";Password=");
                            sb.Append(sqlPassword);
                        }

                        sb.Append(";Application Name=Alvador");

                        _reportingDbConnectionString = sb.ToString();
                    }
                    catch (Exception E)
                    {
                        // Swallowed here, so callers see null rather than an exception and must
                        // handle that case.
                        Trace.WriteLine("Failed to retrieve registry values for AlvaDor SQL connection string." + Environment.NewLine + E);
                    }
                }

                return _reportingDbConnectionString;
            }

            set
            {
                _reportingDbConnectionString = value;
            }
        }
    }
}
