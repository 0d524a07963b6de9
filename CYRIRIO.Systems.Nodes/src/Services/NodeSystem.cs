/*
 * Maintains a node tree as a hash-chained event log. Changes are recorded through a builder and
 * replayed onto a copy of the current state, where each event is numbered, timed and hashed from
 * the previous hash; the events are then stored together with the resulting state. The current
 * state is held in _currentState and rebuilt on demand from the store's cached state, or from a
 * genesis state, by replaying later events. StoreEvents and rollback clear it, while a successful
 * commit replaces it with the state it stored. Snapshots replay the whole log from genesis and
 * recompute every hash to confirm the chain.
 */
using CYRIRIO.Common.Contracts;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Domain.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Nodes.Services
{
    public class NodeSystem : INodeSystem
    {
        readonly IEventStore _eventStore;
        readonly CYRIRIO.Common.Contracts.IHashBinaryStrategy _strategy;
        /// <summary>
        /// Null means the next GetCurrentStateAsync rebuilds the state from the store.
        /// </summary>
        private NodeState _currentState = null;
        readonly IEventProcessor _eventProcessor;
        /// <summary>
        /// When true, reads of the current state return deep copies. When false, callers receive
        /// the cached instance itself, and changes they make alter it.
        /// </summary>
        public bool DoClone = false;
        public NodeSystem(IEventProcessor eventProcessor, IEventStore eventStore, CYRIRIO.Common.Contracts.IHashBinaryStrategy strategy)
        {
            _eventStore = eventStore;
            _eventProcessor = eventProcessor;
            _strategy = strategy;
        }
        public Task<bool> UpdateNodeStateTable()
        {
            return _eventStore.EnsureNodeStateTableVersioned();
        }
        public void SetCommittedLastEventHash(string lastHash)
        {
            _eventStore.SetCommittedLastEventHash(lastHash);
        }
        /// <summary>
        /// Changes count as uncommitted when the committed hash differs from the last stored
        /// event's hash. An empty log with nothing committed compares null to null and reports
        /// none.
        /// </summary>
        public async Task<bool> HasUncommittedChanges()
        {
            string commmittedHash = _eventStore.GetCommittedLastEventHash();
            string lastHash = (await _eventStore.GetLastEvent())?.Hash;
            return commmittedHash != lastHash;
        }
        /// <summary>
        /// Works like TakeWhile but also yields the first element that fails the predicate, then
        /// stops. For example, 1,2,5,3 with x &lt; 4 yields 1,2,5.
        /// </summary>
        public static IEnumerable<T> InlcusiveTakeWhile<T>(IEnumerable<T> data, Func<T, bool> predicate)
        {
            foreach (var i in data)
            {
                yield return i;
                if (!predicate(i))
                    yield break;
            }
        }

        /// <summary>
        /// Copies the arrays back to back, in argument order, into one buffer sized to their total
        /// length.
        /// </summary>
        private static byte[] Combine(params byte[][] arrays)
        {
            byte[] ret = new byte[arrays.Sum(a => a.Length)];
            int offset = 0;
            foreach (byte[] data in arrays)
            {
                System.Buffer.BlockCopy(data, 0, ret, offset, data.Length);
                offset += data.Length;
            }
            return ret;
        }
        /// <summary>
        /// These events are stored as given, without being applied or rehashed. Clearing the cache
        /// makes the next read replay them onto the state.
        /// </summary>
        public async Task StoreEvents(IEnumerable<IStoredNodeEvent> storedNodeEvents)
        {
            await _eventStore.StoreEvents(storedNodeEvents.ToList());
            _currentState = null;
        }

        /// <summary>
        /// Big-endian order makes the index bytes identical on every platform. For example, 1
        /// becomes 00 00 00 00 00 00 00 01.
        /// </summary>
        public static byte[] IntToByes(Int64 intValue)
        {
            var intBytes = BitConverter.GetBytes(intValue);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(intBytes);
            return intBytes;
        }
        /// <summary>
        /// The hash input is the index, grouping id, group type, parameter string, concrete type
        /// name, occurrence ticks and previous hash, in that order. Changing any field or the order
        /// makes existing logs fail validation. A null event hashes only the previous hash, which
        /// is how the genesis hash is formed.
        /// </summary>
        public static string ComputeHashForEvent(CYRIRIO.Systems.Nodes.Domain.Events.INodeEvent currentNodeEv, string previousHash)
        {
            byte[] data;
            if (currentNodeEv != null)
            {
                byte[] eventIndex = IntToByes(currentNodeEv.EventIndex);
                byte[] parentEventIndex = currentNodeEv.GroupingEventId.ToByteArray();
                byte[] groupEventType = UTF8Encoding.UTF8.GetBytes(currentNodeEv.GroupEventType);
                byte[] paramstring = UTF8Encoding.UTF8.GetBytes(currentNodeEv.ParametersToString());
                byte[] paramName = UTF8Encoding.UTF8.GetBytes(currentNodeEv.GetType().Name);
                byte[] occured = BitConverter.GetBytes(currentNodeEv.Occurred.Ticks);
                byte[] priorHash = UTF8Encoding.UTF8.GetBytes(previousHash);
                data = Combine(eventIndex, parentEventIndex, groupEventType, paramstring, paramName, occured, priorHash);
            }
            else
            {
                byte[] priorHash = UTF8Encoding.UTF8.GetBytes(previousHash);
                data = Combine(priorHash);
            }
            return calcMD5Hash(data);
        }
        /// <summary>
        /// The digest is written as lowercase two-digit hex per byte, giving a 32-character string.
        /// </summary>
        static String calcMD5Hash(byte[] inputBytes)
        {
            if (inputBytes == null) throw new Exception("Input Null Exception");
            byte[] hashBytes;
            using (var md5 = MD5.Create())
            {
                hashBytes = md5.ComputeHash(inputBytes);
            }
            var sb = new StringBuilder();
            for (int i = 0; i < hashBytes.Length; i++)
            {
                sb.Append(hashBytes[i].ToString("x2"));
            }

            return sb.ToString();
        }
        /// <summary>
        /// Applies events in order to the state's node, using one index built before the loop. Each
        /// event is renumbered from the running index: a state at index 4 given three events
        /// numbers them 5, 6 and 7. Afterwards the state carries the last event's index, hash and
        /// time. Any event that cannot be applied throws, leaving the earlier events already
        /// applied.
        /// </summary>
        void _applyChangesToNodeState(NodeState workingNodeState, IList<INodeEvent> evts, bool validateIntegrity = false, CancellationToken? ct = null)
        {
            string previousNodeHash = workingNodeState.Hash;
            Int64 curEventIndex = workingNodeState.LastEventIndex;
            var nodeIndex = workingNodeState.Node.ToIndex();
            var startTime = DateTime.UtcNow;
            var sw = Stopwatch.StartNew();
            foreach (var evt in evts)
            {
                if (!evt.TryApplyChanges(workingNodeState.Node, nodeIndex))
                    throw new Exception($"Could not apply Event {evt}\nPrevious event index={curEventIndex} hash={previousNodeHash} occurred={workingNodeState.Occurred}");
                // The index is assigned here rather than read from the event. During validation it
                // feeds the recomputed hash, so a stored event numbered out of sequence fails the
                // hash check.
                workingNodeState.LastEventIndex = evt.EventIndex = curEventIndex + 1; // increment event index
                string hash = evt.Hash;
                // Validation recomputes the hash from the stored time and requires it to match the
                // stored hash. New events instead receive a time and a freshly chained hash.
                if (validateIntegrity)
                {
                    hash = ComputeHashForEvent(evt, previousNodeHash);
                    if (!hash.Equals(evt.Hash))
                        throw new InconsistentHashException($"Hash Inconsistent after Event {evt}", previousNodeHash, evt.Hash);
                }
                else
                {
                    // Each event's time is offset from the batch start by the stopwatch's elapsed
                    // ticks.
                    evt.Occurred = startTime.AddTicks(sw.ElapsedTicks);
                    evt.Hash = ComputeHashForEvent(evt, previousNodeHash);
                }

                workingNodeState.Hash = evt.Hash;
                workingNodeState.Occurred = evt.Occurred;

                previousNodeHash = workingNodeState.Hash;
                curEventIndex = workingNodeState.LastEventIndex;

            }
            sw.Stop();
        }
        /// <summary>
        /// Works on a deep copy of the validated current state, so the cached state is untouched if
        /// applying an event throws. The resulting state is adopted only when the store reports
        /// success.
        /// </summary>
        public async Task<bool> CommitChangesAsync(Action<INodeOperationBuilder> actions, CancellationToken? ct = null)
        {
            NodeState workingState = deepCopy(await GetCurrentStateAsync(true, ct));
            var builder = new NodeOperationBuilder();
            actions(builder);
            var evts = builder.BuildEvents();
            _applyChangesToNodeState(workingState, evts, false, ct);
            // Conversion comes after application, so the storable events carry the index, time and
            // hash assigned above.
            var storableEvents = evts.Select(_eventProcessor.ConvertToStorableEvent).ToList();
            var res = await _eventStore.StoreEvents(storableEvents, workingState, ct);
            if (res) { _currentState = workingState; }
            return res;
        }
        /// <summary>
        /// Follows the same steps as the other overload but awaits an asynchronous builder
        /// callback.
        /// </summary>
        public async Task<bool> CommitChangesAsync(Func<INodeOperationBuilder, Task> actions, CancellationToken? ct = null)
        {
            NodeState workingState = deepCopy(await GetCurrentStateAsync(true, ct));
            var builder = new NodeOperationBuilder();
            await actions(builder);
            var evts = builder.BuildEvents();
            _applyChangesToNodeState(workingState, evts, false, ct);
            var storableEvents = evts.Select(_eventProcessor.ConvertToStorableEvent).ToList();
            var res = await _eventStore.StoreEvents(storableEvents, workingState, ct);
            if (res) { _currentState = workingState; }
            return res;
        }
        /// <summary>
        /// If the store holds a cached state matching the last event's hash, that state is adopted
        /// as is. Otherwise the latest cached state, or genesis when none exists or the log is
        /// empty, becomes the base, and the events after its index are replayed onto it.
        /// </summary>
        public async Task<NodeState> GetCurrentStateAsync(bool validateIntegrity = false, CancellationToken? ct = null)
        {
            if (_currentState == null)
            {
                NodeState cachedNodeState = null;
                var lastev = await _eventStore.GetLastEvent(ct);
                if (lastev != null)
                {
                    cachedNodeState = await _eventStore.GetCachedNodeState(lastev.Hash);
                    if (cachedNodeState != null)
                    {
                        _currentState = cachedNodeState;
                        return clone(_currentState);
                    }
                    // try to find the latest cached node state
                    cachedNodeState = await _eventStore.GetCachedNodeState(null);
                }

                NodeState workingState = cachedNodeState ?? _getInitState();
                // The time filter narrows the read, and the index filter then keeps only events
                // after the base. Genesis uses DateTime.MinValue, so every event passes the time
                // filter.
                var storedNodeEvents = await _eventStore.GetEvents(workingState.Occurred, null, null, null, null, ct);
                var evts = storedNodeEvents.Where(x => x.EventIndex > workingState.LastEventIndex).Select(_eventProcessor.ConvertToNodeEvent).ToList();
               
                _applyChangesToNodeState(workingState, evts, validateIntegrity, ct);
                _currentState = workingState;
            }
            return clone(_currentState);
        }
        private NodeState clone(NodeState ns)
        {
            if (!DoClone) return ns;
            return deepCopy(ns);
        }
        /// <summary>
        /// Only Node needs DeepCopy; the other fields are values or strings.
        /// </summary>
        private static NodeState deepCopy(NodeState ns)
        {
            return new NodeState() { LastEventIndex = ns.LastEventIndex, Occurred = ns.Occurred, Hash = ns.Hash, Node = ns.Node.DeepCopy() };
        }
        public async Task<List<StoredNodeEvent>> GetEvents(DateTime? fromUtcDate = null, CancellationToken? ct = null)
        {
            var res = await _eventStore.GetEvents( fromUtcDate , null, null, null, null, ct );
            return res.Cast<StoredNodeEvent>().ToList();
        }
        /// <summary>
        /// Reversing flips whatever order the store returns.
        /// </summary>
        public async Task<IEnumerable<StoredNodeEvent>> GetEventsEnumerable(DateTime? fromUtcDate = null, bool reverseOrder = false, CancellationToken? ct = null)
        {
            var res = await _eventStore.GetEvents( fromUtcDate , null, null, null, null, ct );
            if (reverseOrder)
            {
                res = res.Reverse();
            }
            return res.Cast<StoredNodeEvent>();
        }
        public Task<List<INodeEventGroups>> GetEventGroups(CancellationToken? ct = null)
        {
            return _eventStore.GetEventGroups(ct);
        }
      
        /// <summary>
        /// Replays the entire log from genesis and takes each index from its event. Every hash is
        /// recomputed and checked against the stored one. A deep copy of the state is captured at
        /// each requested hash. Requested hashes that never appear make the result shorter, and
        /// duplicate requested hashes make ToDictionary throw.
        /// </summary>
        public async Task<List<NodeState>> GetSnapshotsAsync(IEnumerable<HashOccrance> requestedSnapshots, CancellationToken? ct = null)
        {
            var storedNodeEvents = await _eventStore.GetEvents(null, null, null, null, null, ct);
            var eventsToProcess = storedNodeEvents.Select(_eventProcessor.ConvertToNodeEvent);
            var foundStates = new List<NodeState>();
            NodeState state = _getInitState();
            string previousNodeHash = state.Hash;

            var idx = state.Node.ToIndex();
            // Include previous versions of state
            var rs = requestedSnapshots.ToDictionary(i => i.Hash);
            foreach (var evt in eventsToProcess)
            {
                
                if (!evt.TryApplyChanges(state.Node, idx))
                    throw new Exception($"Could not apply Event {evt}");

                state.LastEventIndex = evt.EventIndex;
                state.Occurred = evt.Occurred;
                state.Hash = ComputeHashForEvent(evt, previousNodeHash);
                previousNodeHash = state.Hash;
                if (!state.Hash.Equals(evt.Hash))
                    throw new Exception($"Hash Inconsistent after Event {evt}");
                if (rs.ContainsKey(state.Hash))
                {
                    var ns = deepCopy(state);
                    foundStates.Add(ns);
                }
                // The replay stops as soon as every requested hash has been matched.
                if (foundStates.Count == rs.Count) break;

            }
  
            return foundStates;
        }
        /// <summary>
        /// Rolls back to the occurance of a state hash. Use GetSnapshotsAsync to obtain a list of revisions. Set the parameter to NULL the removed all states
        /// </summary>
        /// <param name="occurance"></param>
        /// <returns>The new current state</returns>
        public async Task<NodeState> RollbackToHashOccuranceAsync(HashOccrance occurance, CancellationToken? ct = null)
        {
            // A null hash empties the log and rebuilds from genesis. Otherwise exactly one event
            // must carry the hash, since Single throws on none or several. Later events are
            // deleted, the state is rebuilt with validation, and a final hash other than the
            // target throws.
            string hashToRollbackTo = occurance.Hash;
            if (hashToRollbackTo is null)
            {
                await _eventStore.DeleteEventsAfter(null,ct);
                _currentState = null;
                return await GetCurrentStateAsync(true, ct : ct);
            }
            var completed = await _eventStore.GetEvents(null, null, null, hashToRollbackTo, null, ct);
            var foundEvt = completed.Single();
            await _eventStore.DeleteEventsAfter(foundEvt.Hash,ct);
            _currentState = null;
            var state = await GetCurrentStateAsync(validateIntegrity: true, ct :ct);
            if (state.Hash != hashToRollbackTo) throw new Exception("Hash Targeted FAILED");

            return state;
        }
        /// <summary>
        /// Genesis is a bare GENESIS node at index -1 with DateTime.MinValue as its time, so the
        /// first real event gets index 0. Its hash chains from an empty previous hash.
        /// </summary>
        public static NodeState _getInitState()
        {
            var res = new NodeState() { Node = new Node() { NodeType = "GENESIS" }, Occurred = DateTime.MinValue, LastEventIndex = -1 };
            res.Hash = ComputeHashForEvent(null, string.Empty);
            return res;
        }
    }
}
