/*
 * Creates the NodeStateCache table if it is not already there, so running it on an existing file
 * changes nothing.
 */
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using System;
using System.Data.SQLite;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations
{
    public class BuildCacheSchemaWriteOperation : BaseWriteOperation, ISqliteInitWriteOperation, ISqliteFileWriteOperation, IDisposable
    {
        public BuildCacheSchemaWriteOperation()
           : base("BuildSchema_EventsCache") { }

        public override void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.Transaction = transaction;
                // NodeStateHash is the key and compares case-insensitively, so two hashes that
                // differ only in letter case are one row. The column names must match
                // Tables.NodeStateCache.Columns, which the insert and read operations use. Version
                // is nullable here and gets its value from each insert.
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS [NodeStateCache] ( 
                                                [NodeStateHash] text NOT NULL COLLATE NOCASE PRIMARY KEY,
                                                [EventIndex] INTEGER NOT NULL,
                                                [SerializedState] BLOB NOT NULL,
                                                [JSONSerializedState] text,
                                                [Version] INTEGER
                                          );";
                cmd.ExecuteNonQuery();
            }
        }
    }
}
