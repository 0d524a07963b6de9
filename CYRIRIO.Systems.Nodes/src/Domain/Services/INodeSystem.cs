/*
 * Declares the asynchronous operations of the node system as a whole: storing and reading
 * persisted events, listing event groups, building the current NodeState, rolling back or taking
 * snapshots at HashOccrance points, and committing new changes through a callback that receives an
 * INodeOperationBuilder. Every cancellation token parameter is an optional nullable
 * CancellationToken defaulting to null.
 */
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Nodes.Domain.Services
{
    public interface INodeSystem
    {
        Task StoreEvents(IEnumerable<IStoredNodeEvent> storedNodeEvents);
        Task<NodeState> GetCurrentStateAsync(bool validateIntegrity = false, CancellationToken? ct = null);
        Task<List<StoredNodeEvent>> GetEvents(DateTime? fromUtcDate = null, CancellationToken? ct = null);
        Task<IEnumerable<StoredNodeEvent>> GetEventsEnumerable(DateTime? fromUtcDate = null, bool reverseOrder = false, CancellationToken? ct = null);
        Task<List<INodeEventGroups>> GetEventGroups(CancellationToken? ct = null);
        Task<NodeState> RollbackToHashOccuranceAsync(HashOccrance occurance, CancellationToken? ct = null);
        Task<bool> HasUncommittedChanges();
        /// <summary>
        /// The two CommitChangesAsync overloads differ only in the callback: this one receives the
        /// builder synchronously, while the next one returns a Task, so the changes can be
        /// described with awaits inside.
        /// </summary>
        Task<bool> CommitChangesAsync(Action<INodeOperationBuilder> actions, CancellationToken? ct = null);
        Task<bool> CommitChangesAsync(Func<INodeOperationBuilder, Task> actions, CancellationToken? ct = null);
        Task<List<NodeState>> GetSnapshotsAsync(IEnumerable<HashOccrance> requestedSnapshots, CancellationToken? ct = null);
        void SetCommittedLastEventHash(string lastHash);
    }
}
