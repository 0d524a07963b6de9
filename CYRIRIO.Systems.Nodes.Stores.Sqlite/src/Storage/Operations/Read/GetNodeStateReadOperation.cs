/*
 * Fetches the cached serialized state stored for one node state hash, limited to version 1 rows,
 * and delivers it through Result as a byte array. DoOperation binds HashEquals, streams the first
 * matching row's SerializedState into memory, and completes Result with those bytes, or with null
 * when no row matches. Any exception faults Result and makes DoOperation return false.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations.Read;
using static CYRIRIO.Systems.Nodes.Storage.Tables;
using System;
using System.Data.SQLite;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations.Read
{
    public class GetNodeStateReadOperation : BaseReadOperation
    {
        private static string selectQuery = $@"SELECT [SerializedState] 
                                        FROM [NodeStateCache]
                                        WHERE [NodeStateHash] == {NodeStateCache.Parameters.NodeStateHash} AND [Version] == 1";

        public Task<byte[]> Result;
        private TaskCompletionSource<byte[]> _tcs;
        public string HashEquals { get; set; }
        
        public GetNodeStateReadOperation() : base()
        {
            _tcs = new TaskCompletionSource<byte[]>();
            Result = _tcs.Task;
        }

        public override bool DoOperation(SQLiteConnection connection)
        {
            try
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = selectQuery;
                    command.Parameters.AddWithValue(NodeStateCache.Parameters.NodeStateHash, HashEquals);
                    command.Parameters.AddWithValue(NodeStateCache.Parameters.Version, 1);
                    
                    using (var reader = command.ExecuteReader())
                    {
                        // Only the first row is read; any further rows with the same hash and
                        // version are ignored.
                        if (reader.Read())
                        {
                            byte[] result = null;
                            
                            using(var ms = new System.IO.MemoryStream())
                            {
                                // GetStream opens column 0, the SerializedState blob, as a stream,
                                // and copying it into a MemoryStream yields the whole byte array.
                                using (var stream = reader.GetStream(0))
                                {
                                    stream.CopyTo(ms);
                                    result = ms.ToArray();
                                }
                            }
                            _tcs.SetResult(result);
                        }
                        else
                        {
                            // A missing entry is reported as a null result rather than as an
                            // exception, so callers must check for null.
                            _tcs.SetResult(null);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _tcs.SetException(ex);
                return false;
            }
        }
    }
}
