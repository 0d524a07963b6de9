/*
 * Read model of one rollback entry node; Identifier is the node id, and PrecedingHash is the state
 * hash that the rollback call returned.
 */
using System;

namespace Audit.CYRIRIO.Domain.Projections
{
    public class RollbackEntryProjection
    {

        public Guid Identifier { get; set; }
        public string PrecedingHash { get; set; }
        public DateTime RollbackEntryDate { get; set; }
        public string RollbackName { get; set; }
        public string RollbackDescription { get; set; }
    }
}
