/*
 * Creates the two binary-store tables inside the caller's transaction, and only if they do not
 * already exist. An existing table is left unchanged, so column changes here do not reach
 * databases that were created earlier.
 */
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Stores.Sqlite.Storage.Operations;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Write
{
    public class BuildBinarySchemaWriteOperation : BaseWriteOperation, ISqliteInitWriteOperation
    {
        public BuildBinarySchemaWriteOperation() : base(
            "BuildSchema_Binaries")
        {
        }

        public override void AddCommandsToTx(System.Data.SQLite.SQLiteConnection connection,
            System.Data.SQLite.SQLiteTransaction transaction)
        {
            // Content is split into rows keyed by hash and chunk number. `Id` is an `INTEGER
            // PRIMARY KEY` and so aliases the rowid. Hashes compare case-insensitively. The
            // `UNIQUE` constraint with `ON CONFLICT IGNORE` makes a second insert of the same hash
            // and chunk a silent no-op.
            var sql = @"CREATE TABLE IF NOT EXISTS [Binary] (
                                       [Id] INTEGER PRIMARY KEY ASC,
                                       [Hash] text NOT NULL COLLATE NOCASE,
                                       [Chunk] INTEGER NOT NULL,
                                       [Binary] BLOB
                                   , UNIQUE ([Hash], [Chunk]) ON CONFLICT IGNORE);";

            using (var cmd = connection.CreateCommand())
            {
                // Each command is bound to the supplied transaction so both statements commit or
                // roll back with it.
                cmd.Transaction = transaction;
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            
            // Metadata is keyed by `Identifier`, so several identifiers may point at the same
            // hash. `LengthHint` has no declared type. `Created` is an integer column.
            sql = @"CREATE TABLE IF NOT EXISTS [BinaryInfo] (
                                       [Hash] text NOT NULL COLLATE NOCASE,
                                       [HashStrategyId] text NOT NULL,
                                       [FetchBinaryStrategyId] text NOT NULL,
                                       [FetchBinaryStrategyParameters] text NOT NULL,
                                       [Created] INTEGER NOT NULL,
                                       [Identifier] text PRIMARY KEY,
                                       [LengthHint] NULL,
                                       [MIMETypeHint] text COLLATE NOCASE,
                                       [FileNameHint] text,
                                       [GroupEventType] text, 
                                       [GroupingEventId] text
                                   );";
            
            
            using (var cmd = connection.CreateCommand())
            {
                cmd.Transaction = transaction;
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }
    }
}
