using System;
using System.Collections.Generic;

namespace LormeLix
{
    /// <summary>
    /// A generic partial ordering, which you can use to maintain relathionship between objects of type T
    /// </summary>
    /// <typeparam name="T">generic type of the nodes you want to arrange</typeparam>
    public class PartialOrdering<T>
    {
        /// <summary>
        /// Kept as given and enumerated again on each GetOrdered call, so changes to the source
        /// collection show up in later orderings.
        /// </summary>
        IEnumerable<T> _contents;
        //adjacency list composed of in-edges.
        Dictionary<T, List<T>> _edgesToByNode = new Dictionary<T, List<T>>();
        /// <summary>
        /// Create a new partial ordering with the given collection
        /// </summary>
        /// <param name="contents">An IEnumerable containing all the objects of type T that need to be sorted</param>
        public PartialOrdering(IEnumerable<T> contents) 
        {
            _contents = contents;
        }
        /// <summary>
        /// Create a new partial ordering with the given array of nodes
        /// </summary>
        /// <param name="contents">An array containing all the nodes of type T that need to be sorted</param>
        public PartialOrdering(params T[] contents) : this((IEnumerable<T>)contents) { }
        /// <summary>
        /// Add an edge between two nodes in the partial ordering.
        /// </summary>
        public void AddEdge(T from, T to)
        {
            // Guards only direct self-edges; longer loops are caught later, during ordering. A
            // null from throws here before any check.
            if (from.Equals(to)) throw new ArgumentException("A node cannot require itself");
            List<T> list;
            //output-edges map to the node the edge comes from.
            if (!_edgesToByNode.TryGetValue(to, out list))
            {
                list = new List<T>();
                _edgesToByNode.Add(to, list);
            }
            // Duplicate edges are kept; the second visit to the same requirement finds it already
            // seen and yields nothing more.
            list.Add(from);
        }
        /// <summary>
        /// Get a topologically ordered list of the nodes using depth-first-search ordering
        /// </summary>
        public IEnumerable<T> GetOrdered() 
        {
            // Shared across all start nodes so each node is yielded once even when several nodes
            // need it. True means on the current path, false means finished.
            Dictionary<T, bool> activeOrSeen = new Dictionary<T, bool>();
            foreach (T node in _contents)
                foreach (T orderedNode in orderingWorker(node, activeOrSeen))
                    yield return orderedNode;
        }

        /// <summary>
        /// Lazy: loops surface as ArgumentException only while the caller enumerates, possibly
        /// after some nodes were already yielded.
        /// </summary>
        IEnumerable<T> orderingWorker(T node, Dictionary<T, bool> activeOrSeen)
        {
            bool active;
            // Nodes reached only through edges are yielded too, even if absent from the contents.
            if (activeOrSeen.TryGetValue(node, out active))
            {
                //node has either already been visited, or is currently being evaluated.
                if (active) throw new ArgumentException("Loop detected");
                //seen it. Done already (not part of a cycle)
                yield break;
            }
            //we havent seen this node, so mark it as currently being searched now to check for loops
            activeOrSeen.Add(node, true);
            List<T> requires;
            // Recursion depth equals the longest dependency chain, so very deep chains can exhaust
            // the stack.
            if (_edgesToByNode.TryGetValue(node, out requires))
            {
                //there is other stuff required in building this node so yield those things first.
                foreach (T req in requires)
                    foreach (T orderedNode in orderingWorker(req, activeOrSeen))
                        yield return orderedNode;
            }
            //Done fetching everything required to build this node (or there is nothing needed to build this node), so mark it as someting we've completed searching
            activeOrSeen[node] = false;
            //Now return the node
            yield return node;
        }
    }
}
