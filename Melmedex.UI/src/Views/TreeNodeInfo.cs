/*
 * Holds one tree row's images, expansion, cells, children, parent and owning model, on top of the
 * table cell it extends. The images are library names: whenever either name changes, UpdateImage
 * looks both up in the shared image library and sets the cell's Image. Under the new look and
 * feel, every constructor also sets a default background colour. The copy constructor makes a
 * second row object for the same data, sharing its lists.
 */
using System.Collections.Generic;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;
using Melmedex.Utilities;
using Palette = Melmedex.Utilities.Palette;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// A tree row. Nodes start expanded and with an empty child list.
    /// </summary>
    public class TreeNodeInfo : TableCellInfo
    {
        public TreeNodeInfo()
            : base(false, 1, 1)
        {
            // Only under the new look and feel is the background set; otherwise the base cell's
            // colour is left as it is.
            if (OptionsHelper.NewLookAndFeel)
            {
                base.BackColor = TableView.ReadWriteCellColor;
            }
        }

        /// <summary>
        /// Copies the node's reference info, such as Tag, NodeImage, StateImage, and shares its cells and children
        /// with the given node.
        /// </summary>
        internal TreeNodeInfo(TreeNodeInfo node)
            : base(node.DisplayText, node.ReadOnly)
        {
            // Cells and children lists are shared, not copied, so changes through either node show
            // in both.
            _cells = node._cells;
            _children = node._children;
            _model = node._model;
            // An explicitly set colour on the source is carried over; otherwise the background
            // falls back to the default, and the foreground is left as the base constructor set
            // it.
            if (OptionsHelper.NewLookAndFeel)
            {
                if (node.IsBackColorExplicitlySet)
                {
                    base.BackColor = node.BackColor;
                }
                else
                {
                    base.BackColor = TableView.ReadWriteCellColor;
                }
                if (node.IsForeColorExplicitlySet)
                {
                    base.ForeColor = node.ForeColor;
                }
            }
            Tag = node.Tag;
            // The fields are written directly, so the properties' change checks are skipped, and
            // UpdateImage then runs once for both names. Parent and IsNewDataNode are not copied.
            _nodeImage = node._nodeImage;
            _stateImage = node._stateImage;
            UpdateImage();
            Tag = node.Tag;
            _isExpanded = node._isExpanded;
        }

        public TreeNodeInfo(object tag, string nodeimage)
            : base(false, 1, 1)
        {
            Tag = tag;
            // This goes through the property, so UpdateImage runs only when the name differs from
            // the initial null.
            NodeImage = nodeimage;
            if (OptionsHelper.NewLookAndFeel)
            {
                base.BackColor = TableView.ReadWriteCellColor;
            }
        }

        public TreeNodeInfo(object tag, string nodeimage, string stateimage)
            : base(false, 1, 1)
        {
            Tag = tag;
            // The fields are assigned directly and UpdateImage is called once, rather than once
            // per property setter.
            _nodeImage = nodeimage;
            _stateImage = stateimage;
            UpdateImage();
            if (OptionsHelper.NewLookAndFeel)
            {
                base.BackColor = TableView.ReadWriteCellColor;
            }
        }

        /// <summary>
        /// Here the cell is built from a data spec, which the ReadOnly property later reads and
        /// writes.
        /// </summary>
        public TreeNodeInfo(Melmedex.Core.DataSpecs.DataSpec spec, object tag, string nodeimage, string stateimage)
            : base(spec, null)
        {
            Tag = tag;
            _nodeImage = nodeimage;
            _stateImage = stateimage;
            UpdateImage();
            if (OptionsHelper.NewLookAndFeel)
            {
                base.BackColor = TableView.ReadWriteCellColor;
            }
        }

        public string NodeImage
        {
            get { return _nodeImage; }
            set
            {
                // Setting the same name again does no image lookup.
                if (_nodeImage != value)
                {
                    _nodeImage = value;
                    UpdateImage();
                }
            }
        }

        public string StateImage
        {
            get { return _stateImage; }
            set
            {
                if (_stateImage != value)
                {
                    _stateImage = value;
                    UpdateImage();
                }
            }
        }

        public bool ReadOnly
        {
            // Read-only state lives in the Spec, so nodes sharing a Spec share it.
            get { return Spec.Access == SpecAccess.ReadOnly; }
            set
            {
                // Clearing read-only only switches ReadOnly to ReadWrite; any other access value
                // is left unchanged.
                if (value)
                {
                    Spec.Access = SpecAccess.ReadOnly;
                }
                else if (Spec.Access == SpecAccess.ReadOnly)
                {
                    Spec.Access = SpecAccess.ReadWrite;
                }
            }
        }

        public bool IsNewDataNode
        {
            get { return _isNewDataNode; }
            set { _isNewDataNode = value; }
        }

        /// <summary>
        /// Null until assigned, so callers must check it; the cell at index N of a row's columns is
        /// Cells[N-1].
        /// </summary>
        public List<TableCellInfo> Cells
        {
            get { return _cells; }
            set { _cells = value; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; }
        }

        #region Protected interface
        internal TreeModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        /// <summary>
        /// Returns the live list for internal edits; GetChildren gives outside callers a read-only
        /// wrapper over the same list, which shows later changes.
        /// </summary>
        internal List<TreeNodeInfo> Children
        {
            get { return _children; }
        }

        public IEnumerable<TreeNodeInfo> GetChildren()
        {
            return _children.AsReadOnly();
        }

        /// <summary>
        /// Kept by the tree code; the constructors never set it.
        /// </summary>
        public TreeNodeInfo Parent
        {
            get { return _parent; }
            internal set { _parent = value; }
        }

        protected void UpdateImage()
        {
            Melmedex.UI.Toolkit.Image img = null;
            Melmedex.UI.Toolkit.Image imgState = null;
            var lib = UIManager.Instance.ImageLibrary;

            // A name that is empty, or that the library lacks, counts as no image.
            if (!string.IsNullOrEmpty(NodeImage) && lib.Contains(NodeImage))
            {
                img = lib[NodeImage];
            }
            if (!string.IsNullOrEmpty(StateImage) && lib.Contains(StateImage))
            {
                imgState = lib[StateImage];
            }

            // With only one image found, that one is used; with both, a merged image is cached in
            // the library under "__node_state__" so it is built once per pair.
            if (img == null)
            {
                img = imgState;
            }
            else if (imgState != null)
            {
                // For NodeImage "a" and StateImage "b", the key is "__a_b__".
                string key = "__" + NodeImage + "_" + StateImage + "__";
                if (lib.Contains(key))
                {
                    img = lib[key];
                }
                else
                {
                    img = Melmedex.UI.Toolkit.Image.CreateMergedImage(img, imgState, Palette.Transparent);
                    lib.AddImage(key, img);
                }
            }

            // When neither name resolves, this sets Image to null, clearing any earlier image.
            Image = img;
        }
        #endregion

        #region Member Variables
        private string _nodeImage;
        private string _stateImage;
        private TreeModel _model;
        private List<TreeNodeInfo> _children = new List<TreeNodeInfo>();
        private bool _isExpanded = true;
        private List<TableCellInfo> _cells = null;
        private bool _isNewDataNode = false;
        private TreeNodeInfo _parent;
        #endregion
    }
}
