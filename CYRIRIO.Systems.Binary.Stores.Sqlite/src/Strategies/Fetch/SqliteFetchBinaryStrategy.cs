/*
 * Provides the "SQLITE" fetch strategy, whose parameters carry only a content hash, together with
 * a stream wrapper that reads that content lazily through the read queue. Building the wrapper
 * runs no query. The first stream request enqueues a `GetBinaryStreamReadOperation` and caches the
 * stream it returns until that stream is no longer readable.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Strategies;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Strategies.Fetch
{
    public class SqliteFetchBinaryStrategy : FetchBinaryStrategyBase<SqliteFetchBinaryStrategy.LocalBinaryStrategyParameters>
    {
        /// <summary>
        /// This id is what metadata rows store in `FetchBinaryStrategyId` to select this strategy.
        /// </summary>
        public const string StrategyId = "SQLITE";

        public override string FetchBinaryStrategyId { get; } = StrategyId;

        private readonly ISqliteFileReadQueue _rq;

        public SqliteFetchBinaryStrategy(ISqliteFileReadQueue rq)
        {
            _rq = rq;
        }

        public override IBinaryStreamWrapper FetchStreamWrapper(LocalBinaryStrategyParameters parameters)
        {
            // Only the hash is set on the read operation. The wrapper enqueues it later, on
            // demand.
            var streamOp = new Storage.Operations.Read.GetBinaryStreamReadOperation() { Hash = parameters.Hash };
            return new SqliteStreamBinaryStreamWrapper(_rq, streamOp);
        }

        public class LocalBinaryStrategyParameters
        {
            public string Hash { get; set; }
        }
    }

    public class SqliteStreamBinaryStreamWrapper : IBinaryStreamWrapper
    {
        private ISqliteFileReadQueue _rq;
        private Storage.Operations.Read.GetBinaryStreamReadOperation op;
        private Stream _stream;

        public bool ResetPossible { get; } = true;

        public bool CloseOnDispose { get; } = true;

        public SqliteStreamBinaryStreamWrapper(ISqliteFileReadQueue rq, Storage.Operations.Read.GetBinaryStreamReadOperation op)
        {
            _rq = rq;
            this.op = op;
        }

        public void Dispose()
        {
            // Nothing is disposed when no stream was ever fetched.
            if (_stream != null && CloseOnDispose) _stream.Dispose();
        }

        public async Task<Stream> GetStreamAsync(System.Threading.CancellationToken? ct = null)
        {
            // A cached stream is reused while it is readable. Once it has been closed, the read is
            // enqueued again.
            if (_stream != null && _stream.CanRead) return _stream;

            // Reuses the same operation object on each re-fetch, and the stream comes from its
            // `Result` task.
            await _rq.Enqueue(op, ct);
            _stream = await op.Result;
            return _stream;
        }

        public Stream GetStreamSync(System.Threading.CancellationToken? ct = null)
        {
            if (_stream != null && _stream.CanRead) return _stream;

            // Blocks the calling thread until the asynchronous fetch completes.
            var streamTask = this.GetStreamAsync(ct);
            streamTask.Wait();
            _stream = streamTask.Result;
            return _stream;
        }

        public void Reset()
        {
            // Rewinds only a cached, readable stream. When no stream has been fetched, this does
            // nothing.
            if (_stream != null && _stream.CanRead) _stream.Position = 0;
        }
    }
}
