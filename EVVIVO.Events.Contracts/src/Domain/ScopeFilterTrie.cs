/*
 * Prefix tree built from allowlisted scope paths. Matches walks an event's scopes from the root,
 * following children while they exist, and accepts only when the walk stops on a leaf. A trie
 * built from an empty allowlist rejects everything.
 */
using System.Collections.Generic;

namespace EVVIVO.Events.Contracts.Domain
{
    public class ScopeFilterTrie
    {
        private readonly ScopeFilterTrieNode _root = new ScopeFilterTrieNode();

        /// <summary>
        /// Shared prefixes share nodes: [a,b] and [a,c] give root→a→{b,c}. Duplicate paths are
        /// skipped by the ContainsKey check, empty paths add nothing, and a path that is a prefix
        /// of a longer one becomes an inner node, so with [a] and [a,b], scopes [a] no longer
        /// match.
        /// </summary>
        public ScopeFilterTrie(List<List<string>> data)
        {
            foreach (var arr in data)
            {
                var currentNode = _root;

                foreach (var item in arr)
                {
                    if (!currentNode.Children.ContainsKey(item))
                    {
                        currentNode.Children.Add(item, new ScopeFilterTrieNode());
                    }

                    currentNode = currentNode.Children[item];
                }
            }
        }
        
        public bool Matches(List<string> scopes)
        {
            // special case: allow nothing if filter is empty
            if (_root.LastNode) return false;

            var currentNode = _root;
            foreach (var item in scopes)
            {
                if (!currentNode.Children.ContainsKey(item))
                {
                    // Stops at the first scope with no matching child; the scopes after it are
                    // ignored.
                    break;
                }

                currentNode = currentNode.Children[item];
            }

            // With allowlist [a,b], scopes [a,b,x] pass because the walk ends at leaf b, while [a]
            // and [a,x] fail because node a still has children.
            return currentNode.LastNode;
        }
    }

    public class ScopeFilterTrieNode
    {
        public Dictionary<string, ScopeFilterTrieNode> Children = new Dictionary<string, ScopeFilterTrieNode>();
        /// <summary>
        /// A node with no children marks the end of an allowlisted path.
        /// </summary>
        public bool LastNode => Children.Count == 0;
    }
}
