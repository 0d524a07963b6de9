/*
 * Converts node-system nodes into audit read models. GetAuditNode finds the single audit child
 * under an audited node. ToAuditProjection checks the node type and then maps each audit-entry
 * child and rollback-entry child through the per-type converters. Each converter calls
 * GuardProjection with its expected node type before it reads typed properties by the keys in
 * Constants.
 */
using Audit.CYRIRIO.Domain.Projections;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using CYRIRIO.Systems.Nodes.Utilities;
using System;
using System.Linq;

namespace Audit.CYRIRIO.Utilities
{
    public static class AuditProjectionExtensions
    {
        /// <summary>
        /// auditId identifies the node that audit was enabled on, not the audit node itself;
        /// exactly one audit child must exist below it, and Single throws on none or several.
        /// </summary>
        public static global::CYRIRIO.Systems.Nodes.Domain.Node GetAuditNode(this NodeState ns, Guid auditId)
        {
            return ns.Node.FindNode(auditId)
                .GetChildrenOfNodeType(Projections.Constants.Audit.NodeType)
                .Single();
        }
        /// <summary>
        /// Maps the node id and four stored properties into a RollbackEntryProjection, after
        /// checking that the node is a rollback entry.
        /// </summary>
        public static RollbackEntryProjection ToRollbackEntryProjection(this global::CYRIRIO.Systems.Nodes.Domain.Node node)
        {
            node.GuardProjection(Projections.Constants.RollbackEntry.NodeType);

            return new RollbackEntryProjection()
            {
                Identifier = node.NodeId,
                PrecedingHash = node.Properties.GetStringPropertyValue(Projections.Constants.RollbackEntry.Key_PrecedingHash),
                RollbackEntryDate = node.Properties.GetDateTimePropertyValue(Projections.Constants.RollbackEntry.Key_RollbackEntryDate),
                RollbackName = node.Properties.GetStringPropertyValue(Projections.Constants.RollbackEntry.Key_RollbackName),
                RollbackDescription = node.Properties.GetStringPropertyValue(Projections.Constants.RollbackEntry.Key_RollbackDescription)
            };
        }
        /// <summary>
        /// Reads the entry's six fixed properties, then builds Metadata from the entry's metadata
        /// child node.
        /// </summary>
        public static AuditEntryProjection ToAuditEntryProjection(this global::CYRIRIO.Systems.Nodes.Domain.Node node)
        {
            node.GuardProjection(Projections.Constants.AuditEntry.NodeType);

            var pl = new AuditEntryProjection()
            {
                Category = node.Properties.GetStringPropertyValue(Projections.Constants.AuditEntry.Key_AuditCategory),
                Description = node.Properties.GetStringPropertyValue(Projections.Constants.AuditEntry.Key_AuditDescription),
                AuditEntryDate = node.Properties.GetDateTimePropertyValue(Projections.Constants.AuditEntry.Key_AuditEntryDate),
                Occurred = node.Properties.GetDateTimePropertyValue(Projections.Constants.AuditEntry.Key_AuditOccurred),
                Hash = node.Properties.GetStringPropertyValue(Projections.Constants.AuditEntry.Key_AuditHash),
                Name = node.Properties.GetStringPropertyValue(Projections.Constants.AuditEntry.Key_AuditName)
            };

            // Each entry needs exactly one metadata child, as AddAuditEntryNode creates; Single
            // throws otherwise.
            var metadataNode = node.GetChildrenOfNodeType(Projections.Constants.AuditEntryMetadata.NodeType).Single();
            // Only string properties become metadata; ToDictionary throws if two properties share
            // a name.
            var data = metadataNode.Properties.StringProperties.ToDictionary(k => k.Name, v => v.Value);

            // Wrapped read-only so the dictionary cannot be changed through the projection.
            pl.Metadata = new System.Collections.ObjectModel.ReadOnlyDictionary<string, string>(data);

            return pl;
        }
        public static AuditProjection ToAuditProjection(this global::CYRIRIO.Systems.Nodes.Domain.Node node)
        {
            node.GuardProjection(Projections.Constants.Audit.NodeType);

            // Children are passed to the converter as a method group and materialised into lists
            // in the order GetChildrenOfNodeType returns them.
            var aes = node.GetChildrenOfNodeType(Projections.Constants.AuditEntry.NodeType)
                    .Select(ToAuditEntryProjection).ToList();

            var res = node.GetChildrenOfNodeType(Projections.Constants.RollbackEntry.NodeType)
                   .Select(ToRollbackEntryProjection).ToList();

            var v = new AuditProjection();
            v.AuditEntries = new System.Collections.ObjectModel.ReadOnlyCollection<AuditEntryProjection>(aes);
            v.RollbackEntries = new System.Collections.ObjectModel.ReadOnlyCollection<RollbackEntryProjection>(res);
            return v;
        }
    }

}
