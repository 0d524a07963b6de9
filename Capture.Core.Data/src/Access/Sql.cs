/*
 * Provides the shared base for database classes, holding a connection string that defaults to one
 * assembled from app settings. The settings are Server, Instance, Database, Port, User, Password,
 * ConnectionPostfix and PasswordUnencrypted. The individual settings are also exposed as
 * read-through properties, which read the configuration on every access. GetExecutor creates a new
 * Executor over the current connection string each time it is called.
 */
using System.Configuration;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Utility;
using AlvaDor.Encryption;

namespace Capture.Core.Data.Access
{
    /// <summary>Defines baselayer for SQL connections.</summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Sql))]
    public abstract class Sql : ISql
    {
        /// <summary>Core connection string to the cluster database.</summary>
        protected string _connectionString;

        /// <summary>
        /// Reads all settings on each call without caching, and leaves assembly of the final string
        /// to Database.BuildConnection.
        /// </summary>
        public static string GetCoreConnectionString()
        {
            var server = ConfigurationManager.AppSettings["Server"];
            var instance = ConfigurationManager.AppSettings["Instance"];
            var database = ConfigurationManager.AppSettings["Database"];
            var port = ConfigurationManager.AppSettings["Port"];
            var user = ConfigurationManager.AppSettings["User"];
            var password = ConfigurationManager.AppSettings["Password"];
            var postFix = ConfigurationManager.AppSettings["ConnectionPostfix"];

            var passwordUnencrypted = ConfigurationManager.AppSettings["PasswordUnencrypted"];
            // The password is treated as encrypted unless PasswordUnencrypted is set. "true" gives
            // encrypted = false, "false" gives true, and blank or missing gives true. Any other
            // text makes bool.Parse throw.
            var encrypted = string.IsNullOrWhiteSpace(passwordUnencrypted) ? true : !bool.Parse(passwordUnencrypted);

            return global::Capture.Core.Utility.Database.BuildConnection(server, instance, database, port, user, password, postFix, encrypted);
        }

        /// <summary>Core connection string to the cluster database.</summary>
        [DataMember(Order = 0)]
        public string ConnectionString 
        {
            get
            {
                // Lazy default, so a value assigned through the setter or by deserialization is
                // never replaced by the configuration.
                if (_connectionString == null)
                {
                    _connectionString = GetCoreConnectionString();
                }

                return _connectionString;
            }
            set { _connectionString = value; }
        }

        public string Server => ConfigurationManager.AppSettings["Server"];
        public string Database => ConfigurationManager.AppSettings["Database"];
        public string Instance => ConfigurationManager.AppSettings["Instance"];
        public string Port => ConfigurationManager.AppSettings["Port"];
        public string UserName => ConfigurationManager.AppSettings["User"];

        public string Password
        {
            get 
            {
                var pw = ConfigurationManager.AppSettings["Password"];
                // Same flag as GetCoreConnectionString uses, read the same way, so both agree on
                // whether the setting must be decrypted.
                return PasswordUnencrypted ? pw : Encryptor.DecryptKey(pw);
            }
        }

        public string PostPend => ConfigurationManager.AppSettings["ConnectionPostfix"];
        public bool PasswordUnencrypted
        {
            get
            {
                var unencrypted = ConfigurationManager.AppSettings["PasswordUnencrypted"];
                // A blank setting counts as encrypted, so it returns false and the Password getter
                // decrypts.
                return string.IsNullOrWhiteSpace(unencrypted) ? false : bool.Parse(unencrypted);
            }
        }

        /// <summary>Standard executor used on this database.</summary>
        public IExecutor GetExecutor()
        {
            // Every call opens a new connection, and the caller owns the returned executor and
            // should dispose it, as ManagementDB does with using.
            return new Executor(ConnectionString);
        }

        /// <summary>Executor used on this database.</summary>
        public IExecutor GetExecutor(string command)
        {
            // With a command containing no space, the Executor treats it as a stored procedure
            // name.
            return new Executor(ConnectionString, command);
        }
    }
}
