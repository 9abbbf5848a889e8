using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Utilities.Collections;
using Melmedex.Utilities.Graphs;

namespace Melmedex.Utilities.CscUtils
{
    /// <summary>
    /// A directed graph whose nodes are found by key and grouped by a hierarchy: a key may contain other keys
    /// (<see cref="IHierarchy{TKey,THandle}.ContainedBy"/>), and a walk started at a key also starts at the nodes
    /// it contains whose direction matches the one given for it. The nodes hold their arcs; the graph keeps the
    /// handles, whose scratch state is zero and false between calls.
    /// </summary>
    public class HierarchicalGraph<TKey, TNode, TArc>
        where TNode : class, IDirectedGraphNode<TArc>
        where TArc : HierarchicalGraph<TKey, TNode, TArc>.IHierarchicalGraphArc
    {
        public interface IHierarchicalGraphArc
        {
            HierarchicalGraphNodeHandle EndNode { get; }
        }

        public class HierarchicalGraphNodeHandle
        {
            internal HierarchicalGraphNodeHandle(TKey key, TNode payload, NodeDirection direction)
            {
                Key = key;
                Payload = payload;
                Direction = direction;
            }

            public TKey Key { get; private set; }
            public TNode Payload { get; private set; }
            public NodeDirection Direction { get; private set; }
            internal int ArcsToTraverse;
            internal bool BeingVisited;
        }

        public delegate void VisitNode(TNode node, out bool continuePropagation, out bool graphStructureChanged);

        private readonly IHierarchy<TKey, HierarchicalGraphNodeHandle> _hierarchy;
        private readonly Dictionary<TKey, HierarchicalGraphNodeHandle> _nodes = new Dictionary<TKey, HierarchicalGraphNodeHandle>();

        public HierarchicalGraph(IHierarchy<TKey, HierarchicalGraphNodeHandle> hierarchy)
        {
            _hierarchy = hierarchy;
        }

        public HierarchicalGraphNodeHandle Add(TKey key, TNode node, NodeDirection direction)
        {
            var handle = new HierarchicalGraphNodeHandle(key, node, direction);
            _nodes[key] = handle;
            return handle;
        }

        public bool TryGetNode(TKey key, out TNode node)
        {
            HierarchicalGraphNodeHandle handle;
            node = _nodes.TryGetValue(key, out handle) ? handle.Payload : null;
            return handle != null;
        }

        /// <summary>
        /// The nodes of the keys held, at any depth, under the key whose direction shares a flag with the one given.
        /// </summary>
        public IEnumerable<TNode> FindDescendents(NodeDirection direction, TKey key)
        {
            return descendentHandles(key, new HashSet<TKey>()).Where(handle => (handle.Direction & direction) != 0).Select(handle => handle.Payload).ToArray();
        }

        private IEnumerable<HierarchicalGraphNodeHandle> descendentHandles(TKey key, HashSet<TKey> seen)
        {
            foreach (var contained in _hierarchy.ContainedBy(key) ?? Enumerable.Empty<TKey>())
            {
                if (!seen.Add(contained))
                    continue;
                HierarchicalGraphNodeHandle handle;
                if (_nodes.TryGetValue(contained, out handle))
                    yield return handle;
                foreach (var descendent in descendentHandles(contained, seen))
                    yield return descendent;
            }
        }

        /// <summary>
        /// Removes the key's node and those held under it that have no arcs.
        /// </summary>
        public void PruneUnconnectedNodes(TKey key)
        {
            HierarchicalGraphNodeHandle handle;
            var candidates = descendentHandles(key, new HashSet<TKey>()).ToList();
            if (_nodes.TryGetValue(key, out handle))
                candidates.Add(handle);
            foreach (var candidate in candidates.Where(c => !c.Payload.Providers.Any() && !c.Payload.Dependents.Any()))
                _nodes.Remove(candidate.Key);
        }

        public void CheckSymmetric()
        {
            foreach (var handle in _nodes.Values)
            {
                checkReturnArcs(handle, true);
                checkReturnArcs(handle, false);
            }
        }

        private static void checkReturnArcs(HierarchicalGraphNodeHandle handle, bool toProvider)
        {
            var missing = arcs(handle, toProvider).FirstOrDefault(arc => !arcs(arc.EndNode, !toProvider).Any(back => back.EndNode.Payload == handle.Payload));
            if (missing != null)
                throw new InvalidOperationException(string.Format("{0} arc from {1} to {2} has no corresponding {3} arc",
                                                                  toProvider ? "provider" : "dependent", handle.Payload, missing.EndNode.Payload,
                                                                  toProvider ? "dependent" : "provider"));
        }

        private static IEnumerable<TArc> arcs(HierarchicalGraphNodeHandle handle, bool toProvider)
        {
            return toProvider ? handle.Payload.Providers : handle.Payload.Dependents;
        }

        /// <summary>
        /// The start handles: each start key's node (made through the hierarchy when the key has none) and the nodes
        /// held under it in the direction given for it.
        /// </summary>
        private HierarchicalGraphNodeHandle[] startHandles(ReadOnlyDictionary<TKey, NodeDirection> startKeys)
        {
            var result = new List<HierarchicalGraphNodeHandle>();
            foreach (var start in startKeys)
            {
                HierarchicalGraphNodeHandle handle;
                result.Add(_nodes.TryGetValue(start.Key, out handle) ? handle : _hierarchy.MakeParentHandle(start.Key));
                result.AddRange(descendentHandles(start.Key, new HashSet<TKey>()).Where(h => (h.Direction & start.Value) != 0));
            }
            return result.Distinct().ToArray();
        }

        /// <summary>
        /// Nodes reachable from the starts, each after every reachable node that leads to it; start nodes are left out.
        /// </summary>
        public IEnumerable<TNode> GetOrdering(bool toProvider, ReadOnlyDictionary<TKey, NodeDirection> startKeys)
        {
            return getOrdering(toProvider, startHandles(startKeys)).Select(handle => handle.Payload);
        }

        public IEnumerable<TNode> GetOrderingIncludingStartNodes(bool toProvider, ReadOnlyDictionary<TKey, NodeDirection> startKeys)
        {
            var starts = startHandles(startKeys);
            var ordering = getOrdering(toProvider, starts);
            return starts.Except(ordering).Concat(ordering).Select(handle => handle.Payload);
        }

        private static List<HierarchicalGraphNodeHandle> getOrdering(bool toProvider, HierarchicalGraphNodeHandle[] starts)
        {
            var roots = new List<HierarchicalGraphNodeHandle>();
            foreach (var start in starts)
            {
                if (start.ArcsToTraverse == 0)
                {
                    roots.Add(start);
                    countArcs(toProvider, start);
                }
            }
            var ordering = new List<HierarchicalGraphNodeHandle>();
            foreach (var root in roots)
                formOrdering(toProvider, root, ordering);
            // Counts left over mean a cycle kept its nodes out of the ordering; they are reset for the next call.
            foreach (var handle in starts.Concat(ordering))
                resetCounts(toProvider, handle);
            return ordering;
        }

        private static void countArcs(bool toProvider, HierarchicalGraphNodeHandle handle)
        {
            handle.BeingVisited = true;
            foreach (var arc in arcs(handle, toProvider))
            {
                if (!arc.EndNode.BeingVisited && ++arc.EndNode.ArcsToTraverse == 1)
                    countArcs(toProvider, arc.EndNode);
            }
            handle.BeingVisited = false;
        }

        private static void formOrdering(bool toProvider, HierarchicalGraphNodeHandle handle, List<HierarchicalGraphNodeHandle> ordering)
        {
            foreach (var arc in arcs(handle, toProvider))
            {
                if (arc.EndNode.ArcsToTraverse != 0 && --arc.EndNode.ArcsToTraverse == 0)
                {
                    ordering.Add(arc.EndNode);
                    formOrdering(toProvider, arc.EndNode, ordering);
                }
            }
        }

        private static void resetCounts(bool toProvider, HierarchicalGraphNodeHandle handle)
        {
            foreach (var arc in arcs(handle, toProvider))
            {
                if (arc.EndNode.ArcsToTraverse != 0)
                {
                    arc.EndNode.ArcsToTraverse = 0;
                    resetCounts(toProvider, arc.EndNode);
                }
            }
        }

        /// <summary>
        /// Visits, in ordering, the nodes with an arc back to a start node or to a visited node that continued
        /// propagation; a visit that changes the graph restarts the walk, skipping nodes already visited.
        /// </summary>
        public void TraverseGraph(bool toProvider, ReadOnlyDictionary<TKey, NodeDirection> startKeys, VisitNode visitNode)
        {
            var starts = startHandles(startKeys);
            var supportsPropagation = new HashSet<HierarchicalGraphNodeHandle>(starts);
            var visited = new HashSet<HierarchicalGraphNodeHandle>();
            bool hasChanged = true;
            while (hasChanged)
            {
                hasChanged = false;
                foreach (var handle in getOrdering(toProvider, starts))
                {
                    if (!visited.Add(handle))
                        continue;
                    if (!arcs(handle, !toProvider).Any(arc => supportsPropagation.Contains(arc.EndNode)))
                        continue;
                    bool continuePropagation, graphStructureChanged;
                    visitNode(handle.Payload, out continuePropagation, out graphStructureChanged);
                    if (continuePropagation)
                        supportsPropagation.Add(handle);
                    if (graphStructureChanged)
                    {
                        hasChanged = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Cycles through the node, each as its arcs in order; a node reached on one branch is not explored again.
        /// </summary>
        public IEnumerable<IEnumerable<TArc>> FindCyclesForNode(bool toProvider, HierarchicalGraphNodeHandle node)
        {
            var beingVisited = new List<HierarchicalGraphNodeHandle>();
            var cycles = findPathsToNode(toProvider, node, node, beingVisited).Select(cycle => cycle.ToArray()).ToArray();
            foreach (var visited in beingVisited)
                visited.BeingVisited = false;
            return cycles;
        }

        private static IEnumerable<IEnumerable<TArc>> findPathsToNode(bool toProvider, HierarchicalGraphNodeHandle node,
                                                                      HierarchicalGraphNodeHandle target, List<HierarchicalGraphNodeHandle> beingVisited)
        {
            node.BeingVisited = true;
            beingVisited.Add(node);
            foreach (var arc in arcs(node, toProvider))
            {
                if (arc.EndNode == target)
                    yield return new[] { arc };
                else if (!arc.EndNode.BeingVisited)
                {
                    foreach (var path in findPathsToNode(toProvider, arc.EndNode, target, beingVisited))
                        yield return new[] { arc }.Concat(path);
                }
            }
        }
    }
}
