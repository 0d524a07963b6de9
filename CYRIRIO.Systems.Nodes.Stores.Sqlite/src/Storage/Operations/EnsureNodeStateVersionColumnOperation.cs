/*
 * Brings an older NodeStateCache table up to the current layout by adding the Version column when
 * it is missing. On a table that already has the column, no command runs.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Storage;
using System;
using System.Data.SQLite;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations
{
    public class EnsureNodeStateVersionColumnOperation : BaseWriteOperation
    {
        public EnsureNodeStateVersionColumnOperation()
            : base("UpdateNodeStateTable")
        { }

        public override void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            try
            {
                if (!HasVersionColumn(connection))
                {
                    using (var cmd = connection.CreateCommand())
                    {
                        if (transaction != null)
                        {
                            cmd.Transaction = transaction;
                        }

                        // DEFAULT 1 fills existing rows with the same value as
                        // Tables.NodeStateCache.VERSION.
                        cmd.CommandText = "ALTER TABLE " + Tables.NodeStateCache.Name + " ADD COLUMN [Version] INTEGER DEFAULT 1;";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (SQLiteException e)
            {
                throw new Exception("An exception occurred while attempting to update node state table.", e);
            }
        }

        private bool HasVersionColumn(SQLiteConnection connection)
        {
            string tableName = Tables.NodeStateCache.Name;

            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = string.Format("PRAGMA table_info({0})", tableName);
                using var rdr = cmd.ExecuteReader();

                int ixName = rdr.GetOrdinal("Name");

                while (rdr.Read())
                {
                    if (rdr.GetString(ixName).Equals(Tables.NodeStateCache.ResultColumn.Version))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
