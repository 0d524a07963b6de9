/*
 * Builds a SQL Server connection string from separate settings through SqlConnectionStringBuilder.
 * The builder quotes the values it sets. A password stored in protected form can be turned into
 * clear text first.
 */
using System.Data.SqlClient;
using AlvaDor.Encryption;

namespace Capture.Core.Utility
{
    public static class Database
    {
        /// <summary>
        /// SQL Server connection string: Data Source=server[\instance][,port], a SQL login (password
        /// decrypted when <paramref name="encrypted"/>) or integrated security, then the postfix.
        /// </summary>
        public static string BuildConnection(string server, string instance, string database, string port,
            string user, string password, string postFix, bool encrypted)
        {
            var dataSource = server;
            if (!string.IsNullOrWhiteSpace(instance)) dataSource += "\\" + instance;
            // Example: server db1, instance SQL and port 1433 give db1\SQL,1433. A blank instance
            // and a blank port leave just db1.
            if (!string.IsNullOrWhiteSpace(port)) dataSource += "," + port;

            var builder = new SqlConnectionStringBuilder { DataSource = dataSource, InitialCatalog = database };
            // A blank or whitespace-only user switches to Windows authentication, and the password
            // is then not used.
            if (string.IsNullOrWhiteSpace(user))
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = user;
                // When encrypted is true, the password must be base64 text that
                // Encryptor.DecryptKey can unprotect on this machine.
                builder.Password = encrypted ? Encryptor.DecryptKey(password) : password;
            }

            var connection = builder.ConnectionString;
            // TrimEnd leaves exactly one separator before the postfix, whether or not the
            // builder's string ends with a semicolon.
            if (!string.IsNullOrWhiteSpace(postFix)) connection = connection.TrimEnd(';') + ";" + postFix;
            return connection;
        }
    }
}
