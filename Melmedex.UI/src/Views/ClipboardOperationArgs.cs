using Melmedex.Utilities;

using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Event data for view's clipboard operations (Cut, Copy and Paste).
    /// </summary>
    public class ClipboardOperationArgs
    {
        /// <summary>
        /// The constructor is internal, so handlers outside this assembly only receive these args
        /// and never build them; the subclasses expose public constructors instead.
        /// </summary>
        internal ClipboardOperationArgs(View view, object source, DataObject data, object target, bool isCut)
        {
            _view = view;
            _source = source;
            _data = data;
            _target = target;
            _isCut = isCut;
        }

        /// <summary>
        /// Gets or sets the clipboard option allowed for the view and model passed in the clipboard
        /// operation.
        /// </summary>
        /// <value>
        /// The AllowedOperation.
        /// </value>
        public ClipboardOption AllowedOperation { get { return _allowedOperation; } set { _allowedOperation = value; } }
        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <value>
        /// The view.
        /// </value>
        public View View { get { return _view; } }
        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public object Source { get { return _source; } internal set { _source = value; } }
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public DataObject Data { get { return _data; } internal set { _data = value; } }
        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>
        /// The target.
        /// </value>
        public object Target { get { return _target; } internal set { _target = value; } }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is cut.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is cut; otherwise, <c>false</c>.
        /// </value>
        public bool IsCut { get { return _isCut; } internal set { _isCut = value; } }
        /// <summary>
        /// Gets or sets the clipboard text.
        /// </summary>
        /// <value>
        /// The clipboard text.
        /// </value>
        public string Text { get { return _text; } set { _text = value; } }

        /// <summary>
        /// Never set by the constructor, so it holds the enum's default value until a handler
        /// assigns it.
        /// </summary>
        private ClipboardOption _allowedOperation;
        private View _view;
        private object _source;
        private DataObject _data;
        private object _target;
        private bool _isCut;
        /// <summary>
        /// Starts as null and is filled only when a handler sets Text.
        /// </summary>
        private string _text;
    }
    /// <summary>
    /// Specialization of ClipboardOperationArgs for TableModel 
    /// </summary>
    public class TableModelClipboardOperationArgs : ClipboardOperationArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TableModelClipboardOperationArgs"/> class.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="source">The source.</param>
        /// <param name="data">The data.</param>
        /// <param name="target">The target.</param>
        /// <param name="isCut">if set to <c>true</c> [is cut].</param>
        public TableModelClipboardOperationArgs(View view, object source, DataObject data, TableModel.Coordinate[] target, bool isCut)
            :base(view, source, data, target, isCut)
        {
            // A null target is replaced with an empty array, so Cells is never null and handlers
            // can iterate it without a null check.
            if (target == null)
            {
                Target = new TableModel.Coordinate[0];
            }
        }
        /// <summary>
        /// Gets the cells.
        /// </summary>
        /// <value>
        /// The cells.
        /// </value>
        public TableModel.Coordinate[] Cells { get { return Target as TableModel.Coordinate[]; } }
    }
    /// <summary>
    /// Specialization of ClipboardOperationArgs for TreeModel.
    /// </summary>
    public class TreeModelClipboardOperationArgs : ClipboardOperationArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeModelClipboardOperationArgs"/> class.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="source">The source.</param>
        /// <param name="data">The data.</param>
        /// <param name="target">The target.</param>
        /// <param name="isCut">if set to <c>true</c> [is cut].</param>
        public TreeModelClipboardOperationArgs(View view, object source, DataObject data, 
            System.Collections.Generic.List<Pair<TreeNodeInfo, System.Collections.Generic.List<int>>> target, bool isCut)
            : base(view, source, data, target, isCut)
        {
            if (target == null)
            {
                // A null target becomes an empty list, so Nodes is never null and handlers can
                // enumerate it directly.
                Target = new System.Collections.Generic.List<Pair<TreeNodeInfo, System.Collections.Generic.List<int>>> ();
            }
        }
        /// <summary>
        /// Gets the nodes.
        /// </summary>
        /// <value>
        /// The nodes.
        /// </value>
        public System.Collections.Generic.List<Pair<TreeNodeInfo, System.Collections.Generic.List<int>>> Nodes 
        { get { return Target as System.Collections.Generic.List<Pair<TreeNodeInfo, System.Collections.Generic.List<int>>>; } }
    }
}
