/*
 * Base for write operations. It holds the name its subclass passes up and vacuum and logging flags
 * that start false. Its Dispose does nothing unless a subclass overrides it.
 */
using System.Data.SQLite;
using CYRIRIO.Stores.Sqlite.Storage.Domain;

namespace CYRIRIO.Stores.Sqlite.Storage.Operations
{
    public abstract class BaseWriteOperation : ISqliteFileWriteOperation
    {
        protected BaseWriteOperation(string operationName)
        {
            OperationName = operationName;
        }

        public string OperationName { get; }
        public bool RequiresVacuum { get; set; }
        public bool LogOperation { get; set; }

        /// <summary>
        /// Each subclass adds its commands to the connection and transaction that the caller passes
        /// in.
        /// </summary>
        public abstract void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction);

        public virtual void Dispose()
        {
        }
    }
}
