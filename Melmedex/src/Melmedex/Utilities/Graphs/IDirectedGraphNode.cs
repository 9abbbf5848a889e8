/*
 * A directed graph node, listing its arcs toward providers and its arcs toward dependents.
 */
using System.Collections.Generic;

namespace Melmedex.Utilities.Graphs {
  public interface IDirectedGraphNode<TArc> {
    IEnumerable<TArc> Providers {
      get;
    }

    IEnumerable<TArc> Dependents {
      get;
    }
  }
}
