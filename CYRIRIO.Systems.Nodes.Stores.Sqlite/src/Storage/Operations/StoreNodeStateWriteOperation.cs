/*
 * Writes the cached node state into NodeStateCache and reports the stored hash through Result. The
 * SQL first deletes every row and then inserts the new one, so the table keeps at most one cached
 * state, and a later lookup by an older hash finds nothing. Both statements share one command text
 * and run within the given transaction.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using CYRIRIO.Systems.Nodes.Storage;
using System.Data.SQLite;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations
{
    public class StoreNodeStateWriteOperation : BaseWriteOperation
    {
        private static string sqlBinary = @"DELETE FROM " + Tables.NodeStateCache.Name + @" ;INSERT OR REPLACE INTO " + Tables.NodeStateCache.Name + @"
                (" + Tables.NodeStateCache.LIST_COLUMNS + @") 
                VALUES (" + Tables.NodeStateCache.LIST_PARAMETERS + " );";

        private TaskCompletionSource<string> _tcs;

        public StoreNodeStateWriteOperation()
           : base("StoreNodeState")
        {
            _tcs = new TaskCompletionSource<string>();
            Result = _tcs.Task;
        }

        public Task<string> Result { get; }
        public byte[] EncodedNodeState { get; set; }
        public string NodeStateHash { get; set; }
        public string EncodedStringNodeState { get; set; }
        public long EventIndex { get; set; }

        /// <summary>
        /// On a SQLite error, Result is faulted with that error before a wrapped exception is
        /// thrown to the caller.
        /// </summary>
        public override void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            try
            {
                RunCommand(connection, transaction);
            }
            catch (SQLiteException e)
            {
                _tcs.TrySetException(e);
                throw new System.Exception("An exception occurred while attempting to cache node state.", e);
            }
        }

        private void RunCommand(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            using (SQLiteCommand cmd = connection.CreateCommand())
            {
                cmd.Transaction = transaction;

                cmd.Parameters.AddWithValue(Tables.NodeStateCache.Parameters.NodeStateHash, NodeStateHash);
                cmd.Parameters.AddWithValue(Tables.NodeStateCache.Parameters.EventIndex, EventIndex);
                cmd.Parameters.AddWithValue(Tables.NodeStateCache.Parameters.SerializedState, EncodedNodeState);
                cmd.Parameters.AddWithValue(Tables.NodeStateCache.Parameters.JSONSerializedState, EncodedStringNodeState);
                // Version always receives Tables.NodeStateCache.VERSION, which is 1.
                cmd.Parameters.AddWithValue(Tables.NodeStateCache.Parameters.Version, Tables.NodeStateCache.VERSION);

                cmd.CommandText = sqlBinary;
                cmd.ExecuteNonQuery();

                // Result completes right after the statements run inside the transaction, so its
                // completion does not show that the transaction was committed.
                _tcs.SetResult(NodeStateHash);
            }
        }
    }
}
