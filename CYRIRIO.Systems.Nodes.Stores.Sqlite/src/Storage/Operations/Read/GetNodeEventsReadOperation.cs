/*
 * Queries stored node events with optional filters and delivers the matching rows through the
 * Result task, ordered by EventIndex and then by insertion row. Callers set any of the filter
 * properties before the operation runs. DoOperation then builds a WHERE clause from only the
 * filters that are set and binds their values as numbered parameters. It reads every row into a
 * StoredNodeEvent and completes Result. Filters combine with AND, and with none set every event is
 * returned. A failure at any step faults Result with the exception and makes DoOperation return
 * false.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations.Read;
using CYRIRIO.Stores.Sqlite.Utilities;
using CYRIRIO.Systems.Nodes.Domain.Events;
using static CYRIRIO.Systems.Nodes.Storage.Tables;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations.Read
{
    public class GetNodeEventsReadOperation : BaseReadOperation
    {
        private static string selectQuery = $"SELECT {NodeEvents.LIST_COLUMNS}" +
                                            " FROM [NodeEvents]";

        /// <summary>
        /// ROWID breaks ties between events that share an EventIndex, so their relative order stays
        /// stable across reads.
        /// </summary>
        private static string orderByQueryPart = "ORDER BY [EventIndex] ASC, ROWID ASC";
            
        public Task<List<IStoredNodeEvent>> Result;
        private TaskCompletionSource<List<IStoredNodeEvent>> _tcs;
        /// <summary>
        /// Filter inputs: a null or whitespace string, or a null nullable value, leaves that filter
        /// out of the query.
        /// </summary>
        public string HashEQuals { get; set; }
        public DateTime? OccurredAfterOrEqualTo { get; set; }
        public string EventType { get; set; }
        public string EventParameters { get; set; }
        public Guid? GroupingEventId { get; set; }
        public string GroupEventType { get; set; }
        public DateTime? OccurredBeforeOrEqualTo { get; set; }
        public DateTime? Occurred { get; set; }
        public int? EventIndex { get; set; }
        
        public GetNodeEventsReadOperation() : base()
        {
            _tcs = new TaskCompletionSource<List<IStoredNodeEvent>>();
            Result = _tcs.Task;
        }

        public override bool DoOperation(SQLiteConnection connection)
        {
            try
            {
                List<IStoredNodeEvent> ret = new List<IStoredNodeEvent>();
                
                using (var command = connection.CreateCommand())
                {
                    StringBuilder cmdTxt = new StringBuilder(selectQuery);
                    List<string> clauses = new List<string>();
                    List<string> parameters = new List<string>();
                    List<object> values = new List<object>();
                    // The counter numbers placeholders in the order their clauses are added, so
                    // the i-th entry in values belongs to $i. For example, with HashEQuals and
                    // EventType set, the query gets [Hash] = $0 AND [EventType] = $1.
                    int counter = 0;
                    
                    if (!string.IsNullOrWhiteSpace(HashEQuals))
                    {
                        var param = $"${counter++}";
                        parameters.Add(param);
                        clauses.Add($"[Hash] = {param}");
                        values.Add(HashEQuals);
                    }

                    if (OccurredAfterOrEqualTo.HasValue)
                    {
                        var param = $"${counter++}";
                        clauses.Add($"[Occurred] >= {param}");
                        // Dates are compared as the integer produced by ToEpochTicksMS, since
                        // Occurred is held as a number and is read back as a long.
                        values.Add(OccurredAfterOrEqualTo.Value.ToEpochTicksMS());
                    }
                    
                    if (OccurredBeforeOrEqualTo.HasValue)
                    {
                        var param = $"${counter++}";
                        clauses.Add($"[Occurred] <= {param}");
                        values.Add(OccurredBeforeOrEqualTo.Value.ToEpochTicksMS());
                    }
                    
                    // An exact Occurred may be combined with the range bounds, and every set
                    // condition must then hold.
                    if (Occurred.HasValue)
                    {
                        var param = $"${counter++}";
                        clauses.Add($"[Occurred] = {param}");
                        values.Add(Occurred.Value.ToEpochTicksMS());
                    }

                    if (!string.IsNullOrWhiteSpace(EventType))
                    {
                        var param = $"${counter++}";
                        clauses.Add($"[EventType] = {param}");
                        values.Add(EventType);
                    }

                    if (!string.IsNullOrWhiteSpace(EventParameters))
                    {
                        var param = $"${counter++}";
                        clauses.Add($"[EventParameters] = {param}");
                        values.Add(EventParameters);
                    }

                    if (!string.IsNullOrWhiteSpace(GroupEventType))
                    {
                        var param = $"${counter++}";
                        clauses.Add($"[GroupEventType] = {param}");
                        values.Add(GroupEventType);
                    }
                    
                    if (GroupingEventId.HasValue)
                    {
                        var param = $"${counter++}";
                        clauses.Add($"[GroupingEventId] = {param}");
                        // GroupingEventId is kept as text, so the Guid is bound in its string
                        // form, matching how rows are parsed back with Guid.Parse.
                        values.Add(GroupingEventId.Value.ToString());
                    }

                    if (EventIndex.HasValue)
                    {
                        var param = $"${counter++}";
                        clauses.Add($"[EventIndex] = {param}");
                        values.Add(EventIndex.Value);
                    }
                    
                    // Without filters no WHERE is emitted. AppendLine puts each part on its own
                    // line, which also keeps the FROM, WHERE and ORDER BY keywords apart.
                    if (clauses.Count > 0)
                    {
                        cmdTxt.AppendLine(" WHERE ");
                        cmdTxt.AppendLine(string.Join(" AND ", clauses));
                    }
                    
                    cmdTxt.AppendLine(orderByQueryPart);
                    command.CommandText = cmdTxt.ToString();
                    
                    List<SQLiteParameter> queryParams = new List<SQLiteParameter>();
                    // Names are rebuilt from list position, which relies on values having been
                    // added in the same order that the counter was incremented.
                    for (int i = 0; i < values.Count; i++)
                    {
                        queryParams.Add(new SQLiteParameter($"${i}", values[i]));
                    }
                    
                    if(queryParams.Any()) command.Parameters.AddRange(queryParams.ToArray());

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The casts expect non-null columns of these SQLite types; a NULL or a
                            // different type throws and faults Result.
                            var item = new StoredNodeEvent()
                            {
                                EventParameters = (string)reader["EventParameters"],
                                EventType = (string)reader["EventType"],
                                GroupEventType = (string)reader["GroupEventType"],
                                GroupingEventId = Guid.Parse((string)reader["GroupingEventId"]),
                                Hash = (string)reader["Hash"],
                                Occurred = ((long)reader["Occurred"])
                                    .FromEpochTicks(),
                                EventIndex = ((long)reader["EventIndex"])
                            };
                            ret.Add(item);
                        }
                    }
                }

                _tcs.SetResult(ret);
                return true;
            }
            catch(Exception ex)
            {
                _tcs.SetException(ex);
                return false;
            }
        }
    }
}
