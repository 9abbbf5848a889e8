/*
 * Stores a color for each graph item, keyed by a value derived from the item, so items with equal
 * keys share one color. StandardColorizer keeps the key-to-color dictionary and leaves key
 * extraction abstract. StandardCallbackColorizer gets the key from a delegate supplied at
 * construction.
 */
using System;
using System.Collections.Generic;

namespace Melmedex.Utilities.Graphs
{
    public interface IGraphItemColorizerBase<TItem, TColor>
    {
        TColor Get(TItem node);
        void Set(TItem node, TColor color);
    }

    public interface IGraphItemColorizer<TNode, TColor> : IGraphItemColorizerBase<TNode, TColor>
    {
        TColor GetOrCreate(TNode node, TColor unsetColor);
    }

    public abstract class StandardColorizer<TNode, TNodeKey, TColor> : IGraphItemColorizer<TNode, TColor>
    {
        public abstract TNodeKey key(TNode node);

        public TColor Get(TNode node)
        {
            // The dictionary indexer throws KeyNotFoundException if this node's key was never set;
            // GetOrCreate avoids that when the key may be absent.
            return colors[key(node)];
        }

        public TColor GetOrCreate(TNode node, TColor unsetColor)
        {
            TColor color;
            // The first time a key is seen, unsetColor is stored and returned; later calls return
            // the stored color and ignore unsetColor.
            if (!colors.TryGetValue(key(node), out color))
            {
                colors.Add(key(node), unsetColor);
                color = unsetColor;
            }
            return color;
        }

        public void Set(TNode node, TColor color)
        {
            // Adds the color for the node's key, or overwrites the existing one.
            colors[key(node)] = color;
        }

        private Dictionary<TNodeKey, TColor> colors = new Dictionary<TNodeKey, TColor>();
    }

    public class StandardCallbackColorizer<TNode, TNodeKey, TColor> : StandardColorizer<TNode, TNodeKey, TColor>
    {
        public StandardCallbackColorizer(Func<TNode, TNodeKey> getKey)
        {
            _getKey = getKey;
        }

        public override TNodeKey key(TNode node)
        {
            return _getKey(node);
        }

        private Func<TNode, TNodeKey> _getKey;
    }
}
