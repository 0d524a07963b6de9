/*
 * Wraps one SQLite container file with two connections. The write connection is opened only when
 * the file is writable; the schema operations run on it at construction, and every queued write
 * runs on it in its own transaction. The read connection serves queued queries. Each queue is a
 * one-slot semaphore, so writes run one at a time and reads one at a time, while a read may
 * overlap a write. Dispose marks the file, waits for the running operations, closes both
 * connections and completes DisposeAwaiter; calls queued after that throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using Microsoft.Extensions.Logging;

namespace CYRIRIO.Stores.Sqlite.Storage.Services
{
    /// <summary>
    /// One container file: opens it, runs its schema operations, and serves its write queue (one write at a time,
    /// each in a transaction) and its read queue (one read at a time, on a connection of its own).
    /// </summary>
    public class CYRIRIOContainerSqliteFile : ISqliteFileWriteQueue, ISqliteFileReadQueue, IDisposable
    {
        private readonly SQLiteConnection _writeConnection;
        private readonly SQLiteConnection _readConnection;
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim _readLock = new SemaphoreSlim(1, 1);
        private readonly TaskCompletionSource<bool> _disposed = new TaskCompletionSource<bool>();
        private readonly ILogger _logger;
        /// <summary>
        /// Dispose sets this once from 0 to 1; any nonzero value means no more operations run.
        /// </summary>
        private int _disposing;

        public CYRIRIOContainerSqliteFile(string filePath, IEnumerable<ISqliteInitWriteOperation> initOperations, bool readOnly = false, ILogger logger = null)
        {
            FilePath = filePath;
            ReadOnly = readOnly;
            _logger = logger;

            // GUIDs are written as text and read back as text.
            var connectionString = $"Data Source={filePath};BinaryGUID=False;Default Timeout=60";
            // A read-only file gets no write connection and skips the schema operations.
            if (!readOnly)
            {
                _writeConnection = new SQLiteConnection(connectionString);
                _writeConnection.Open();
                // Schema operations run in order, each in its own transaction, before any caller
                // can queue work; a null list runs none.
                foreach (var op in initOperations ?? new ISqliteInitWriteOperation[0])
                    _runWrite(op);
            }
            // Read Only with FailIfMissing makes a missing read-only file throw here instead of
            // creating an empty database.
            _readConnection = new SQLiteConnection(connectionString + (readOnly ? ";Read Only=True;FailIfMissing=True" : ""));
            _readConnection.Open();
        }

        public string FilePath { get; }
        public bool ReadOnly { get; }
        public bool IsDisposing => _disposing != 0;
        public Task DisposeAwaiter => _disposed.Task;

        public async Task<bool> Enqueue(ISqliteFileWriteOperation op, CancellationToken? ct = null)
        {
            if (ReadOnly)
                throw new InvalidOperationException($"Container file {FilePath} is open read-only; {op.OperationName} refused");
            // A cancelled token throws while waiting, before the try, so the finally never
            // releases a slot this call did not take.
            await _writeLock.WaitAsync(ct ?? CancellationToken.None).ConfigureAwait(false);
            try
            {
                // Checked after the lock is taken, since Dispose may have run while this call
                // waited.
                if (IsDisposing)
                    throw new ObjectDisposedException(FilePath);
                // An exception from the operation reaches the caller, and the finally still
                // releases the lock.
                await Task.Run(() => _runWrite(op)).ConfigureAwait(false);
                return true;
            }
            finally
            {
                _writeLock.Release();
            }
        }

        public async Task<bool> Enqueue(ISqliteFileReadOperation op, CancellationToken? ct = null)
        {
            await _readLock.WaitAsync(ct ?? CancellationToken.None).ConfigureAwait(false);
            try
            {
                if (IsDisposing)
                    throw new ObjectDisposedException(FilePath);
                return await Task.Run(() => op.DoOperation(_readConnection)).ConfigureAwait(false);
            }
            finally
            {
                _readLock.Release();
            }
        }

        private void _runWrite(ISqliteFileWriteOperation op)
        {
            var sw = Stopwatch.StartNew();
            // If AddCommandsToTx throws, the transaction is disposed uncommitted and its commands
            // roll back.
            using (var transaction = _writeConnection.BeginTransaction())
            {
                op.AddCommandsToTx(_writeConnection, transaction);
                transaction.Commit();
            }
            // VACUUM runs after the commit, since SQLite does not allow it inside a transaction.
            if (op.RequiresVacuum)
            {
                using (var cmd = _writeConnection.CreateCommand())
                {
                    cmd.CommandText = "VACUUM;";
                    cmd.ExecuteNonQuery();
                }
            }
            // The logged time includes the vacuum.
            if (op.LogOperation)
                _logger?.LogInformation($"{op.OperationName} on {FilePath} took {sw.ElapsedMilliseconds}ms");
        }

        public void Dispose()
        {
            // Only the first call disposes; later calls return at once.
            if (Interlocked.Exchange(ref _disposing, 1) != 0)
                return;
            // let the running operations finish
            _writeLock.Wait();
            // The write slot is taken before the read slot, and each queue call holds only one of
            // them.
            _readLock.Wait();
            _writeConnection?.Dispose();
            _readConnection.Dispose();
            // Releasing wakes any waiting callers, which then see IsDisposing and throw.
            _readLock.Release();
            _writeLock.Release();
            _disposed.TrySetResult(true);
        }
    }
}
