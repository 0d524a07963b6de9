/*
 * Reads one summary row for each grouping event id in the NodeEvents table and hands the list to
 * callers through a task. DoOperation receives an open SQLite connection, runs the grouping query
 * and maps each row. It then completes Result with the list, or with the thrown exception, and its
 * bool return mirrors that outcome. Callers construct the operation, pass it to whatever runs
 * DoOperation, and await Result.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations.Read;
using CYRIRIO.Stores.Sqlite.Utilities;
using CYRIRIO.Systems.Nodes.Domain.Events;
using static CYRIRIO.Systems.Nodes.Storage.Tables;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations.Read
{
    public class GetNodeEventGroupsReadOperation : BaseReadOperation
    {
        /// <summary>
        /// SQLite allows bare columns beside count() in a grouped query, so EventIndex, Occurred
        /// and GroupEventType each come from some row of the group, and groups are ordered by that
        /// EventIndex.
        /// </summary>
        private static string groupQuery = @"
SELECT [EventIndex], 
    [Occurred], 
    [GroupingEventId], 
    [GroupEventType], 
    count([GroupingEventId]) as [EventCount]
FROM [NodeEvents]
GROUP BY [GroupingEventId]
ORDER BY [EventIndex] ASC
";

        /// <summary>
        /// Stays pending until DoOperation runs, then carries either the list or the exception.
        /// </summary>
        public Task<List<INodeEventGroups>> Result;
        private TaskCompletionSource<List<INodeEventGroups>> _tcs;

        public GetNodeEventGroupsReadOperation() : base()
        {
            _tcs = new TaskCompletionSource<List<INodeEventGroups>>();
            Result = _tcs.Task;
        }

        public override bool DoOperation(SQLiteConnection connection)
        {
            try
            {
                List<INodeEventGroups> ret = new List<INodeEventGroups>();
                
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = groupQuery;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // SQLite hands integers back as long, so the count is narrowed to int.
                            // GroupingEventId is stored as text and parsed, so a malformed value
                            // throws and faults Result.
                            var item = new NodeEventGroups()
                            {
                                GroupEventType = (string)reader[NodeEvents.ResultColumn.GroupEventType],
                                GroupingEventId = Guid.Parse((string)reader[NodeEvents.ResultColumn.GroupingEventId]),
                                EventCount = (int)((long)reader["EventCount"]), 
                                Occurred = ((long)reader[NodeEvents.ResultColumn.Occurred]).FromEpochTicks(),
                                LastEventIndex = ((long)reader["EventIndex"])
                            };
                            ret.Add(item);
                        }
                    }
                }
                
                _tcs.SetResult(ret);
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
