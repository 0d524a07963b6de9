/*
 * Read model of an audit node: its entry and rollback children, as read-only lists built by
 * ToAuditProjection.
 */
using System.Collections.ObjectModel;

namespace Audit.CYRIRIO.Domain.Projections
{
    public class AuditProjection
    {
        public ReadOnlyCollection<AuditEntryProjection> AuditEntries { get; set; }
        public ReadOnlyCollection<RollbackEntryProjection> RollbackEntries { get; set; }
    }
}
