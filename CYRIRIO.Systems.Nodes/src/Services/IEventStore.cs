/*
 * Declares the persistence side for stored events: reading the last event or a filtered set,
 * storing a batch with an optional NodeState to cache alongside, deleting events after a given
 * hash, and reading or writing cached NodeState by hash. The committed last event hash is exposed
 * as a synchronous getter and setter pair, apart from the asynchronous calls.
 */
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Nodes.Services
{
    public interface IEventStore
    {
        Task<IStoredNodeEvent> GetLastEvent(CancellationToken? ct = null);
        /// <summary>
        /// Every filter defaults to null, so a caller passes only the ones it needs, by name, as in
        /// GetEvents(fromUtcDate: since).
        /// </summary>
        Task<IEnumerable<IStoredNodeEvent>> GetEvents(DateTime? fromUtcDate = null, DateTime? toUtcDate = null, DateTime? eqUTCDate = null, string hashEquals = null, int? eventIndex = null, CancellationToken? ct = null);
        Task<bool> StoreEvents(List<IStoredNodeEvent> eventsToStore, NodeState cacheNodeState = null, CancellationToken? ct = null);
        Task<bool> DeleteEventsAfter(string afterHash, CancellationToken? ct = null);
        Task<List<INodeEventGroups>> GetEventGroups(CancellationToken? ct = null);
        Task<NodeState> GetCachedNodeState(string hash, CancellationToken? ct = null);
        Task<bool> CacheState(NodeState ns, CancellationToken? ct = null);
        string GetCommittedLastEventHash();
        void SetCommittedLastEventHash(string lastHash);
        Task<bool> EnsureNodeStateTableVersioned();
    }
}
