/*
 * Base for read operations. A subclass implements DoOperation against the SQLite connection it is
 * given.
 */
using System.Data.SQLite;
using CYRIRIO.Stores.Sqlite.Storage.Domain;

namespace CYRIRIO.Stores.Sqlite.Storage.Operations.Read
{
    public abstract class BaseReadOperation : ISqliteFileReadOperation
    {
        protected BaseReadOperation()
        {
        }

        public abstract bool DoOperation(SQLiteConnection connection);
    }
}
