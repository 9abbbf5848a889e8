using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Utilities.Graphs
{
  /// <summary>
  /// A directed graph ADT providing easy
  /// queries for many straight-forward usages.
  /// </summary>
  public interface ISimpleDirectedGraph<TKey>
  {
    /// <summary>
    /// Obtain list of strongly connected components.
    /// </summary>
    /// <param name="toProvider">If true, traverse the graph from dependents to providers, otherwise
    /// traverse from providers to dependents.</param>
    IEnumerable<IEnumerable<TKey>> FindCyclesForNode(Boolean toProvider, TKey node);
    /// <summary>
    /// Adds arcs along the path so that each node points toward the next as its provider.
    /// </summary>
    void AddPathInProvidersDirection(params TKey[] path);

    /// <summary>
    /// Adds arcs along the path so that each node points toward the next as its dependent.
    /// </summary>
    void AddPathInDependentsDirection(params TKey[] path);

    /// <summary>
    /// Ordering reached from the start symbols toward providers; start symbols are left out of the
    /// result.
    /// </summary>
    IEnumerable<TKey> GetOrderingInProvidersDirection(params TKey[] startSymbols);

    /// <summary>
    /// Ordering reached from the start symbols toward dependents; start symbols are left out of the
    /// result.
    /// </summary>
    IEnumerable<TKey> GetOrderingInDependentsDirection(params TKey[] startSymbols);

    /// <summary>
    /// Same as the providers ordering, but the start symbols appear in the result too.
    /// </summary>
    IEnumerable<TKey> GetOrderingInProvidersDirectionIncludingStartNodes(params TKey[] startSymbols);

    /// <summary>
    /// Same as the dependents ordering, but the start symbols appear in the result too.
    /// </summary>
    IEnumerable<TKey> GetOrderingInDependentsDirectionIncludingStartNodes(params TKey[] startSymbols);

    //  checks if the graph has strongly connected components (cycles), and throws an exception if cycles were found
    void CheckIntegrity();

    /// <summary>
    /// Single entry point; toProviders picks which of the two directed forms applies.
    /// </summary>
    void AddPath(Boolean toProviders, params TKey[] path);

    /// <summary>
    /// Single entry point; toProviders picks the direction of the ordering.
    /// </summary>
    IEnumerable<TKey> GetOrdering(Boolean toProviders, params TKey[] startSymbols);
  }
}
