using System;
using System.Data.SQLite;

namespace CYRIRIO.Stores.Sqlite.Storage.Domain
{
    /// <summary>
    /// A change to a container file; the write queue runs it inside a transaction.
    /// </summary>
    public interface ISqliteFileWriteOperation : IDisposable
    {
        string OperationName { get; }
        bool RequiresVacuum { get; }
        bool LogOperation { get; }
        void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction);
    }

    /// <summary>
    /// A write operation that runs each time a container file is opened (the schema).
    /// </summary>
    public interface ISqliteInitWriteOperation : ISqliteFileWriteOperation
    {
    }

    /// <summary>
    /// A query on a container file; it hands its result on through a task of its own.
    /// </summary>
    public interface ISqliteFileReadOperation
    {
        bool DoOperation(SQLiteConnection connection);
    }
}
