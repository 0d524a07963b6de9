/*
 * Recursive depth-first walks over a Node tree in child-list order, used to copy it, find nodes or
 * their parents by NodeId, and build an index keyed by ID. Searches stop at the first match, so if
 * IDs repeat, the earliest node in that order wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYRIRIO.Systems.Nodes.Domain.Properties;

namespace CYRIRIO.Systems.Nodes.Domain
{
    public static class NodeUtilities
    {

        public static Node DeepCopy(this Node n)
        {
            var newNode = new Node()
            {
                NodeId = n.NodeId,
                NodeType = n.NodeType,
                Properties = n.Properties.DeepCopy(),
                Children = n.Children.Select(DeepCopy).ToList(),
            };
            return newNode;
        }

        public static bool NodeExists(this Node n, Guid id)
        {
            return n.NodeId == id || (n.Children.Any() && n.Children.Any(cn => cn.NodeExists(id)));
        }

        public static Node FindNodeParent(this Node n, Guid id)
        {
            // Returns null when id belongs to the starting node itself or is absent. Example: root
            // R has child A, which has child B. Searching for B checks A, recurses into A, matches
            // B there and returns A.
            foreach (var c in n.Children)
            {
                if (c.NodeId == id) return n;
                var node = c.FindNodeParent(id);
                if (node != null) return node;
            }
            return null;
        }


        public static Node FindNode(this Node n, Guid id)
        {
            if (n.NodeId == id) return n;
            foreach (var c in n.Children)
            {
                var node = c.FindNode(id);
                if (node != null) return node;
            }
            return null;
        }

        public static Dictionary<Guid, Node> ToIndex(this Node parent)
        {
            var allNodes = new Dictionary<Guid, Node>();
            parent.RecurseChildren(allNodes);
            return allNodes;
        }


        private static void RecurseChildren(this Node n, Dictionary<Guid, Node> allNodes)
        {
            // Dictionary.Add throws ArgumentException when two nodes in the tree share a NodeId.
            allNodes.Add(n.NodeId, n);
            foreach (var child in n.Children)
            {
                child.RecurseChildren(allNodes);
            }
        }
    }
}
