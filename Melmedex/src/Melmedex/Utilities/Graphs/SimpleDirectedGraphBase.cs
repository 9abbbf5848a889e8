/*
 * Supplies shared path building and direction-specific wrappers for symbol graphs, leaving node
 * storage and queries to subclasses. AddPath folds a sequence of symbols through GetNodeForSymbol,
 * passing each node on as the predecessor of the next. This lets each subclass decide how nodes
 * are stored and linked. SimpleDirectedGraphNode keeps a node's outgoing arcs in two lists, one
 * for each direction.
 */
using System.Collections.Generic;
using System.Linq;

using Melmedex.Utilities.CscUtils;


namespace Melmedex.Utilities.Graphs
{
    public abstract class SimpleDirectedGraphBase<TKey, TNode> : ISimpleDirectedGraph<TKey> where TNode: class
    {
        public void AddPathInProvidersDirection(params TKey[] path)
        {
            AddPath(true, path);
        }

        public void AddPathInDependentsDirection(params TKey[] path)
        {
            AddPath(false, path);
        }

        public void AddPath(bool toProviders, params TKey[] path)
        {
            // For the path A, B, C: A is fetched with no predecessor, then B is linked from A,
            // then C from B. A one-symbol path only creates its node, and an empty path does
            // nothing.
            path.Aggregate(null as TNode, (TNode current, TKey symbol) => GetNodeForSymbol(toProviders, symbol, current));
        }

        /// <summary>
        /// The named wrappers fix the direction flag: true means toward providers, false means
        /// toward dependents.
        /// </summary>
        public IEnumerable<TKey> GetOrderingInProvidersDirection(params TKey[] startSymbols)
        {
            return GetOrdering(true, startSymbols);
        }

        public IEnumerable<TKey> GetOrderingInDependentsDirection(params TKey[] startSymbols)
        {
            return GetOrdering(false, startSymbols);
        }

        public IEnumerable<TKey> GetOrderingInProvidersDirectionIncludingStartNodes(params TKey[] startSymbols)
        {
            return GetOrderingIncludingStartNodes(true, startSymbols);
        }

        public IEnumerable<TKey> GetOrderingInDependentsDirectionIncludingStartNodes(params TKey[] startSymbols)
        {
            return GetOrderingIncludingStartNodes(false, startSymbols);
        }
        
        public abstract IEnumerable<TKey> GetOrdering(bool toProviders, params TKey[] startSymbols);  
        public abstract IEnumerable<TKey> GetOrderingIncludingStartNodes(bool toProviders, params TKey[] startSymbols);  
        public abstract IEnumerable<IEnumerable<TKey>> FindCyclesForNode(bool toProvider, TKey node);
        public abstract void CheckIntegrity();

        /// <summary>
        /// Must return the node for symbol, creating it if needed, and link it from previous in the
        /// given direction when previous is not null.
        /// </summary>
        protected abstract TNode GetNodeForSymbol(bool toProviders, TKey symbol, TNode previous);
    }

    public class SimpleDirectedGraphNode<TKey, TArc> : IDirectedGraphNode<TArc>
    {
        private readonly List<TArc> _toProviders = new List<TArc>();
        private readonly List<TArc> _toDependents = new List<TArc>();

        public TKey Symbol;

        /// <summary>
        /// The flag chooses which list gets the arc; the arc goes into only one of the two lists.
        /// </summary>
        public void Add(bool toProvider, TArc arc)
        {

            if (toProvider)
                _toProviders.Add(arc);
            else
                _toDependents.Add(arc);
        }

        /// <summary>
        /// Returns the underlying list itself, so arcs added later show up through a reference
        /// obtained earlier.
        /// </summary>
        public IEnumerable<TArc> Providers
        {
            get { return _toProviders; }
        }
        public IEnumerable<TArc> Dependents
        {
            get { return _toDependents; }
        }

        public override string ToString()
        {
            return Symbol.ToString();
        }
    }
}
