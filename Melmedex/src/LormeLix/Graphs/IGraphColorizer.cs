/*
 * Records a color and a depth for each tree node, keyed by the abstract key method, and groups the
 * nodes that receive a chosen color by depth. A node must first be registered through GetOrCreate,
 * because Set and SetAndMark index the record dictionary directly and throw for a key that was
 * never added. The navigator interface supplies a colorizer for a given root, along with each
 * node's parent.
 */
using System;
using System.Collections.Generic;

namespace LormeLix.Graphs
{
    public interface IReverseDirectedTreeColorizer<TNode, TColorEnum>
    {
        bool IsRoot(TNode node);
        TColorEnum GetOrCreate(TNode node, TColorEnum unsetColor, out uint depth);
        void Set(TNode node, TColorEnum color);
        void SetAndMark(TNode node, uint depth, TColorEnum targetColor, TColorEnum color);
        
        Dictionary<uint, IEnumerable<TNode>> GetDescendents();
        
    }

    public interface IReverseDirectedTreeNavigator<TNode>
    {
        IReverseDirectedTreeColorizer<TNode, TColorEnum> CreateItemColorizer<TColorEnum>(TNode root) where TColorEnum : IComparable;
        TNode GetParent(TNode node);
    }

    public abstract class StandardReverseDirectedTreeColorizer<TNode,TNodeKey,TColor> : IReverseDirectedTreeColorizer<TNode,TColor> where TNodeKey : IEquatable<TNodeKey> where TColor : IComparable
    {
        private TNode _root;

        public StandardReverseDirectedTreeColorizer(TNode root)
        {
            this._root = root;
        }

        public bool IsRoot(TNode node)
        {
            // Root identity compares keys rather than node references, so any node whose key
            // equals the root's key counts as the root.
            return key(node).Equals(key(_root));
        }

        private class Record
        {
            public TColor Color;
            public uint Depth;
            public Record(TColor color)
            {
                Color = color;
            }
        }

        public abstract TNodeKey key(TNode node);
        
        private Dictionary<TNodeKey, Record> _records  = new Dictionary<TNodeKey,Record>();

        public TColor GetOrCreate(TNode node, TColor unsetColor, out uint depth)
        {
            Record rcrd;

            if (!_records.TryGetValue(key(node), out rcrd))
            {
                rcrd = new Record(unsetColor);
                _records.Add(key(node), rcrd);
            }

            // A newly created record reports depth 0 until SetAndMark assigns one.
            depth = rcrd.Depth;

            return rcrd.Color;
        }

        public void Set(TNode node, TColor color)
        {
            _records[key(node)].Color = color;
        }

        public void SetAndMark(TNode node, uint depth, TColor targetColor, TColor color)
        {
            Record rcrd = _records[key(node)];
            rcrd.Depth = depth;
            rcrd.Color = color;

            // A node enters the depth map only when its new color compares equal to targetColor.
            // Marking a node twice at the same depth lists it twice, and an entry stays in the map
            // even if the node's color changes later.
            if (color.CompareTo(targetColor) == 0)
            {
                if (!_depthMap.ContainsKey(depth)) { _depthMap.Add(depth, new List<TNode>()); }

                (_depthMap[depth] as List<TNode>).Add(node);
            }
        }

        public Dictionary<uint, IEnumerable<TNode>> GetDescendents()
        {
            // This returns the live map, so nodes added by later SetAndMark calls also appear
            // through it.
            return _depthMap;
        }

        private Dictionary<uint, IEnumerable<TNode>> _depthMap = new Dictionary<uint, IEnumerable<TNode>>();

    }
}
