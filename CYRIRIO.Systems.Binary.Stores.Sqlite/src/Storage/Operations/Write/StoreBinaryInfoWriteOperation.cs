/*
 * Writes one Domain.BinaryInfo as a BinaryInfo table row inside the caller's transaction. Each
 * field is bound to its named parameter from BinaryInfoTable.Parameters. StoreBinaryWriteOperation
 * also runs this operation directly within its own transaction once the binary data has been
 * written.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using System.Data.SQLite;
using System.Runtime.ExceptionServices;
using CYRIRIO.Common.Contracts;
using static CYRIRIO.Systems.Binary.Storage.Tables;
using CYRIRIO.Stores.Sqlite.Utilities;
using Newtonsoft.Json;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Read;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Write
{
    using Domain = CYRIRIO.Systems.Binary.Domain;

	public class StoreBinaryInfoWriteOperation : BaseWriteOperation
	{
		/// <summary>
		/// INSERT OR REPLACE makes a row that conflicts on a unique constraint overwrite the
		/// existing one instead of failing the transaction.
		/// </summary>
		private static string sqlBinaryInfo = @"INSERT OR REPLACE INTO [BinaryInfo] 
                       (" + BinaryInfoTable.LIST_COLUMNS + ") VALUES (" + BinaryInfoTable.LIST_PARAMETERS + ");";

        public StoreBinaryInfoWriteOperation() : base("StoreBinaryInfo")
		{
		}

		public Domain.BinaryInfo BinaryInfo { get; set; }
        

		/// <summary>
		/// BinaryInfo must be set before this runs, because every parameter reads from it.
		/// </summary>
		public override void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction)
		{
            using (var binaryInfoCommand = connection.CreateCommand())
            {
                binaryInfoCommand.CommandText = sqlBinaryInfo;
                binaryInfoCommand.Transaction = transaction;
                binaryInfoCommand.Parameters.AddWithValue(BinaryInfoTable.Parameters.Hash, BinaryInfo.Hash);
                binaryInfoCommand.Parameters.AddWithValue(BinaryInfoTable.Parameters.HashStrategyId, BinaryInfo.HashStrategyId);
                // Created is stored as a long from ToEpochTicksMS. GetBinaryInfoReadOperation
                // filters on the same conversion and reads the value back through FromEpochTicks.
                binaryInfoCommand.Parameters.AddWithValue(BinaryInfoTable.Parameters.Created, BinaryInfo.Created.ToEpochTicksMS());
                binaryInfoCommand.Parameters.AddWithValue(BinaryInfoTable.Parameters.Identifier, BinaryInfo.Identifier);
                binaryInfoCommand.Parameters.AddWithValue(BinaryInfoTable.Parameters.FileNameHint, BinaryInfo.FileNameHint);
                binaryInfoCommand.Parameters.AddWithValue(BinaryInfoTable.Parameters.MIMETypeHint, BinaryInfo.MimeTypeHint);
                binaryInfoCommand.Parameters.AddWithValue(BinaryInfoTable.Parameters.Length, BinaryInfo.LengthHint);
                binaryInfoCommand.Parameters.AddWithValue(BinaryInfoTable.Parameters.FetchBinaryStrategyId, BinaryInfo.FetchBinaryStrategyId);
                binaryInfoCommand.Parameters.AddWithValue(BinaryInfoTable.Parameters.FetchBinaryStrategyParameters, BinaryInfo.FetchBinaryStrategyParameters);
                binaryInfoCommand.Parameters.AddWithValue(BinaryInfoTable.Parameters.GroupEventType, BinaryInfo.GroupEventType);
                binaryInfoCommand.Parameters.AddWithValue(BinaryInfoTable.Parameters.GroupingEventId, BinaryInfo.GroupingEventId);
                binaryInfoCommand.ExecuteNonQuery();
            }
		}
	}
}
