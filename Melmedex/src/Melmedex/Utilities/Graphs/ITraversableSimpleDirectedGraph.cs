using System.Collections.Generic;

namespace Melmedex.Utilities.Graphs
{
  /// <summary>
  /// A directed graph ADT providing easy
  /// queries for many straight-forward usages, which can also be traversed with a visitor.
  /// </summary>
  public interface ITraversableSimpleDirectedGraph<TKey> : ISimpleDirectedGraph<TKey>
  {
    /// <summary>
    /// The visitor runs once per node reached and can stop propagation or report that the graph
    /// changed.
    /// </summary>
    IEnumerable<TKey> TraverseGraph(bool toProviders, NodeVisitor<TKey> visitor,
                                           params TKey[] startSymbols);
  }
}
