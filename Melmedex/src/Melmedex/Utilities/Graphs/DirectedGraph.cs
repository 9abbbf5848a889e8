/*
 * Traversal helpers for directed graphs whose nodes are wrapped in DirectedGraphNodeHandle,
 * following either provider arcs or dependent arcs as the toProvider flag chooses. The algorithms
 * keep their scratch state in each handle's BeingVisited and ArcsToTraverse fields rather than in
 * side tables, so a method that sets them must put them back to false and zero before returning.
 * checkGraphClean verifies this when its feature flag is on. GetOrdering counts incoming arcs and
 * then emits nodes as their counts fall to zero. TraverseGraph and GetOrderingIncludingStartNodes
 * build on that ordering, while cycle finding and PathExists mark nodes during a depth-first
 * search and clear them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Utilities.Collections;

namespace Melmedex.Utilities.Graphs
{
    /// <summary>
    /// Warning: Only use if it really significantly improves performance and simplifies
    /// code: <see cref="GraphAlgorithms"/> provides far easier to use traversal algorithms
    /// that handle arbitrary graphs rather than just directed acyclic ones.
    /// </summary>
    public static class DirectedGraph<TNode, TArc>
        where TNode : IDirectedGraphNode<TArc>
        where TArc : IDirectedGraphArc<TNode>
    {
        #region Finding Cycles

        /// <summary>
        /// Returns arc sequences that lead from the node back to itself, each ending with an arc
        /// into the node. Every node the search expands stays marked until the end, so a node is
        /// entered at most once per call and later paths through it are not reported.
        /// </summary>
        public static IEnumerable<IEnumerable<TArc>> FindCyclesForNode(bool toProvider, DirectedGraphNodeHandle<TNode> node)
        {
            checkGraphClean(toProvider, new[] {node});

            var beingVisited = new List<DirectedGraphNodeHandle<TNode>>();
            // ToArray forces the lazy iterator to run to completion here; without it the marks
            // would be cleared below before the search had even started.
            var cycles = FindPathsToNode(toProvider, node, node, beingVisited)
                            .Select(cycle => cycle.ToArray())
                            .ToArray();

            // FindPathsToNode() leaves BeingVisited set - 
            // clear this down explicitly for all visited nodes.
            foreach (var visitedNode in beingVisited)
                visitedNode.BeingVisited = false;

            checkGraphClean(toProvider, new[] {node});

            return cycles;
        }

        /// <summary>
        /// Builds an indented text tree of the node's providers, always following Providers
        /// whatever direction other methods use. Each level adds two spaces. A node already printed
        /// anywhere earlier is shown again with SEEN ALREADY and not expanded. So if A's providers
        /// are B and B's providers are A, the lines are "A", "  B", "    A SEEN ALREADY".
        /// </summary>
        public static string GetCycleReport(DirectedGraphNodeHandle<TNode> node)
        {
            return doGetCycleReport(0, node, new List<DirectedGraphNodeHandle<TNode>>());
        }

        static string doGetCycleReport(int indent, DirectedGraphNodeHandle<TNode> node, List<DirectedGraphNodeHandle<TNode>> traversed)
        {
            var report = node.Payload.ToString();
            if (traversed.Contains(node))
                return report + " SEEN ALREADY";

            traversed.Add(node);
            foreach (var provider in node.Payload.Providers)
            {
                report += string.Format("\n{0}{1}",
                                     new string(' ', indent + 2),
                                     doGetCycleReport(indent + 2, provider.EndNode, traversed));
            }
            return report;
        }

        /// <summary>
        /// Lazy depth-first search that yields each path to target as a list of arcs, prefixed by
        /// the arc that led into the branch. Reaching target ends that branch, so target itself is
        /// never expanded. Nodes are marked and recorded in beingVisited but never unmarked here;
        /// clearing them is left to the caller once enumeration finishes.
        /// </summary>
        static IEnumerable<IEnumerable<TArc>> FindPathsToNode(bool toProvider,
                                                              DirectedGraphNodeHandle<TNode> node,
                                                              DirectedGraphNodeHandle<TNode> target,
                                                              List<DirectedGraphNodeHandle<TNode>> beingVisited)
        {
            node.BeingVisited = true;
            beingVisited.Add(node);
            foreach (var arc in (toProvider ? node.Payload.Providers : node.Payload.Dependents))
            {
                var nextNode = arc.EndNode;
                if (nextNode == target)
                {
                    yield return new[] {arc};
                }
                else if (nextNode.BeingVisited == false)
                {
                    foreach (var path in FindPathsToNode(toProvider, nextNode, target, beingVisited))
                    {
                        yield return new[] { arc }.Concat(path);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// True when any start node reaches any target node along the chosen arcs; a start node
        /// that is itself a target counts as a path. The marks are shared across all start nodes,
        /// so a node explored from one start is skipped from the next. Any stops at the first
        /// success, after which the marks set so far are cleared.
        /// </summary>
        public static bool PathExists(bool toProvider, IEnumerable<DirectedGraphNodeHandle<TNode>> froms, IEnumerable<DirectedGraphNodeHandle<TNode>> tos)
        {
            var beingVisited = new List<DirectedGraphNodeHandle<TNode>>();
            var result = froms.Any(from => pathExists(toProvider, from, new Set<DirectedGraphNodeHandle<TNode>>(tos), beingVisited));
            foreach (var visitedNode in beingVisited)
                visitedNode.BeingVisited = false;
            return result;
        }

        /// <summary>
        /// Propagates visits outward from the start nodes in ordering order. A node is visited only
        /// if one of its arcs in the opposite direction ends at a node that already supports
        /// propagation. It joins that set only if the callback asks to continue. Start nodes
        /// support propagation from the outset but are visited only if they also appear in the
        /// ordering.
        /// </summary>
        public static void TraverseGraph(bool toProvider, IEnumerable<DirectedGraphNodeHandle<TNode>> startNodes, VisitNode visitNode)
        {
            var hasChanged = true;
            var startNodeArray = startNodes.ToArray();
            var supportsPropagation = new Set<DirectedGraphNodeHandle<TNode>>(startNodeArray);
            // Kept across restarts: after a structural change the ordering is recomputed, but
            // nodes already looked at, whether or not the callback ran for them, are skipped.
            var visited = new Set<DirectedGraphNodeHandle<TNode>>();

            while (hasChanged)
            {
                hasChanged = false;
                foreach (var node in GetOrdering(toProvider, startNodeArray))
                {
                    if (visited.Contains(node))
                        continue;

                    visited.Add(node);

                    var payload = node.Payload;
                    if ((toProvider ? payload.Dependents : payload.Providers).Any(arc => supportsPropagation.Contains(arc.EndNode)))
                    {
                        bool continuePropagation, graphStructureChanged;
                        visitNode(
                            payload,
                            out continuePropagation,
                            out graphStructureChanged);

                        if (continuePropagation)
                            supportsPropagation.Add(node);

                        if (graphStructureChanged)
                        {
                            hasChanged = true;
                            // Restart traversal since we have changed the shape of the graph
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Start nodes that GetOrdering leaves out, that is those not reached from another start
        /// node, come first in their given order, followed by the ordering. For start A with arcs A
        /// to B, A to C and B to C, the ordering is B, C and the result is A, B, C.
        /// </summary>
        public static IEnumerable<DirectedGraphNodeHandle<TNode>> GetOrderingIncludingStartNodes(bool toProvider, IEnumerable<DirectedGraphNodeHandle<TNode>> startNodes)
        {
            var startNodeArray = startNodes.ToArray();
            var graphOrderingArray = GetOrdering(toProvider, startNodeArray).ToArray();
            return startNodeArray.Except(graphOrderingArray).Concat(graphOrderingArray);
        }

        /// <summary>
        /// Works in two passes, in the manner of a topological sort. The first pass counts, for
        /// each reachable node, the arcs reaching it from nodes not on the current search stack; a
        /// start node already counted from an earlier start is not used as a root. The second pass
        /// walks from each root, decrementing counts and emitting a node when its count reaches
        /// zero. Roots are not emitted: for A with arcs A to B, A to C and B to C, B gets one and C
        /// gets two, and the walk emits B, then C once both arcs are used.
        /// </summary>
        public static IEnumerable<DirectedGraphNodeHandle<TNode>> GetOrdering(bool toProvider, IEnumerable<DirectedGraphNodeHandle<TNode>> startNodes)
        {
            var ordering = new List<DirectedGraphNodeHandle<TNode>>();
            foreach (var startNode in startNodes)
            {
                if(startNode.ArcsToTraverse == 0)
                {
                    ordering.Add(startNode);
                    depthFirstSearchToCountArcs(toProvider, startNode);
                }
            }

            var actualOrdering = new List<DirectedGraphNodeHandle<TNode>>();
            foreach (var node in ordering)
            {
                depthFirstSearchToFormOrdering(toProvider, node, actualOrdering);
            }

            checkGraphClean(toProvider, startNodes);

            return actualOrdering;
        }

        /// <summary>
        /// The feature state is read once, on first use, and reused for every later check.
        /// </summary>
        static Lazy<FeatureState> checkGraphCleanFeature = Features.GetLazyFeatureState("Framework.CheckDirectedGraphClean");

        /// <summary>
        /// Throws if any node reachable from the start nodes still has a mark or a nonzero count;
        /// does nothing when the feature is off.
        /// </summary>
        static void checkGraphClean(bool toProvider, IEnumerable<DirectedGraphNodeHandle<TNode>> startNodes)
        {
            if (checkGraphCleanFeature.Value.IsEnabled)
            {
                foreach (var startNode in startNodes)
                {
                    depthFirstSearchToCheckClean(toProvider, startNode, new Stack<DirectedGraphNodeHandle<TNode>>());
                }
            }
        }

        /// <summary>
        /// Only the arc that first brings a node's count to one recurses into it, so each node is
        /// expanded at most once. Arcs to a node on the current stack are not counted, which keeps
        /// a cycle from recursing forever. BeingVisited is cleared on the way out, so it marks only
        /// the current stack.
        /// </summary>
        static void depthFirstSearchToCountArcs(bool toProvider, DirectedGraphNodeHandle<TNode> node)
        {
            node.BeingVisited = true;
            foreach (var arc in toProvider ? node.Payload.Providers : node.Payload.Dependents)
            {
                if (arc.EndNode.BeingVisited == false)
                {
                    arc.EndNode.ArcsToTraverse++;
                    if(arc.EndNode.ArcsToTraverse == 1)
                        depthFirstSearchToCountArcs(toProvider, arc.EndNode);
                }
            }
            node.BeingVisited = false;
        }

        /// <summary>
        /// Consumes the counts set by depthFirstSearchToCountArcs, skipping arcs whose end node is
        /// already at zero so that counts never go negative.
        /// </summary>
        static void depthFirstSearchToFormOrdering(bool toProvider, DirectedGraphNodeHandle<TNode> node, List<DirectedGraphNodeHandle<TNode>> ordering)
        {
            foreach (var arc in toProvider ? node.Payload.Providers : node.Payload.Dependents)
            {
                if (arc.EndNode.ArcsToTraverse != 0)
                {
                    arc.EndNode.ArcsToTraverse--;
                    if (arc.EndNode.ArcsToTraverse == 0)
                    {
                        ordering.Add(arc.EndNode);
                        depthFirstSearchToFormOrdering(toProvider, arc.EndNode, ordering);
                    }
                }
            }
        }

        /// <summary>
        /// The stack holds only the current path, which stops endless recursion on cycles; a node
        /// reachable by several paths is checked once per path.
        /// </summary>
        static void depthFirstSearchToCheckClean(bool toProvider, DirectedGraphNodeHandle<TNode> node, Stack<DirectedGraphNodeHandle<TNode>> beingVisited)
        {
            if(node.BeingVisited)
                throw new InvalidOperationException(string.Format("BeingVisited is set on {0}", node.Payload));

            if(node.ArcsToTraverse != 0)
                throw new InvalidOperationException("ArcsToTraverse is not zero");

            beingVisited.Push(node);
            foreach (var arc in toProvider ? node.Payload.Providers : node.Payload.Dependents)
            {
                if (beingVisited.Contains(arc.EndNode) == false)
                {
                    depthFirstSearchToCheckClean(toProvider, arc.EndNode, beingVisited);
                }
            }
            beingVisited.Pop();
        }

        /// <summary>
        /// Throws unless every provider arc from the node has a matching dependent arc at its other
        /// end, and every dependent arc a matching provider arc. Payloads are compared by reference
        /// through the object casts.
        /// </summary>
        internal static void CheckSymmetric(TNode node)
        {
            var missingReturns = node.Providers
                .Where(outArc => (outArc.EndNode.Payload.Dependents.Any(returnArc => (object)returnArc.EndNode.Payload == (object)node) == false));

            if (missingReturns.Any())
                throw new InvalidOperationException(string.Format("provider arc from {0} to {1} has no corresponding dependent arc",
                                                                  node,
                                                                  missingReturns.First().EndNode.Payload));

            missingReturns = node.Dependents
                .Where(outArc => (outArc.EndNode.Payload.Providers.Any(returnArc => (object)returnArc.EndNode.Payload == (object)node) == false));

            if (missingReturns.Any())
                throw new InvalidOperationException(string.Format("dependent arc from {0} to {1} has no corresponding provider arc",
                                                                  node,
                                                                  missingReturns.First().EndNode.Payload));
        }

        /// <summary>
        /// Marks each node it expands and records it in beingVisited for the caller to clear; a
        /// marked node is never entered again, which also stops cycles.
        /// </summary>
        static bool pathExists(bool toProvider, DirectedGraphNodeHandle<TNode> from, Set<DirectedGraphNodeHandle<TNode>> tos, List<DirectedGraphNodeHandle<TNode>> beingVisited)
        {
            if (tos.Contains(from))
                return true;

            from.BeingVisited = true;
            beingVisited.Add(from);
            foreach (var arc in (toProvider ? from.Payload.Providers : from.Payload.Dependents))
            {
                var nextNode = arc.EndNode;
                if (nextNode.BeingVisited)
                    continue;

                if (pathExists(toProvider, nextNode, tos, beingVisited))
                    return true;
            }
            return false;
        }
        #region Nested type: VisitNode

        /// <summary>
        /// Callback for TraverseGraph: continuePropagation lets this node pass propagation on to
        /// the nodes after it, and graphStructureChanged makes the traversal recompute the ordering
        /// and restart.
        /// </summary>
        public delegate void VisitNode(TNode node, out bool continuePropagation, out bool graphStructureChanged);
        #endregion
    }

    /// <summary>
    /// Wraps a payload with the scratch fields the DirectedGraph algorithms use. Because the marks
    /// live on the handle, two traversals running at the same time over shared handles would see
    /// each other's marks.
    /// </summary>
    public class DirectedGraphNodeHandle<T>
    {
        public DirectedGraphNodeHandle(T payload)
        {
            Payload = payload;
        }

        public T Payload { get; private set; }

        // Variables used when performing graph algorithms:

        internal int ArcsToTraverse { get; set; }

        /// <summary>
        /// True while a node is on a search path, or, in cycle and path searches, until the caller
        /// clears it.
        /// </summary>
        internal bool BeingVisited { get; set; }
    }
}
