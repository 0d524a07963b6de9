/*
 * Inserts one event into NodeEvents within the given transaction, binding the same columns with
 * the same conversions as the list insert.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using CYRIRIO.Stores.Sqlite.Utilities;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Storage;
using System.Data.SQLite;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations
{
    public class StoreEventWriteOperation : BaseWriteOperation
    {
        public IStoredNodeEvent Event { get; set; }

        public StoreEventWriteOperation()
          : base("StoreEvent")
        {
            LogOperation = false;
        }

        public override void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            using (SQLiteCommand cmd = connection.CreateCommand())
            {
                cmd.Transaction = transaction;

                // A null Event throws here. Parameters are matched by name, not position, and each
                // name in LIST_PARAMETERS needs one of these values. Occurred is stored via
                // ToEpochTicksMS, and GroupingEventId as text that reads parse with Guid.Parse.
                cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.EventIndex, Event.EventIndex);
                cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.Occurred, Event.Occurred.ToEpochTicksMS());
                cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.EventType, Event.EventType);
                cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.EventParameters, Event.EventParameters);
                cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.GroupingEventId, Event.GroupingEventId.ToString());
                cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.GroupEventType, Event.GroupEventType);
                cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.Hash, Event.Hash);
                cmd.CommandText = @"INSERT INTO [NodeEvents] ( " + Tables.NodeEvents.LIST_COLUMNS + @" ) 
                                            VALUES ( " + Tables.NodeEvents.LIST_PARAMETERS + @" )";
                // Throws if the event's Hash, compared case-insensitively, is already stored.
                cmd.ExecuteNonQuery();
            }
        }
    }
}
