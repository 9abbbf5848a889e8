/*
 * Carries a tree node together with the name, label, tooltip, icon and optional extra data that
 * describe an explore tab. Shorter constructors chain into the six-argument one. Those taking only
 * a node build the name from the node's display text, a colon and its hash code, so text "Pump"
 * with hash 42 gives "Pump:42", and they reuse the node's display text, tooltip and image.
 * Equality covers the node and the four display values but not the data.
 */
using System.Collections.Generic;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Predefined implementation of <see cref="IExploreTabContext"/> interface
    /// </summary>
    public class BasicExploreTabContext : IExploreTabContext
    {
        /// <summary>
        /// Exposed as Source and compared by object.Equals in Equals.
        /// </summary>
        private TreeNodeInfo _node;
        private string _name;
        private string _label;
        private string _tooltip;
        private Image _icon;
        /// <summary>
        /// Stays null until non-null data is passed to a constructor or assigned through Data.
        /// </summary>
        private Dictionary<string, object> _data;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="node"></param>
        public BasicExploreTabContext(TreeNodeInfo node)
            : this(node, string.Concat(node.DisplayText, ":", node.GetHashCode().ToString()),
                node.DisplayText, node.ToolTipText, node.Image)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="node"></param>
        /// <param name="data"></param>
        public BasicExploreTabContext(TreeNodeInfo node, IDictionary<string, object> data)
            : this(node, string.Concat(node.DisplayText, ":", node.GetHashCode().ToString()),
                node.DisplayText, node.ToolTipText, node.Image, data)
        {
        }

        /// <summary>
        /// Cosntructor
        /// </summary>
        /// <param name="node"></param>
        /// <param name="name"></param>
        /// <param name="label"></param>
        /// <param name="tooltip"></param>
        /// <param name="icon"></param>
        public BasicExploreTabContext(TreeNodeInfo node, string name,
                            string label, string tooltip, Image icon)
            : this(node, name, label, tooltip, icon, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="node"></param>
        /// <param name="name"></param>
        /// <param name="label"></param>
        /// <param name="tooltip"></param>
        /// <param name="icon"></param>
        /// <param name="data"></param>
        public BasicExploreTabContext(TreeNodeInfo node, string name, 
            string label, string tooltip, Image icon, IDictionary<string, object> data)
        {
            _node = node;
            _name = name;
            _label = label;
            _tooltip = tooltip;
            _icon = icon;

            if (data != null)
            {
                // Copies the entries, so later changes to the caller's dictionary do not reach
                // this context.
                this._data = new Dictionary<string, object>(data);
            }
        }

        public override bool Equals(object obj)
        {
            // Any other type, including null, is never equal.
            if (!(obj is BasicExploreTabContext))
            {
                return false;
            }

            BasicExploreTabContext bc = obj as BasicExploreTabContext;

            // object.Equals treats two null nodes as equal, so node-less contexts compare by their
            // display values alone.
            if (!object.Equals(_node, bc._node)) return false;
            // String == compares text, not references.
            if (this._name != bc._name) return false;
            if (this._label != bc._label) return false;
            if (this._tooltip != bc._tooltip) return false;
            // The icon goes through Image's != operator rather than Equals.
            if (this._icon != bc._icon) return false;

            return true;
        }

       

        #region IExploreTabContext Members

        /// <summary>
        /// TreeNodeInfo
        /// </summary>
        public object Source
        {
            get { return this._node; }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Label
        /// </summary>
        public string Label
        {
            get { return _label; }
        }

        /// <summary>
        /// Tooltip
        /// </summary>
        public string Tooltip
        {
            get { return this._tooltip; }
        }

        /// <summary>
        /// Image
        /// </summary>
        public Image Icon
        {
            get { return this._icon; }
        }
        /// <summary>
        /// Data
        /// </summary>
        public IDictionary<string, object> Data
        {
            // Returns the held dictionary itself, so callers can change its entries directly; null
            // when none was set.
            get => _data;
            set
            {
                // Only an assignment made while no data is held takes effect; once a dictionary
                // exists, later values are ignored rather than merged or replaced.
                if (_data == null)
                {
                    // Stores a copy of the entries, not the given dictionary itself.
                    _data = new Dictionary<string, object>(value);
                }

                return;
            }
        }
        #endregion
    }
}
