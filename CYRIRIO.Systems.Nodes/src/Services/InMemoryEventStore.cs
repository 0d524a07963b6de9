/*
 * Keeps a node's event log and a single cached node state in process memory, behind the event
 * store contract the node system uses. Events sit in a list in append order, and reads filter that
 * list with LINQ. The cached state is replaced by store and cache calls and dropped when the log
 * is truncated by hash. A separate committed hash marks the last event regarded as committed; the
 * node system compares it with the last stored event's hash to detect pending changes.
 */
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Domain.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Nodes.Services
{
    public class InMemoryEventStore : IEventStore
    {
        /// <summary>
        /// Append order matters: GetLastEvent and the constructor's committed hash both treat the
        /// final element as the newest event.
        /// </summary>
        List<IStoredNodeEvent> _events = new List<IStoredNodeEvent>();
        /// <summary>
        /// Only one state is cached at a time; null means nothing is cached.
        /// </summary>
        NodeState _state = null;
        /// <summary>
        /// Stays null until it is set explicitly or seeded by the constructor from a non-empty log.
        /// </summary>
        string committedLastEventHash;
        public InMemoryEventStore()
        {

        }
        /// <summary>
        /// A List argument is kept by reference, so later appends and a full clear here also change
        /// the caller's list; any other sequence is copied. Seeding the committed hash from the
        /// last supplied event means a freshly loaded store reports no uncommitted changes.
        /// </summary>
        public InMemoryEventStore(IEnumerable<IStoredNodeEvent> events, NodeState state)
        {
            if (events is List<IStoredNodeEvent> evtss) 
            { _events = evtss; }
            else _events = events.ToList();
            _state = state;
            if (events.Any())
                committedLastEventHash = events.Last().Hash;
        }
        public string GetCommittedLastEventHash()
        {
            return committedLastEventHash;
        }

        public void SetCommittedLastEventHash(string lastHash)
        {
            committedLastEventHash = lastHash;
        }
        public Task<bool> CacheState(NodeState ns, CancellationToken? ct = null)
        {
            _state = ns;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Keeps every event whose EventIndex is at or below that of the event with the given hash.
        /// For example, with indexes 0 to 4 and afterHash on index 2, indexes 0, 1 and 2 remain. A
        /// null hash empties the whole log.
        /// </summary>
        public Task<bool> DeleteEventsAfter(string afterHash, CancellationToken? ct = null)
        {
            if (afterHash == null)
            {
                _events.Clear();
                return Task.FromResult(true);
            }
           
            var eventWithHash = _events.Where(ev => ev.Hash == afterHash).First();
            List<IStoredNodeEvent> evList = _events.Where(ev => ev.EventIndex <= eventWithHash.EventIndex).ToList();
            _events = evList;
            _state = null;
            
            return Task.FromResult(true);
        }

        /// <summary>
        /// A null hash returns whatever state is cached, possibly null, so it can serve as a replay
        /// base. Any other hash returns the state only when its Hash matches exactly.
        /// </summary>
        public Task<NodeState> GetCachedNodeState(string hash, CancellationToken? ct = null)
        {
            if (hash is null)
                return Task.FromResult(_state);
            if (_state is null || _state.Hash != hash)
                return Task.FromResult<NodeState>(null);
            return Task.FromResult(_state);
        }

        public Task<List<INodeEventGroups>> GetEventGroups(CancellationToken? ct = null)
        {
            // Each group's count is the number of events sharing a GroupingEventId. Its type, id,
            // time and LastEventIndex come from the group's first event in log order.
            var r = _events.GroupBy(e => e.GroupingEventId).Select(grp => new NodeEventGroups() { EventCount = grp.Count(), GroupEventType = grp.First().GroupEventType, GroupingEventId = grp.First().GroupingEventId, Occurred = grp.First().Occurred, LastEventIndex = grp.First().EventIndex });
            return Task.FromResult(r.ToList<INodeEventGroups>());
        }
        /// <summary>
        /// Non-null filters combine with AND, and null filters are skipped. The result is a
        /// deferred query over the list held at call time, not a snapshot.
        /// </summary>
        public Task<IEnumerable<IStoredNodeEvent>> GetEvents(DateTime? fromUtcDate = null, DateTime? toUtcDate = null , DateTime? eqUTCDate = null, string hashEquals = null, int? eventIndex = null, CancellationToken? ct = null)
        {
            IEnumerable<IStoredNodeEvent> result = _events;


            if (hashEquals != null)
            {
                result = result.Where(x => x.Hash == hashEquals);
            }
            if (eventIndex != null)
            {
                result = result.Where(x => x.EventIndex == eventIndex);
            }
            if (fromUtcDate != null)
            {
                result = result.Where(x => x.Occurred >= fromUtcDate.Value );
            }
            if (toUtcDate != null)
            {
                result = result.Where(x => x.Occurred <= toUtcDate.Value);
            }
            if (eqUTCDate != null)
            {
                result = result.Where(x => x.Occurred == eqUTCDate.Value);
            }
            return Task.FromResult(result);
        }

        public async Task<IStoredNodeEvent> GetLastEvent(CancellationToken? ct = null)
        {
            if (_events.Any())
                return _events.Last();
            return null;
        }
        /// <summary>
        /// In batches of two or more, each event's index must equal the first index plus its
        /// position. For example, 5,6,7 passes, while 5,7 throws at 7. A null ns leaves the cached
        /// state as it was.
        /// </summary>
        public Task<bool> StoreEvents(List<IStoredNodeEvent> eventsToStore, NodeState ns = null, CancellationToken? ct = null)
        {
            _events.AddRange(eventsToStore);
            if (eventsToStore.Count > 1)
            {
                Int64 first = eventsToStore[0].EventIndex;
                for (int i = 0; i < eventsToStore.Count; i++)
                {
                    if (eventsToStore[i].EventIndex != (i + first))
                        throw new Exception($"Invalid events, batch events are non seqential at event {eventsToStore[i].EventIndex}");
                }
            }
            if (ns != null)
                _state = ns;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Nothing needs versioning in memory, so this reports success without doing anything.
        /// </summary>
        public Task<bool> EnsureNodeStateTableVersioned() => Task.FromResult(true);
        
    }
}
