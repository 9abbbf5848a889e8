/*
 * Keeps a graph of symbols whose nodes are created on demand and linked in both directions.
 * Ordering, reachability, traversal and cycle queries are answered by handing node handles to
 * static DirectedGraph routines. Paths added through the base class reach GetNodeForSymbol, which
 * registers each new symbol in _symbolToHandle before Connect adds an arc one way and its mirror
 * the other way. Query methods turn symbols into handles on the way in, and handles or arcs back
 * into symbols on the way out.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Melmedex.Utilities.CscUtils;

namespace Melmedex.Utilities.Graphs
{
    public class SimpleDirectedGraph<TKey> : SimpleDirectedGraphBase<TKey, SimpleDirectedGraphNode<TKey>>, ITraversableSimpleDirectedGraph<TKey>, ISimpleDirectedGraph<TKey>
    { 
        /// <summary>
        /// The only registry of nodes: each symbol seen gets one handle, and AddArc and every query
        /// look handles up here.
        /// </summary>
        private readonly Dictionary<TKey, DirectedGraphNodeHandle<SimpleDirectedGraphNode<TKey>>> _symbolToHandle = new Dictionary<TKey, DirectedGraphNodeHandle<SimpleDirectedGraphNode<TKey>>>();
        
        public override IEnumerable<TKey> GetOrdering(bool toProviders, params TKey[] startSymbols)
        {
            return DirectedGraph<SimpleDirectedGraphNode<TKey>, SimpleDirectedGraphArc<TKey>>.GetOrdering(toProviders, MapSymbolsToNodes(startSymbols)).Select(handle => handle.Payload.Symbol);
        }
         
        public override IEnumerable<TKey> GetOrderingIncludingStartNodes(bool toProviders, params TKey[] startSymbols)
        {
            return DirectedGraph<SimpleDirectedGraphNode<TKey>, SimpleDirectedGraphArc<TKey>>.GetOrderingIncludingStartNodes(toProviders, MapSymbolsToNodes(startSymbols)).Select(handle => handle.Payload.Symbol);
        }
        
        protected IEnumerable<DirectedGraphNodeHandle<SimpleDirectedGraphNode<TKey>>> MapSymbolsToNodes(TKey[] startSymbols)
        {
            // Lazy: the lookups run when the result is enumerated, and at that point an
            // unregistered symbol makes the dictionary indexer throw KeyNotFoundException.
            return startSymbols.Select(symbol => _symbolToHandle[symbol]);
        }

        public override void CheckIntegrity()
        {
            // Checks that the per-node traversal state on every handle is back at rest, with no
            // pending arcs and no node marked as being visited.
            foreach (var node in _symbolToHandle.Values)
            {
                if (node.ArcsToTraverse != 0)
                    throw new InvalidOperationException("ArcsToTraverse not zero");
                if (node.BeingVisited)
                    throw new InvalidOperationException("BeingVisited true");
            }
        }

        protected override SimpleDirectedGraphNode<TKey> GetNodeForSymbol(bool toProviders, TKey symbol, SimpleDirectedGraphNode<TKey> previous)
        {
            SimpleDirectedGraphNode<TKey> node;
            DirectedGraphNodeHandle<SimpleDirectedGraphNode<TKey>> handle;
            // A known symbol reuses its existing node, so repeated paths share nodes and only add
            // arcs.
            if (_symbolToHandle.TryGetValue(symbol, out handle))
            {
                node = handle.Payload;
            }
            else
            {
                node = new SimpleDirectedGraphNode<TKey> {Symbol = symbol};
                handle = new DirectedGraphNodeHandle<SimpleDirectedGraphNode<TKey>>(node);
                _symbolToHandle.Add(symbol, handle);
            }
            // The first symbol of a path has no predecessor, so it gets no arc.
            if (previous != null)
                Connect(toProviders, previous, node);
            return node;
        }

        protected virtual void Connect(bool toProviders, SimpleDirectedGraphNode<TKey> from, SimpleDirectedGraphNode<TKey> to)
        {
            // Each link is stored twice: from→to under the requested direction and to→from under
            // the opposite one. For example, A→B toward providers also makes A a dependent of B.
            AddArc(toProviders, from, to);
            AddArc(!toProviders, to, from);
        }

        protected void AddArc(bool toProviders, SimpleDirectedGraphNode<TKey> from, SimpleDirectedGraphNode<TKey> to)
        {
            // Looks up the handle of to by its symbol, so to must already be registered;
            // GetNodeForSymbol registers it before connecting.
            SimpleDirectedGraphArc<TKey> arc = new SimpleDirectedGraphArc<TKey>
                                           {
                                               EndNode = _symbolToHandle[to.Symbol]
                                           };
            from.Add(toProviders, arc);
        }

        public bool PathExists(bool direction, TKey[] from, TKey[] to)
        {
            return DirectedGraph<SimpleDirectedGraphNode<TKey>, SimpleDirectedGraphArc<TKey>>.PathExists(direction, from.Select(symbol => _symbolToHandle[symbol]), to.Select(symbol => _symbolToHandle[symbol]));
        }

        public IEnumerable<TKey> TraverseGraph(bool toProviders, NodeVisitor<TKey> visitor, params TKey[] startSymbols)
        { 
            // Each symbol is recorded just before it is passed to visitor, so the returned list
            // gives the order in which the traversal reached nodes.
            List<TKey> traversed = new List<TKey>();

            DirectedGraph<SimpleDirectedGraphNode<TKey>, SimpleDirectedGraphArc<TKey>>.TraverseGraph(toProviders, MapSymbolsToNodes(startSymbols), delegate(SimpleDirectedGraphNode<TKey> node, out bool continuePropagation, out bool graphStructureChanged)
            { traversed.Add(node.Symbol);
              visitor(node.Symbol, out continuePropagation, out graphStructureChanged); });

            return traversed;
        }        

        public override IEnumerable<IEnumerable<TKey>> FindCyclesForNode(bool toProvider, TKey node)
        {
            // Each cycle comes back as a sequence of arcs; mapping each arc to its end node's
            // symbol gives the sequence of nodes.
            return DirectedGraph<SimpleDirectedGraphNode<TKey>, SimpleDirectedGraphArc<TKey>>.FindCyclesForNode(toProvider, _symbolToHandle[node]).
                Select(cycle => cycle.Select(arc => arc.EndNode.Payload.Symbol));
        }
    }
    
    public class SimpleDirectedGraphNode<TKey> : SimpleDirectedGraphNode<TKey, SimpleDirectedGraphArc<TKey>>
    {
    }

    public class SimpleDirectedGraphArc<TKey> : IDirectedGraphArc<SimpleDirectedGraphNode<TKey>>
    {
        /// <summary>
        /// Handle of the node the arc points to; the arc itself is stored on its start node.
        /// </summary>
        public DirectedGraphNodeHandle<SimpleDirectedGraphNode<TKey>> EndNode { get; set;  }
    }
}
