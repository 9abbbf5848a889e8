/*
 * Maps graph nodes to colors; GetOrCreate takes the color to use for a node that has none set yet.
 */
using Melmedex.Utilities;

namespace Melmedex.Utilities.Graphs {
  public interface IGraphItemColorizer<TNode, TColorEnum> {
    TColorEnum Get(TNode node);

    TColorEnum GetOrCreate(TNode node, TColorEnum unsetColor);

    void Set(TNode node, TColorEnum color);
  }
}
