/*
 * Removes every Binary chunk row for a hash and, unless BinaryOnly is set, the BinaryInfo rows for
 * the same hash. Both deletes run on the caller's connection and inside its transaction, so they
 * commit or roll back together.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using System.Data.SQLite;
using static CYRIRIO.Systems.Binary.Storage.Tables;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Write
{
    using Binary = CYRIRIO.Systems.Binary.Storage.Tables.Binary;

    public class DeleteBinaryWriteOperation : BaseWriteOperation
    {
        private static string sqlBinary = @"DELETE FROM [Binary] WHERE [Hash] = " + Binary.Parameters.Hash + ";";
        private static string sqlBinaryInfo = @"DELETE FROM [BinaryInfo] WHERE [Hash] = " + BinaryInfoTable.Parameters.Hash + ";";

        public DeleteBinaryWriteOperation() : base("DeleteBinary")
        {
            // Flags this operation as RequiresVacuum for the base write operation.
            RequiresVacuum = true;
        }

        public string HashToDelete { get; set; }
        public bool BinaryOnly { get; set; }
        /// <summary>
        /// A hash that matches no rows simply deletes nothing. When BinaryOnly is true, the
        /// metadata rows are kept and only the chunk data is removed.
        /// </summary>
        public override void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sqlBinary;
                command.Transaction = transaction;
                command.Parameters.AddWithValue(Binary.Parameters.Hash, HashToDelete);
                command.ExecuteNonQuery();
                if (!BinaryOnly)
                {
                    using (var binaryInfoCommand = connection.CreateCommand())
                    {
                        binaryInfoCommand.CommandText = sqlBinaryInfo;
                        binaryInfoCommand.Transaction = transaction;
                        binaryInfoCommand.Parameters.AddWithValue(BinaryInfoTable.Parameters.Hash, HashToDelete);
                        binaryInfoCommand.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
