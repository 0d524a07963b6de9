/*
 * Read-only snapshot of one audit entry node, filled by ToAuditEntryProjection; Hash and Occurred
 * hold the node-system state captured before the entry was committed.
 */
using System;
using System.Collections.ObjectModel;

namespace Audit.CYRIRIO.Domain.Projections
{
    public class AuditEntryProjection
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public DateTime AuditEntryDate { get; set; }
        public string Hash { get; set; }
        public DateTime Occurred { get; set; }

        public ReadOnlyDictionary<string, string> Metadata { get; set; }
    }

}
