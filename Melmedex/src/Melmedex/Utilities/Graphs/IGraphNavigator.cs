/*
 * Lets a traversal walk a graph of any node type: it gives each node's children, a per-node color
 * store, and whether cycles are allowed.
 */
using System.Collections.Generic;
using Melmedex.Utilities.Graphs;

namespace Melmedex.Utilities.Graphs {
  public interface IGraphNavigator<TNode> {
    IGraphItemColorizer<TNode, TColorEnum> CreateItemColorizer<TColorEnum>();

    IEnumerable<TNode> GetChildren(TNode node);

    bool CyclicDependenciesAllowed {
      get;
    }
  }
}
