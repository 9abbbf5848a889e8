/*
 * An arc of a directed graph, exposing the handle of the node it points to.
 */
using Melmedex.Utilities.Graphs;

namespace Melmedex.Utilities.Graphs {
  public interface IDirectedGraphArc<TNode> {
    DirectedGraphNodeHandle<TNode> EndNode {
      get;
    }
  }
}
