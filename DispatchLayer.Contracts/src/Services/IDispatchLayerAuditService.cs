/*
 * Batch audit operations keyed by a BatchToken: enable auditing, append an entry with id,
 * category, name, description and property metadata, and read the audit. Each operation returns an
 * AuditProjection.
 */
using Audit.CYRIRIO.Domain.Projections;
using DispatchLayer.Contracts.Domain;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using System;
using System.Threading.Tasks;
using CYRIRIO.SystemsLayer;

namespace DispatchLayer.Contracts.Services
{
	public interface IDispatchLayerAuditService
	{
		Task<AuditProjection> EnableAudit(BatchToken token);

		Task<AuditProjection> AddAuditEntry(BatchToken token, Guid entryId, string category, string name, string description, PropertyList metadata);
		Task<AuditProjection> GetAudit(BatchToken token);
	}
}
