/*
 * Removes every event whose EventIndex is greater than that of the event with the given hash,
 * keeping that event itself. With indexes 1 to 7 and AfterHash on index 5, rows 6 and 7 are
 * deleted. If no row has that hash, the subquery gives NULL, the comparison is never true, and
 * nothing is deleted.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using CYRIRIO.Systems.Nodes.Storage;
using System.Data.SQLite;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations
{
    public class DeleteEventsAfterWriteOperation : BaseWriteOperation
    {
        public string AfterHash { get; set; }

        public DeleteEventsAfterWriteOperation()
          : base("DeleteEventsAfter")
        {
            LogOperation = true;
        }

        public override void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            using (SQLiteCommand cmd = connection.CreateCommand())
            {
                cmd.Transaction = transaction;

                cmd.Parameters.AddWithValue(Tables.NodeEvents.Parameters.Hash, AfterHash);
                cmd.CommandText = @"DELETE FROM [NodeEvents] 
                                            WHERE ( [EventIndex] > (SELECT [EventIndex] FROM [NodeEvents] WHERE [Hash] = " + Tables.NodeEvents.Parameters.Hash + @") )";
                cmd.ExecuteNonQuery();
            }
        }

    }
}
