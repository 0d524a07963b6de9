/*
 * Creates the NodeEvents table if it is missing; repeated runs leave an existing table alone.
 */
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using System;
using System.Data.SQLite;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations
{
    public class BuildEventsSchemaWriteOperation : BaseWriteOperation, ISqliteInitWriteOperation, ISqliteFileWriteOperation, IDisposable
    {
        public BuildEventsSchemaWriteOperation()
           : base("BuildSchema_Events") { }

        public override void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.Transaction = transaction;
                // Hash is the primary key with NOCASE collation, so inserting a second event whose
                // hash differs only in case fails. EventIndex has no unique constraint, so equal
                // indexes are allowed, which is why the last-event query breaks ties by ROWID.
                // Occurred holds an integer epoch value, and GroupEventType and GroupingEventId
                // may be NULL.
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS [NodeEvents] ( 
                                                [EventIndex] INTEGER NOT NULL,
                                                [Occurred] INTEGER NOT NULL, 
                                                [Hash] text NOT NULL COLLATE NOCASE PRIMARY KEY, 
                                                [EventParameters] text NOT NULL, 
                                                [EventType] text NOT NULL COLLATE NOCASE, 
                                                [GroupEventType] text, 
                                                [GroupingEventId] text
                                          );";
                cmd.ExecuteNonQuery();
            }
        }
    }
}
