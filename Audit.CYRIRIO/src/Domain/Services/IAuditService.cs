/*
 * Contract for keeping an audit trail as nodes inside a container's node system: enabling audit
 * under an id, appending entries, reading the trail and rolling state back. Every method returns
 * the audit's projection as it stands after the call.
 */
using Audit.CYRIRIO.Domain.Projections;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using CYRIRIO.SystemsLayer.Domain;
using System;
using System.Threading.Tasks;

namespace Audit.CYRIRIO.Domain.Services
{
    public interface IAuditService
    {
        Task< AuditProjection> EnableAuditAsync(IMAHContainer system, Guid auditId);
        Task<AuditProjection> AddAuditEntryAsync(IMAHContainer system, Guid auditId, string category, string name, string description, PropertyList metadata);
        Task<AuditProjection> GetAuditAsync(IMAHContainer system, Guid auditId);

        Task<AuditProjection> RollBackAsync(IMAHContainer container, Guid auditId, string rollbackToHash, string rollbackName, string rollbackDescription, bool forwardRollbackToSystems);
        Task<AuditProjection> RollForwardAsync(IMAHContainer container, Guid auditId, Guid rollbackId);
    }
}
