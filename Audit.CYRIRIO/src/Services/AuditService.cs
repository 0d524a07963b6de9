/*
 * Implements the audit operations on a container's node system, and the methods follow one
 * pattern: read the current state, locate the audit node beneath the audited node, commit one
 * operation through a builder callback, then re-read state and project the audit node. Each
 * operation is named after the calling method. Audit entries store the state hash and time read
 * before their commit. Rollback looks an entry up by that hash, encodes the events fetched from
 * that entry's time, returns the node system to the hash, and then records a rollback entry
 * holding those bytes.
 */
using Audit.CYRIRIO.Domain.Projections;
using Audit.CYRIRIO.Domain.Services;
using Audit.CYRIRIO.Utilities;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Utilities;
using CYRIRIO.SystemsLayer.Domain;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Audit.CYRIRIO.Utilities.Projections;
using CYRIRIO.Systems.Nodes.Domain.Properties;

namespace Audit.CYRIRIO.Services
{
    public class AuditService : IAuditService
    {
        /// <summary>
        /// Environment that supplies the binary codec RollBackAsync uses to encode events before
        /// storing them.
        /// </summary>
        IMAHEnvironment _env;
        /// <summary>
        /// Returns the calling member's name, filled in through CallerMemberName; called from
        /// EnableAuditAsync it yields "EnableAuditAsync", which becomes both the operation name and
        /// the failure message.
        /// </summary>
        private static string _getOperationName([CallerMemberName] string opname = "Unknown")
        {
            return opname;
        }

        public AuditService(IMAHEnvironment environment)
        {
            _env = environment;
        }

        public async Task<AuditProjection> GetAuditAsync(IMAHContainer system, Guid auditId)
        {
            NodeState state = await system.NodeSystem.GetCurrentStateAsync();

            // Fails unless the audited node has exactly one audit child, because GetAuditNode ends
            // with Single.
            var auditNode = state.GetAuditNode(auditId);

            return auditNode.ToAuditProjection();
        }

        public async Task<AuditProjection> EnableAuditAsync(IMAHContainer system, Guid auditId)
        {
            var opName = _getOperationName();

            NodeState state = await system.NodeSystem.GetCurrentStateAsync();

            // True only if the audited node exists and already has an audit child; a missing node
            // yields null through ?. and so counts as not enabled.
            var found = state.Node.FindNode(auditId)?.GetChildrenOfNodeType(Constants.Audit.NodeType).Any() == true;

            if (found) 
            {
                throw new Exception("Audit is already enabled for this id");
            }

            // Fresh id for the audit node itself; auditId names the parent node it is attached
            // under, which is how GetAuditNode finds it later.
            var auditNodeId = Guid.NewGuid();

            var completed = await system.NodeSystem.CommitChangesAsync((builder) =>
            {
                builder.CreateNewOperation(Guid.NewGuid(), opName).AddAuditNode(auditId, auditNodeId
                    );
            });

            // A false commit result becomes an exception naming the operation, e.g.
            // "EnableAuditAsync operation failed".
            if (!completed) throw new Exception($"{opName} operation failed");

            // State is re-read so the returned projection includes the audit node just committed.
            state = await system.NodeSystem.GetCurrentStateAsync();

            return state.GetAuditNode(auditId).ToAuditProjection();
        }
        public async Task<AuditProjection> AddAuditEntryAsync(IMAHContainer system, Guid auditId, string category, string name, string description, PropertyList metadata)
        {
            var opName = _getOperationName();
            NodeState state = await system.NodeSystem.GetCurrentStateAsync();

            // The hash and occurrence time of the state before this commit are stored on the
            // entry; RollBackAsync later matches entries by this hash, so rolling back to an entry
            // targets the state read just before it was added.
            var hash = ((HashOccrance)state).Hash;
            var occured = state.Occurred;

            // Resolved before the commit because the new entry is attached under this audit node's
            // id.
            var node = state.GetAuditNode(auditId);

            var completed = await system.NodeSystem.CommitChangesAsync((builder) =>
            {
                builder.CreateNewOperation(Guid.NewGuid(), opName)
                .AddAuditEntryNode(hash, occured, node.NodeId, Guid.NewGuid(), category, name, description, Guid.NewGuid(), metadata);
            });

            if (!completed) throw new Exception($"{opName} operation failed");

            state = await system.NodeSystem.GetCurrentStateAsync();
            return state.GetAuditNode(auditId).ToAuditProjection();
        }

        public async Task< AuditProjection> RollBackAsync(IMAHContainer container, Guid auditId, string rollbackToHash, string rollbackName, string rollbackDescription, bool forwardRollbackToSystems)
        {
            
            var opName = _getOperationName();
            NodeState state = await container.NodeSystem.GetCurrentStateAsync();

            var latestHash = ((HashOccrance)state).Hash;
            var occured = state.Occurred;

           var auditNode = state.GetAuditNode(auditId);

            //So we need to snapshot historical data
            //Then we need to rollback
            //Then we need to save a audit snapshot off with our data to move forward.

            var audit = auditNode.ToAuditProjection();

            // Single throws when no entry, or more than one entry, carries the requested hash.
            var found = audit.AuditEntries.Single(e => e.Hash == rollbackToHash);

            //The data here is from the created hash. This means that everything after this has to be replayed on up to now.
            var data = await container.NodeSystem.GetEvents(found.Occurred);

            // Events are encoded into bytes before the rollback runs, so they can be stored as a
            // property on the rollback entry.
            var historicalData = this._env.BinaryDataCodec.Encode(data);

            // The hash returned by this call, not rollbackToHash, is what the rollback entry
            // records as its PrecedingHash.
            var res = await container.NodeSystem.RollbackToHashOccuranceAsync(new HashOccrance() { Hash = found.Hash });

            // Committed after the rollback call; only auditNode's NodeId is reused from the state
            // read beforehand.
            var completed = await container.NodeSystem.CommitChangesAsync((builder) =>
            {
                builder.CreateNewOperation(Guid.NewGuid(), opName)
                .AddRollbackEntryNode(auditNode.NodeId, Guid.NewGuid(), rollbackName, rollbackDescription,
                        historicalData, ((HashOccrance)res).Hash);
            });

            if (!completed) throw new Exception($"{opName} operation failed");

            state = await container.NodeSystem.GetCurrentStateAsync();
            return state.GetAuditNode(auditId).ToAuditProjection();
        }

        /// <summary>
        /// Always throws; since the method is not async, callers get the exception directly instead
        /// of a faulted task.
        /// </summary>
        public Task<AuditProjection> RollForwardAsync(IMAHContainer container, Guid auditId, Guid rollbackId)
        {
            throw new NotSupportedException("Roll forward is not supported");
        }
    }
}
