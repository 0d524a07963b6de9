/*
 * Helpers for reading a node as a given node type: filtering its direct children by type and
 * rejecting nodes of the wrong type.
 */
using System.Collections.Generic;
using System.Linq;
using CYRIRIO.Common.Contracts.Exceptions;
using CYRIRIO.Systems.Nodes.Domain;

namespace CYRIRIO.Systems.Nodes.Utilities
{
    public static class ProjectionExtensions
    {
        public static IEnumerable<Node> GetChildrenOfNodeType(this Node node, string nodeType)
        {
            // Only direct children are checked, by exact case-sensitive string equality, and
            // evaluation is deferred.
            return node.Children.Where(c => c.NodeType == nodeType);
        }

        public static void GuardProjection(this Node node, string nodeType)
        {
            if (node.NodeType != nodeType)
                throw new InvalidProjectionException("Node is of type: " + node.NodeType +
                                                     " NOT the expected: " + nodeType);
        }
    }
}
