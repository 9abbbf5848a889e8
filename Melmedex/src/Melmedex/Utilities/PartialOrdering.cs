using System;
using System.Collections.Generic;

namespace Melmedex.Utilities
{
    /// <summary>
    /// A data structure that represents a partial ordering, supports cycle-detection, and computes a concrete
    /// ordering - which you probably shouldn't be relying on unless you understand how the underlying
    /// data structures are set up.
    /// </summary>
    public class PartialOrdering<T>
    {
        /// <summary>
        /// The contents are enumerated lazily each time GetOrdered runs, so a source that changes
        /// between calls gives a different order.
        /// </summary>
        IEnumerable<T> _contents;
        /// <summary>
        /// This maps each node to the nodes that must come before it. Nodes that appear only in
        /// edges, and not in contents, are still output when they are reached.
        /// </summary>
        Dictionary<T, List<T>> _edgesToByNode = new Dictionary<T, List<T>>();

        public PartialOrdering(IEnumerable<T> contents) { _contents = contents; }
        public PartialOrdering(params T[] contents) : this((IEnumerable<T>)contents) { }

        /// <summary>Add an edge, that requires the 'from' thing to come before the 'to' thing</summary>
        public void AddEdge(T from, T to)
        {
            // This rejects the smallest loop at once. Longer loops are found only when GetOrdered
            // is enumerated.
            if (from.Equals(to))
                throw new ArgumentException("A node cannot require itself");
            List<T> requires;
            if (!_edgesToByNode.TryGetValue(to, out requires))
            {
                requires = new List<T>(); _edgesToByNode.Add(to, requires);
            }
            // Duplicate edges are kept. They do no harm because a node already seen is skipped.
            requires.Add(from);
        }

        /// <summary>Gets a total ordering (concrete ordering) for a partial ordering</summary>
        public IEnumerable<T> GetOrdered()
        {
            // true means the node is on the current recursion path, and false means it has already
            // been output. Each call gets its own map, so repeated enumeration starts fresh.
            var activeOrSeen = new Dictionary<T, bool>();
            foreach (var node in _contents)
                foreach (T o in orderingWorker(node, activeOrSeen))
                    yield return o;
        }
        IEnumerable<T> orderingWorker(T node, Dictionary<T, bool> activeOrSeen)
        {
            bool active;
            if (activeOrSeen.TryGetValue(node, out active))
            {
                // Reaching a node that is still active means a cycle. The exception is thrown
                // during enumeration, after some items may already have been returned.
                if (active)
                    throw new ArgumentException("Loop detected");
            }
            else
            {
                activeOrSeen.Add(node, true);
                List<T> edges;
                if (_edgesToByNode.TryGetValue(node, out edges))
                {
                    foreach (var edge in edges)
                        foreach (var o in orderingWorker(edge, activeOrSeen))
                            yield return o;
                }
                // The node is marked finished only after all its prerequisites have been returned,
                // so every prerequisite comes before it. Depth follows the length of the
                // dependency chain.
                activeOrSeen[node] = false;
                yield return node;
            }
            
        }
    }
}
