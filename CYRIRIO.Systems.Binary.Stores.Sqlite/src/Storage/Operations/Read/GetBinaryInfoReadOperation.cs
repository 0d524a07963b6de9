/*
 * Queries the BinaryInfo table with optional equality and date filters and materialises each row
 * as a Domain.BinaryInfo. Filters are set as properties before the operation runs. DoOperation
 * builds a parameterised WHERE clause from the filters that are present, reads every matching row
 * ordered by Created, and then completes the Result task. Callers await Result rather than relying
 * on the boolean that DoOperation returns.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations.Read;
using static CYRIRIO.Systems.Binary.Storage.Tables;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CYRIRIO.Stores.Sqlite.Utilities;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Read
{
    using Domain = CYRIRIO.Systems.Binary.Domain;

	public class GetBinaryInfoReadOperation : BaseReadOperation
	{
		/// <summary>
		/// Selects the full BinaryInfoTable.LIST_COLUMNS set, so the reader below can look up every
		/// ResultColumn by name.
		/// </summary>
		private static string selectQuery = @"SELECT " + BinaryInfoTable.LIST_COLUMNS + " FROM [BinaryInfo]";
        private static string orderByQueryPart = $"ORDER BY [Created] ASC";

        /// <summary>
        /// Result is taken from this source once in the constructor. It completes only when
        /// DoOperation finishes, either with the list of rows or with the exception that was
        /// caught.
        /// </summary>
        TaskCompletionSource<List<Domain.BinaryInfo>> _tcs;
        public Task<List<Domain.BinaryInfo>> Result;
        public GetBinaryInfoReadOperation()
		{
            _tcs = new TaskCompletionSource<List<Domain.BinaryInfo>>();
            Result = _tcs.Task;
        }

        /// <summary>
        /// String filters count only when they are not null or whitespace, and nullable filters
        /// only when they have a value. All active filters are joined with AND, so setting none
        /// returns every row.
        /// </summary>
        public string HashEquals { get; set; }
        public Guid? IdentifierEquals { get; set; }
        public string HashStrategyIdEquals { get; set; }
        public string MimeTypeHintEquals { get; set; }
        public string FileNameHintEquals { get; set; }
        public string FetchBinaryStrategyIdEquals { get; set; }
        public DateTime? CreatedBeforeOrEqualTo { get; set; }
        public DateTime? CreatedEquals { get; set; }
        public Guid? GroupingEventId { get; set; }
        public string GroupEventType { get; set; }
        

		public override bool DoOperation(SQLiteConnection connection)
		{
            try
            {
                var results = new List<Domain.BinaryInfo>();
                using (var command = connection.CreateCommand())
				{
					var queryStringBuilder = new StringBuilder(selectQuery);
					var whereParameterQuerys = new List<string>();


                    var parameterNames = new List<string>();
					var parametersValueList = new List<object>();
					// Each active filter takes the next placeholder name from parameterIndex and
					// appends exactly one value. Because of this, placeholder $i always
					// corresponds to parametersValueList[i] when parameters are bound below.
					int parameterIndex = 0;
					if (!string.IsNullOrWhiteSpace(this.HashEquals))
					{
						string newParameter = string.Format("${0}", parameterIndex++);
						parameterNames.Add(newParameter);
						whereParameterQuerys.Add($"[Hash] = {newParameter}");
						parametersValueList.Add(HashEquals);
					}

					if (!string.IsNullOrWhiteSpace(this.HashStrategyIdEquals))
					{
						string newParameter = string.Format("${0}", parameterIndex++);
						parameterNames.Add(newParameter);
						whereParameterQuerys.Add($"[HashStrategyId] = {newParameter}");
						parametersValueList.Add(HashStrategyIdEquals);
					}

					if (!string.IsNullOrWhiteSpace(this.MimeTypeHintEquals))
					{
						string newParameter = string.Format("${0}", parameterIndex++);
						parameterNames.Add(newParameter);
						whereParameterQuerys.Add($"[MIMETypeHint] = {newParameter}");
						parametersValueList.Add(MimeTypeHintEquals);
					}

					if (!string.IsNullOrWhiteSpace(this.FileNameHintEquals))
					{
						string newParameter = string.Format("${0}", parameterIndex++);
						parameterNames.Add(newParameter);
						whereParameterQuerys.Add($"[FileNameHint] = {newParameter}");
						parametersValueList.Add(FileNameHintEquals);
					}

					if (!string.IsNullOrWhiteSpace(this.FetchBinaryStrategyIdEquals))
					{
						string newParameter = string.Format("${0}", parameterIndex++);
						parameterNames.Add(newParameter);
						whereParameterQuerys.Add($"[FetchBinaryStrategyId] = {newParameter}");
						parametersValueList.Add(FetchBinaryStrategyIdEquals);
					}
					// This branch and the ones after it do not add to parameterNames. Binding
					// depends only on the order of values in parametersValueList.
					if (this.IdentifierEquals != null)
					{
						string newParameter = string.Format("${0}", parameterIndex++);
						whereParameterQuerys.Add($"[Identifier] = {newParameter}");
						parametersValueList.Add(IdentifierEquals.Value);
					}

                    if (this.CreatedBeforeOrEqualTo != null)
                    {
                        string newParameter = string.Format("${0}", parameterIndex++);
                        whereParameterQuerys.Add($"[Created] <= {newParameter}");
                        // Created is compared as a long produced by ToEpochTicksMS, which matches
                        // how StoreBinaryInfoWriteOperation writes the column.
                        parametersValueList.Add(CreatedBeforeOrEqualTo.Value.ToEpochTicksMS());
                    }

                    if (this.CreatedEquals != null)
                    {
                        string newParameter = string.Format("${0}", parameterIndex++);
                        whereParameterQuerys.Add($"[Created] = {newParameter}");
                        parametersValueList.Add(CreatedEquals.Value.ToEpochTicksMS());
                    }


                    if (!string.IsNullOrWhiteSpace(this.GroupEventType))
                    {
                        string newParameter = string.Format("${0}", parameterIndex++);
                        whereParameterQuerys.Add($"[GroupEventType] = {newParameter}");
                        parametersValueList.Add(GroupEventType);
                    }

                    if (this.GroupingEventId != null)
                    {
                        string newParameter = string.Format("${0}", parameterIndex++);
                        whereParameterQuerys.Add($"[GroupingEventId] = {newParameter}");
                        parametersValueList.Add(GroupingEventId.Value);
                    }
                    // If, for example, only HashEquals and CreatedEquals are set, this produces
                    // WHERE [Hash] = $0 AND [Created] = $1, with two values bound in that order.
                    if (whereParameterQuerys.Count > 0)
					{
						queryStringBuilder.AppendLine(" WHERE ");
						queryStringBuilder.AppendLine(string.Join(" AND ", whereParameterQuerys));
					}

                    //append the order by query path
                    queryStringBuilder.AppendLine(orderByQueryPart);

                    command.CommandText = queryStringBuilder.ToString();

					var sqliteParameters = new List<SQLiteParameter>();
					for (int i = 0; i < parametersValueList.Count; i++)
					{
						// The name is rebuilt from the index i, so it must follow the same "$n"
						// format used when the WHERE fragments were built.
						sqliteParameters.Add(new SQLiteParameter($"${i}", parametersValueList[i]));

					}
					if (sqliteParameters.Any()) command.Parameters.AddRange(sqliteParameters.ToArray());

					using (var reader = command.ExecuteReader())
					{
                       

                        while (reader.Read())
						{
                            // When a column holds a database null, the string columns and the
                            // nullable Length become null. Identifier and GroupingEventId must
                            // hold text, because the string cast or Guid.Parse throws otherwise,
                            // and that exception faults Result. Created must hold a non-null
                            // integer.
                            var next = new Domain.BinaryInfo()
                            {
                                FetchBinaryStrategyId = reader[BinaryInfoTable.ResultColumn.FetchBinaryStrategyId] as string,
                                GroupEventType = reader[BinaryInfoTable.ResultColumn.GroupEventType] as string,
                                GroupingEventId = Guid.Parse((string)reader[BinaryInfoTable.ResultColumn.GroupingEventId]),
                                FetchBinaryStrategyParameters = reader[BinaryInfoTable.ResultColumn.FetchBinaryStrategyParameters] as string,
                                HashStrategyId = reader[BinaryInfoTable.ResultColumn.HashStrategyId] as string,
                                FileNameHint = reader[BinaryInfoTable.ResultColumn.FileNameHint] as string,
                                Identifier = Guid.Parse((string)reader[BinaryInfoTable.ResultColumn.Identifier]),
                                LengthHint = reader[BinaryInfoTable.ResultColumn.Length] as long?,
                                MimeTypeHint = reader[BinaryInfoTable.ResultColumn.MIMETypeHint] as string,
                                Hash = reader[BinaryInfoTable.ResultColumn.Hash] as string,
                                Created = ((long)reader[BinaryInfoTable.ResultColumn.Created]).FromEpochTicks()
                            };
                            results.Add(next);

                        }

                    }
				}
                // The task completes only after the reader has been fully consumed. A query that
                // matches nothing yields an empty list, not null.
                _tcs.SetResult(results);
                return true;
			}
			catch(Exception ex)
			{
                // Any failure, whether in the query or in parsing a row, is passed to awaiters of
                // Result, and the method returns false.
                _tcs.SetException(ex);
                return false;
			}
			
		}
	}
}
