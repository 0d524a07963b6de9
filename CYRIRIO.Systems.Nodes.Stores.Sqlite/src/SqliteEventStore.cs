/*
 * Implements the event store on a SQLite file by wrapping each request in an operation object and
 * handing it to a queue. Reads go to the read queue and return whatever the operation puts in its
 * Result task. Writes go to the write queue and return that queue's Task<bool>. Node state is
 * cached in two encodings: a binary one through the byte[] codec and a text one through the string
 * codec. When events and a state are stored together, both writes travel in one batch.
 */
using CYRIRIO.Common.Contracts;
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Services;
using CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations;
using CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations.Read;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite
{
    public class SqliteEventStore : IEventStore
    {
        private readonly ISqliteFileReadQueue _rq;
        private readonly ISqliteFileWriteQueue _wq;
        private readonly IDataCodec<byte[]> _cacheCodec;
        private readonly IDataCodec<string> _cacheCodecString;

        public SqliteEventStore(ISqliteFileWriteQueue wq, ISqliteFileReadQueue rq, IDataCodec<byte[]> cacheCodec, IDataCodec<string> cacheCodecString)
        {
            _rq = rq;
            _wq = wq;
            _cacheCodec = cacheCodec;
            _cacheCodecString = cacheCodecString;
        }

        /// <summary>
        /// Each argument becomes a filter on the read operation. Enqueue is awaited first, then the
        /// operation's own Result, which holds the rows.
        /// </summary>
        public async Task<IEnumerable<IStoredNodeEvent>> GetEvents(DateTime? fromUtcDate = null, DateTime? toUtcDate = null, DateTime? eqUTCDate = null, string hashEquals = null, int? eventIndex = null, CancellationToken? ct = null)
        {
            var q = new GetNodeEventsReadOperation()
            {
                OccurredAfterOrEqualTo = fromUtcDate,
                OccurredBeforeOrEqualTo = toUtcDate,
                HashEQuals = hashEquals,
                Occurred = eqUTCDate,
                EventIndex = eventIndex
            };
            await _rq.Enqueue(q, ct);
            var res = await q.Result;
            return res;
        }

        public async Task<IStoredNodeEvent> GetLastEvent(CancellationToken? ct = null)
        {
            var op = new GetLastNodeEventReadOperation();
            await _rq.Enqueue(op, ct);
            var res = await op.Result;
            return res;
        }

        public async Task<List<INodeEventGroups>> GetEventGroups(CancellationToken? ct = null)
        {
            var q = new GetNodeEventGroupsReadOperation();
            await _rq.Enqueue(q, ct);
            var res = await q.Result;
            return res;
        }



        /// <summary>
        /// A null hash returns null without touching the queue. A null byte result, meaning no
        /// matching row, also returns null instead of calling the decoder.
        /// </summary>
        public async Task<NodeState> GetCachedNodeState(string hash, CancellationToken? ct = null)
        {
            if (hash == null) return null;

            var op = new GetNodeStateReadOperation()
            {
                HashEquals = hash,
            };
            await _rq.Enqueue(op, ct);
            var bytes = await op.Result;
            if (bytes == null)
                return null;
            var res = _cacheCodec.Decode<NodeState>(bytes);
            return res;
        }

        public Task<bool> CacheState(NodeState ns, CancellationToken? ct = null)
        {
            var encoded = _cacheCodec.Encode(ns);
            // The text form is skipped for large states. Once the binary encoding exceeds
            // 2,097,152 bytes (2 MiB), the placeholder string is stored instead, so a
            // 3,000,000-byte state keeps only its binary column.
            var encodedString = encoded.Length > (1024 * 1024 * 2) ? "TRUNCATED gt 2MB" : _cacheCodecString.Encode(ns);

            var store = new StoreNodeStateWriteOperation()
            {
                EncodedNodeState = encoded,
                EncodedStringNodeState = encodedString,
                NodeStateHash = ns.Hash,
                EventIndex = ns.LastEventIndex
            };
            return _wq.Enqueue(store, ct);
        }

        /// <summary>
        /// Queues the step that adds the Version column to an older NodeStateCache table; no
        /// cancellation token is passed.
        /// </summary>
        public Task<bool> EnsureNodeStateTableVersioned()
        {
            var store = new EnsureNodeStateVersionColumnOperation();
            return _wq.Enqueue(store, ct: null);
        }
        public Task<bool> StoreEvents(List<IStoredNodeEvent> eventsToStore, NodeState ns = null, CancellationToken? ct = null)
        {
            var store = new StoreEventsWriteOperation()
            {
                Events = eventsToStore
            };
            // With no state, only the events are queued.
            if (ns == null) return _wq.Enqueue(store, ct);

            var encoded = _cacheCodec.Encode(ns);
            // Unlike CacheState, the text encoding here is always produced, whatever the binary
            // size.
            var encodedString = _cacheCodecString.Encode(ns);

            var store2 = new StoreNodeStateWriteOperation()
            {
                EncodedNodeState = encoded,
                EncodedStringNodeState = encodedString,
                NodeStateHash = ns.Hash,
                EventIndex = ns.LastEventIndex
            };
            // Events first, then the state, in one batch, so the cached state is written together
            // with the events it reflects.
            var bwos = new BatchWriteOperation();
            bwos.Operations.Add(store);
            bwos.Operations.Add(store2);
            return _wq.Enqueue(bwos, ct);
        }
        public Task<bool> DeleteEventsAfter(string afterHash, CancellationToken? ct = null)
        {
            var store = new DeleteEventsAfterWriteOperation()
            {
                AfterHash = afterHash
            };
            return _wq.Enqueue(store, ct);
        }

        /// <summary>
        /// Both committed-hash members throw NotSupportedException, so callers of this store cannot
        /// use them.
        /// </summary>
        public string GetCommittedLastEventHash()
        {
            throw new NotSupportedException();
        }

        public void SetCommittedLastEventHash(string lastHash)
        {
            throw new NotSupportedException();
        }
    }
}
