/*
 * Inserts a list of events into NodeEvents, one INSERT command per event, each attached to the
 * transaction it is given so that all of them run within it.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using CYRIRIO.Stores.Sqlite.Utilities;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Storage;
using System.Collections.Generic;
using System.Data.SQLite;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations
{
    public class StoreEventsWriteOperation : BaseWriteOperation
    {
        public List<IStoredNodeEvent> Events { get; set; }

        public StoreEventsWriteOperation()
          : base("StoreEvents")
        {
            LogOperation = false;
        }

        public override void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            // An empty list issues no command, and a null Events throws when the loop starts.
            foreach (var e in Events)
            {
                using (SQLiteCommand cmd = connection.CreateCommand())
                {
                    cmd.Transaction = transaction;

                    // Parameters are bound by name, so the order of these calls need not follow
                    // LIST_PARAMETERS, but every name in it must be added. Occurred goes in as
                    // ToEpochTicksMS, and GroupingEventId as its string form, which the read side
                    // parses back with Guid.Parse.
                    cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.EventIndex, e.EventIndex);
                    cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.Occurred, e.Occurred.ToEpochTicksMS());
                    cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.EventType, e.EventType);
                    cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.EventParameters, e.EventParameters);
                    cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.GroupingEventId, e.GroupingEventId.ToString());
                    cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.GroupEventType, e.GroupEventType);
                    cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.Hash, e.Hash);
                    cmd.CommandText = @"INSERT INTO [NodeEvents] ( " + Tables.NodeEvents.LIST_COLUMNS + @" ) 
                                            VALUES ( " + Tables.NodeEvents.LIST_PARAMETERS + @" )";
                    // A Hash already in the table, in any letter case, breaks the primary key and
                    // makes this call throw.
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
