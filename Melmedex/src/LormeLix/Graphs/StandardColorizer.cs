using System.Collections.Generic;

namespace LormeLix.Graphs
{
    /// <summary>
    /// Implements a dictionary of colors for graphs in order to detect cycles.
    /// </summary>
    public abstract class StandardColorizer<TNode,TNodeKey,TColor>: IGraphItemColorizer<TNode,TColor>
    {
        /// <summary>
        /// One entry per key, so nodes with equal keys share a single colour.
        /// </summary>
        Dictionary<TNodeKey, TColor> colors = new Dictionary<TNodeKey, TColor>();
        /// <summary>
        /// Gets a representative key of the node
        /// </summary>
        public abstract TNodeKey key(TNode node);
        /// <summary>
        /// Retrieve the color of the specified node
        /// </summary>
        public TColor Get(TNode node)
        {
            // Throws KeyNotFoundException for a node never coloured; use GetOrCreate when that can
            // happen.
            return colors[key(node)];
        }
        /// <summary>
        /// Get the color of the specified node, or take the specified unsetColor if there is no color yet.
        /// </summary>
        public TColor GetOrCreate(TNode node, TColor unsetColor)
        {
            TColor result;
            if (!colors.TryGetValue(key(node), out result))
            {
                // Stores the default so later Get calls on this node succeed.
                colors.Add(key(node), unsetColor);
                result = unsetColor;
            }
            return result;
        }
        /// <summary>
        /// Set the color of the specified node
        /// </summary>
        public void Set(TNode node, TColor color)
        {
            // Adds or overwrites, unlike Add in GetOrCreate.
            colors[key(node)] = color;
        }
    }
}
