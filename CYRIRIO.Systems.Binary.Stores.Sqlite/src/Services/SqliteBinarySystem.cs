/*
 * Implements the binary system on top of SQLite by sending operations through a read queue and a
 * write queue and awaiting their results. Metadata lookups run as read operations. Stores and
 * deletes are built by an `ISqliteBinaryOperationBuilder` and sent to the write queue, and grouped
 * changes go through as a single batch operation. To obtain content, the system looks up a
 * `BinaryInfo`, picks the fetch strategy named in it, and lets that strategy decode its parameter
 * string into a stream wrapper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Builders;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Read;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Write;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Services.Builders;
using MimeTypes;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Services
{
    public class SqliteBinarySystem : IBinarySystem
    {
        public SqliteBinarySystem(ISqliteFileWriteQueue wq, ISqliteFileReadQueue rq, IList<IHashBinaryStrategy> hashStrategies,
            IList<Domain.Strategies.IFetchBinaryStrategy> strategies, IDataCodec<string> parametersCodec, ISqliteBinaryOperationBuilder operationsService)
        {
            _wq = wq;
            _rq = rq;
            // `ToDictionary` throws if two fetch strategies report the same id, so each id must be
            // registered once.
            _fetchStrategies = strategies.ToDictionary(s => s.FetchBinaryStrategyId);
            _parametersCodec = parametersCodec;
            _hashStrategies = hashStrategies.ToDictionary(s => s.HashBinaryStrategyId);
            _operationsService = operationsService;
            
            // Construction fails with a key-not-found error unless one hash strategy has the id
            // "XXHash". That strategy is used by every local store and batch commit.
            _defaultHashStrategy = _hashStrategies["XXHash"];
        }
        
        private readonly ISqliteFileWriteQueue _wq;
        private readonly ISqliteFileReadQueue _rq;
        private readonly Dictionary<string, Domain.Strategies.IFetchBinaryStrategy> _fetchStrategies;
        private readonly IDataCodec<string> _parametersCodec;
        private readonly Dictionary<string, IHashBinaryStrategy> _hashStrategies;
        private readonly ISqliteBinaryOperationBuilder _operationsService;
        private readonly IHashBinaryStrategy _defaultHashStrategy;

        
        /// <summary>
        /// Takes the first of the metadata rows matching the hash. `First` throws when no row
        /// matches.
        /// </summary>
        public async Task<IBinaryStreamWrapper> GetStreamWrapper(string hash, System.Threading.CancellationToken? tok = null)
        {
            var infos = await this.GetBinaryInfoAsync(hash, null, null, tok);
            var info = infos.First();
            // Throws when the stored strategy id is not among the registered fetch strategies.
            var strat = _fetchStrategies[info.FetchBinaryStrategyId];
            var stream = strat.FetchStreamFromParameterString(info.FetchBinaryStrategyParameters, _parametersCodec);
            return stream;
        }

        public async Task<IEnumerable<BinaryInfo>> GetBinaryInfoAsync(string hash = null, Guid? identifier = null, string strategy = null, System.Threading.CancellationToken? ct = null)
        {
            var op = new GetBinaryInfoReadOperation()
            {
                HashEquals = hash,
                FetchBinaryStrategyIdEquals = strategy,
                IdentifierEquals = identifier,
            };
            
            // Enqueueing only schedules the read. The rows arrive through the operation's `Result`
            // task, which is awaited next.
            await _rq.Enqueue(op, ct);
            return await op.Result;
        }

        public Task<bool> DeleteBinaryAsync(string hash, bool binaryOnly = false, System.Threading.CancellationToken? ct = null)
        {
            var op = _operationsService.BuildDeleteBinaryOperation(hash, binaryOnly);
            // The delete is built by the operation builder, and the returned task is the write
            // queue's own result for it.
            return _wq.Enqueue(op, ct);
        }

        public async Task<BinaryInfo> StoreBinaryLocalAsync(Guid identifier, Guid groupingEventId, string groupingEventType, Stream binaryStream, bool shouldCloseStream = true, string FileNameHint = null, string MimeTypeHint = null, System.Threading.CancellationToken? ct = null)
        {
            var op = _operationsService.BuildStoreBinaryLocalOperation(identifier, groupingEventId, groupingEventType, binaryStream, _parametersCodec, _defaultHashStrategy, shouldCloseStream, FileNameHint, MimeTypeHint);
            await _wq.Enqueue(op, ct);
            // The cast requires the builder to return a `StoreBinaryWriteOperation` for local
            // stores, otherwise it throws. The stored metadata, including the computed hash, comes
            // from that operation's `StoredBinaryInfo` task after the queue has run it.
            return await ((StoreBinaryWriteOperation)op).StoredBinaryInfo;
        }

        public async Task<BinaryInfo> StoreBinaryInfoAsync(BinaryInfo binaryInfo, System.Threading.CancellationToken? ct = null)
        {
            var op = _operationsService.BuildStoreBinaryInfoOperation(binaryInfo);
            await _wq.Enqueue(op, ct);
            // Returns the caller's own object, not a row read back from the database.
            return binaryInfo;
        }

        public Task<bool> CommitChangesAsync(Action<IBinaryEventOperationBuilder> actions, System.Threading.CancellationToken? ct = null)
        {
            // A fresh builder is used for each commit, so events from earlier commits never carry
            // over.
            var builder = new SqliteBinaryEventOperationBuilder(_operationsService, _parametersCodec, _defaultHashStrategy);
            // The callback runs synchronously and must add all its events before it returns,
            // because the operations are collected immediately afterwards.
            actions(builder);

            // Each event is cast to `SqliteBinaryEvent`. That holds for events made by this
            // builder, and its write operation is unwrapped.
            var ops = builder.BuildStorageOperations()
                .Select(e => (SqliteBinaryEvent)e)
                .Select(e => e.Operation).ToList();
            
            // All collected operations go to the write queue as one batch, keeping creation order:
            // by group first, then by call within a group.
            var op = new BatchWriteOperation() { Operations = ops };
            return _wq.Enqueue(op, ct);
        }

        /// <summary>
        /// Resolves the stream wrapper straight from the given metadata without a database lookup,
        /// so it completes synchronously.
        /// </summary>
        public Task<IBinaryStreamWrapper> GetStreamWrapper(BinaryInfo binaryInfo, System.Threading.CancellationToken? ct = null)
        {
            var strat = _fetchStrategies[binaryInfo.FetchBinaryStrategyId];
            var stream = strat.FetchStreamFromParameterString(binaryInfo.FetchBinaryStrategyParameters, _parametersCodec);

            return Task.FromResult(stream);
        }
    }
}
