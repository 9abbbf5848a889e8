/*
 * Adapts a HierarchicalGraph to the symbol-based graph API, adding containment between symbols
 * through the abstract ContainedBy method that subclasses supply. The constructor builds the
 * underlying graph with this object as its hierarchy. Each SimpleHierarchicalNode stores the
 * handle the graph returned when the node was added, and arcs point at those handles. Paths from
 * the base class create missing nodes with both Input and Output directions and link them both
 * ways. Queries pair start symbols with a NodeDirection in a read-only dictionary and map the
 * returned nodes back to symbols.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Melmedex.Utilities.Collections;
using Melmedex.Utilities.CscUtils;


namespace Melmedex.Utilities.Graphs
{
    //======================================================================

    public class SimpleHierarchicalNode<TKey> : SimpleDirectedGraphNode<TKey, SimpleHierarcicalArc<TKey>> where TKey : class
    {
        /// <summary>
        /// Set from the value _graph.Add returns, right after the node is built. Arcs made by
        /// addArc reach their target through this handle, so it must be set before any arc is made
        /// to the node.
        /// </summary>
        public HierarchicalGraph<TKey, SimpleHierarchicalNode<TKey>, SimpleHierarcicalArc<TKey>>.HierarchicalGraphNodeHandle Handle;
    }

    //======================================================================

    public class SimpleHierarcicalArc<TKey> : HierarchicalGraph<TKey, SimpleHierarchicalNode<TKey>, SimpleHierarcicalArc<TKey>>.IHierarchicalGraphArc where TKey : class
    {
        /// <summary>
        /// Handle of the target node, copied from the target's Handle field.
        /// </summary>
        public HierarchicalGraph<TKey, SimpleHierarchicalNode<TKey>, SimpleHierarcicalArc<TKey>>.HierarchicalGraphNodeHandle EndNode { get; set; }
    }

    //======================================================================

    public abstract class SimpleHierarchicalGraph<TKey> : SimpleDirectedGraphBase<TKey, SimpleHierarchicalNode<TKey>>, IHierarchy<TKey, HierarchicalGraph<TKey, SimpleHierarchicalNode<TKey>, SimpleHierarcicalArc<TKey>>.HierarchicalGraphNodeHandle> where TKey : class
    {
        //======================================================================

        public SimpleHierarchicalGraph()
        {
            // Passing this gives the underlying graph the object that implements ContainedBy.
            _graph = new HierarchicalGraph<TKey, SimpleHierarchicalNode<TKey>, SimpleHierarcicalArc<TKey>>(this);
        }

        //======================================================================

        protected readonly HierarchicalGraph<TKey, SimpleHierarchicalNode<TKey>, SimpleHierarcicalArc<TKey>> _graph;

        /// <summary>
        /// Subclasses supply the symbols that contain key; this defines the hierarchy handed to the
        /// underlying graph.
        /// </summary>
        public abstract IEnumerable<TKey> ContainedBy(TKey key);

        internal HierarchicalGraph<TKey, SimpleHierarchicalNode<TKey>, SimpleHierarcicalArc<TKey>> UnderlyingGraph
        {
            get { return _graph; }
        }

        //======================================================================

        public HierarchicalGraph<TKey, SimpleHierarchicalNode<TKey>, SimpleHierarcicalArc<TKey>>.HierarchicalGraphNodeHandle MakeParentHandle(TKey key)
        {
            // Adds a new node each time rather than looking the key up first, and marks it for
            // both Input and Output.
            var newNode = new SimpleHierarchicalNode<TKey> { Symbol = key };
            newNode.Handle = _graph.Add(key, newNode, NodeDirection.Input | NodeDirection.Output);
            return newNode.Handle;
        }

        //======================================================================

        //Traverses the graph and calls visitor for each node visited
        //Returns the node in the order that they would be traversed 
        public IEnumerable<TKey> TraverseGraph(bool toProviders, NodeVisitor<TKey> visitor, Dictionary<TKey, NodeDirection> startDict)
        {
            // The callback fills this before visitor runs for each node, so it lists symbols in
            // the order they were visited.
            List<TKey> traversed = new List<TKey>();

            // Each start symbol carries the NodeDirection that the traversal starts from.
            _graph.TraverseGraph(toProviders, new ReadOnlyDictionary<TKey, NodeDirection>(startDict),
                                 delegate(SimpleHierarchicalNode<TKey> node, out bool continuePropagation, out bool graphStructureChanged)
                                 {
                                     traversed.Add(node.Symbol);
                                     visitor(node.Symbol, out continuePropagation, out graphStructureChanged);
                                 }
                                );

            return traversed;
        }

        //----------------------------------------------------------------------

        protected IEnumerable<HierarchicalGraph<TKey, SimpleHierarchicalNode<TKey>, SimpleHierarcicalArc<TKey>>.HierarchicalGraphNodeHandle> MapSymbols(params TKey[] symbols)
        {
            // Calling GetNodeForSymbol with no predecessor turns any unknown symbol into a new
            // node, so mapping has that side effect. It runs lazily, when the result is
            // enumerated.
            return symbols.Select(symbol => GetNodeForSymbol(true, symbol, null).Handle);
        }

        protected override SimpleHierarchicalNode<TKey> GetNodeForSymbol(bool toProviders, TKey symbol, SimpleHierarchicalNode<TKey> previous)
        {
            SimpleHierarchicalNode<TKey> node;

            // A node already known to _graph is reused; otherwise a new one is created, open for
            // both Input and Output.
            if (!_graph.TryGetNode(symbol, out node))
            {
                node = new SimpleHierarchicalNode<TKey> { Symbol = symbol };
                node.Handle = _graph.Add(symbol, node, NodeDirection.Input | NodeDirection.Output);
            }

            if (previous != null)
            {
                // Arcs go both ways, previous→node under toProviders and node→previous under the
                // opposite direction, so the two directions' lists mirror each other.
                addArc(toProviders, previous, node);
                addArc(!toProviders, node, previous);
            }

            return node;
        }


        static void addArc(bool toProviders, SimpleHierarchicalNode<TKey> from, SimpleHierarchicalNode<TKey> to)
        {
            SimpleHierarcicalArc<TKey> link = new SimpleHierarcicalArc<TKey>();
            // The arc targets the handle of to, so to must already have been added to _graph.
            link.EndNode = to.Handle;
            from.Add(toProviders, link);
        }

        //-----------------------------------------------------------------------------------------


        public override IEnumerable<TKey> GetOrdering(bool toProviders, params TKey[] startSymbols)
        {
            // Every start symbol starts with Input and Output; a symbol given twice is stored
            // once, because the indexer overwrites.
            Dictionary<TKey, NodeDirection> startDict = new Dictionary<TKey, NodeDirection>();
            foreach (var symbol in startSymbols)
            {
                startDict[symbol] = NodeDirection.Input | NodeDirection.Output;
            }

            return _graph.GetOrdering(toProviders, new ReadOnlyDictionary<TKey, NodeDirection>(startDict)).Select(node => node.Symbol);
        }

        
        public override IEnumerable<TKey> GetOrderingIncludingStartNodes(bool toProviders, params TKey[] startSymbols)
        {
            Dictionary<TKey, NodeDirection> startDict = new Dictionary<TKey, NodeDirection>();
            foreach (var symbol in startSymbols)
            {
                startDict[symbol] = NodeDirection.Input | NodeDirection.Output;
            }

            return _graph.GetOrderingIncludingStartNodes(toProviders, new ReadOnlyDictionary<TKey, NodeDirection>(startDict)).Select(node => node.Symbol);
        }

        //-----------------------------------------------------------------------------------------

        public override void CheckIntegrity()
        {
            // Integrity here is left entirely to the underlying graph's CheckSymmetric.
            _graph.CheckSymmetric();
        }

        //-----------------------------------------------------------------------------------------

        public void Add(TKey symbol, NodeDirection nodeDirection)
        {
            // Creates the node with the caller's NodeDirection instead of Input and Output. Symbol
            // is assigned after the node has been passed to _graph.Add.
            SimpleHierarchicalNode<TKey> node = new SimpleHierarchicalNode<TKey>();
            node.Handle = _graph.Add(symbol, node, nodeDirection);
            node.Symbol = symbol;
        }

        public void PruneUnconnectedNodes(TKey symbol)
        {
            _graph.PruneUnconnectedNodes(symbol);
        }

        public virtual IEnumerable<TKey> GetOrderingInProvidersDirection(TKey symbol, NodeDirection nodeDirection)
        {
            Dictionary<TKey, NodeDirection> startDict = new Dictionary<TKey, NodeDirection>();
            // Unlike the params overloads, the single start symbol gets the caller's direction
            // rather than Input and Output.
            startDict[symbol] = nodeDirection;
            return _graph.GetOrdering(true, new ReadOnlyDictionary<TKey, NodeDirection>(startDict)).Select(node => node.Symbol);
        }

        public virtual IEnumerable<TKey> GetOrderingInDependentsDirection(TKey symbol, NodeDirection nodeDirection)
        {
            Dictionary<TKey, NodeDirection> startDict = new Dictionary<TKey, NodeDirection>();
            startDict[symbol] = nodeDirection;
            return _graph.GetOrdering(false, new ReadOnlyDictionary<TKey, NodeDirection>(startDict)).Select(node => node.Symbol);
        }

        public override IEnumerable<IEnumerable<TKey>> FindCyclesForNode(bool toProvider, TKey symbol)
        {
            SimpleHierarchicalNode<TKey> node;

            // An unknown symbol raises InvalidOperationException here, rather than the
            // KeyNotFoundException a dictionary lookup would give.
            if (!_graph.TryGetNode(symbol, out node))
                throw new InvalidOperationException("node not in graph");

            // Each cycle of arcs is turned into the keys of the nodes where those arcs end.
            return _graph.FindCyclesForNode(toProvider, node.Handle).
                Select(cycle => cycle.Select(arc => arc.EndNode.Key));
        }

        public IEnumerable<TKey> FindDescendents(NodeDirection direction, TKey symbol)
        {
            // Maps each descendant node found from symbol in the given direction back to its
            // symbol.
            return _graph.FindDescendents(direction, symbol).Select(descendent => descendent.Symbol);
        }
    }
}
