using CYRIRIO.Common.Contracts;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using System;
using System.Data.SQLite;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Utilities
{
    public static class NodeStateCacheUtils
    {
        public static bool CheckIfColumnExists(SQLiteConnection conn, string tableName, string columnName, SQLiteTransaction transaction)
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = string.Format("PRAGMA table_info({0})", tableName);
                cmd.Transaction = transaction;

                using var r = cmd.ExecuteReader();
                int ixName = r.GetOrdinal("Name");
                while (r.Read())
                {
                    if (r.GetString(ixName).Equals(columnName))
                        return true;
                }
            }
            return false;
        }
    }
}
