/*
 * Fetches the single newest event row and delivers it through the Result task, which the caller
 * awaits after queuing the operation. Rows are ordered by EventIndex descending, and ROWID
 * descending breaks ties, so of two rows with index 9 the one with the higher ROWID wins. An empty
 * table gives a null result, and any exception faults Result while DoOperation returns false.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations.Read;
using CYRIRIO.Stores.Sqlite.Utilities;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Storage;
using System;
using System.Data.SQLite;
using System.Text;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations.Read
{
    public class GetLastNodeEventReadOperation : BaseReadOperation
    {
        private static string selectQuery = @"SELECT " + Tables.NodeEvents.LIST_COLUMNS + @" FROM [NodeEvents]";
        private static string orderByQueryPart = @"ORDER BY [EventIndex] DESC, ROWID DESC";
        private static string limitPart = @"LIMIT 1";

        public Task<IStoredNodeEvent> Result;
        private TaskCompletionSource<IStoredNodeEvent> _tcs;

        public GetLastNodeEventReadOperation()
        {
            _tcs = new TaskCompletionSource<IStoredNodeEvent>();
            Result = _tcs.Task;
        }

        public override bool DoOperation(SQLiteConnection connection)
        {
            try
            {
                using (SQLiteCommand cmd = connection.CreateCommand())
                {
                    var sb = new StringBuilder(selectQuery);
                    sb.AppendLine(orderByQueryPart);
                    sb.AppendLine(limitPart);
                    cmd.CommandText = sb.ToString();
                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            // Columns are read by their bare names, and the casts expect values to
                            // be present. A NULL in GroupEventType or GroupingEventId, or a
                            // GroupingEventId that is not a GUID string, throws here and faults
                            // Result through the catch.
                            var re = new StoredNodeEvent
                            {
                                EventParameters = (string)rdr[Tables.NodeEvents.ResultColumn.EventParameters],
                                EventType = (string)rdr[Tables.NodeEvents.ResultColumn.EventType],
                                GroupEventType = (string)rdr[Tables.NodeEvents.ResultColumn.GroupEventType],
                                GroupingEventId = Guid.Parse((string)rdr[Tables.NodeEvents.ResultColumn.GroupingEventId]),
                                Hash = (string)rdr[Tables.NodeEvents.ResultColumn.Hash],
                                Occurred = ((long)rdr[Tables.NodeEvents.ResultColumn.Occurred]).FromEpochTicks(),
                                EventIndex = (long)rdr[Tables.NodeEvents.ResultColumn.EventIndex]
                            };
                            _tcs.SetResult(re);
                        }
                        else
                        {
                            _tcs.SetResult(null);
                        }
                    }
                }
                // Each path sets Result once: with the row, with null, or with the exception.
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
