/*
 * Groups write operations so that they add their commands to one shared transaction, in list
 * order. Disposing the batch disposes every member.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using CYRIRIO.Stores.Sqlite.Storage.Domain;

namespace CYRIRIO.Stores.Sqlite.Storage.Operations
{
    /// <summary>
    /// Runs several write operations in one transaction.
    /// </summary>
    public class BatchWriteOperation : BaseWriteOperation, ISqliteFileWriteOperation
    {
        public BatchWriteOperation()
            : base("Batch")
        {
        }

        public List<ISqliteFileWriteOperation> Operations { get; set; } = new List<ISqliteFileWriteOperation>();

        /// <summary>
        /// These are explicit implementations. Read through the interface, each flag is true if the
        /// batch's own flag or any member's flag is set. Read through the class, each flag is the
        /// batch's own settable flag only.
        /// </summary>
        bool ISqliteFileWriteOperation.RequiresVacuum => RequiresVacuum || Operations.Any(o => o.RequiresVacuum);
        bool ISqliteFileWriteOperation.LogOperation => LogOperation || Operations.Any(o => o.LogOperation);

        public override void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            // Each member gets the same connection and transaction, so all their commands land in
            // the caller's single transaction.
            foreach (var op in Operations)
                op.AddCommandsToTx(connection, transaction);
        }

        public override void Dispose()
        {
            foreach (var op in Operations)
                op.Dispose();
        }
    }
}
