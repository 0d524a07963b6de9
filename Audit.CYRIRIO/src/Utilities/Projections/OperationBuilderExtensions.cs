/*
 * Builder extensions that append node additions and property updates for audit data to one
 * operation, chaining each call on the returned builder. AddAuditNode creates the audit node under
 * the audited node. AddAuditEntryNode creates an entry under the audit node plus a metadata child
 * that carries the caller's property list. AddRollbackEntryNode creates a rollback entry holding
 * the encoded history. Entry and rollback dates are stamped with DateTime.UtcNow when the
 * operation is built.
 */
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using System;

namespace Audit.CYRIRIO.Utilities.Projections
{
    public static class OperationBuilderExtensions
    {
        public static INodeEventBuilder AddAuditNode(this INodeEventBuilder builder,
            Guid auditId, Guid auditNodeId)
        {
            // Argument order is node type, parent id, new node id, so the audit node becomes a
            // child of auditId.
            return builder.AddNewNode(Constants.Audit.NodeType, auditId, auditNodeId);
        }

        public static INodeEventBuilder AddAuditEntryNode(this INodeEventBuilder builder,
            string hash, DateTime occurred,
            Guid auditNodeId, Guid auditEntryId, string categoryName, string auditName, string auditDescription,
            Guid propertiesNodeId, PropertyList metadata)
        {
            // Each node is added before its properties are set in the same chain. AuditEntryDate
            // records when the builder ran, while Occurred keeps the state time the caller
            // captured. Metadata lives on its own child node, so its keys stay separate from the
            // entry's fixed keys.
            return builder.AddNewNode(Constants.AuditEntry.NodeType, auditNodeId, auditEntryId)
                    .SetupUpdateNodeProperties(auditEntryId, new PropertyList()
                        .SetStringProperty(Constants.AuditEntry.Key_AuditHash, hash)
                        .SetStringProperty(Constants.AuditEntry.Key_AuditCategory, categoryName)
                        .SetStringProperty(Constants.AuditEntry.Key_AuditName, auditName)
                        .SetStringProperty(Constants.AuditEntry.Key_AuditDescription, auditDescription)
                        .SetDateTimeProperty(Constants.AuditEntry.Key_AuditEntryDate, DateTime.UtcNow)
                        .SetDateTimeProperty(Constants.AuditEntry.Key_AuditOccurred, occurred))
                    .AddNewNode(Constants.AuditEntryMetadata.NodeType, auditEntryId, propertiesNodeId)
                     .SetupUpdateNodeProperties(propertiesNodeId, metadata);
        }
        public static INodeEventBuilder AddRollbackEntryNode(this INodeEventBuilder builder,
            Guid auditNodeId, Guid auditRollbackId, string rollbackName, string rollbackDescription,
            byte[] historyUnwound, string precedingHash)
        {
            // The rollback entry is attached under the audit node id, and its history bytes are
            // stored as a byte-array property alongside the string and date properties.
            return builder.AddNewNode(Constants.RollbackEntry.NodeType, auditNodeId, auditRollbackId)
                  .SetupUpdateNodeProperties(auditRollbackId, new PropertyList()
                      .SetByteArrayProperty(Constants.RollbackEntry.Key_HistoryUnwound, historyUnwound)
                      .SetStringProperty(Constants.RollbackEntry.Key_PrecedingHash, precedingHash)
                      .SetDateTimeProperty(Constants.RollbackEntry.Key_RollbackEntryDate, DateTime.UtcNow)
                      .SetStringProperty(Constants.RollbackEntry.Key_RollbackName, rollbackName)
                      .SetStringProperty(Constants.RollbackEntry.Key_RollbackDescription, rollbackDescription)
                  );
        }
    }
}
