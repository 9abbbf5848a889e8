using System;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>A base class for Pod and Explorer classes.</summary>
    public abstract class PodExplorerBase : BorderlessDialog
    {
        #region Member Variables

        private Control                 _mainControl;

        /// <summary>
        /// Set true in the constructor.
        /// </summary>
        private bool                    _isExpanded; // By default we should always be expanded.
        /// <summary>
        /// Last height seen while expanded; expanding restores it.
        /// </summary>
        private int                     _expandedHeight;

        #endregion

        #region Abstract methods

        public abstract ToolBar ToolBar { get; }

        protected abstract PodExplorerHeaderBase Header { get; }

        protected abstract TableLayoutPanel MainTableLayout { get; }

        #endregion

        #region Constructors,destructor and finalizers

        public PodExplorerBase()
        {
            _isExpanded = true;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Changing the value repaints, then raises OnExpanded or OnCollapsed, which resize the
        /// control. Setting the same value does nothing.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != IsExpanded)
                {
                    _isExpanded = value;
                    Refresh();

                    if (_isExpanded)
                    {
                        OnExpanded(new EventArgs());
                    }
                    else
                    {
                        OnCollapsed(new EventArgs());
                    }

                }
            }
        }

        public string Text
        {
            get { return Header.Text; }
            set { Header.Text = value; }
        }

        public virtual Control MainControl
        {
            get { return _mainControl; }
            set { _mainControl = value; }
        }

        /// <summary>
        /// Header height plus the table's top and bottom cell padding plus 8. For example, a
        /// 20-pixel header with 2 pixels of padding each side gives 32.
        /// </summary>
        public int CollapsedHeight
        {
            //The addition of 8 is a bit of a hack
            //The cell margin does not appear to be applied
            //for the preferred size calculation as expected
            get { return Header.Height + MainTableLayout.CellPadding.Top + MainTableLayout.CellPadding.Bottom + 8; }
        }

        public int ExpandedHeight
        {
            //Expanded height is automatically cached in OnSizeChanged.
            get { return _expandedHeight; }
        }

        #endregion

        #region Private and event handling methods

        protected virtual void OnExpanded(EventArgs args)
        {
            Height = ExpandedHeight;
        }

        protected virtual void OnCollapsed(EventArgs args)
        {
            Height = CollapsedHeight;
        }

        /// <summary>
        /// Only records the height while expanded, so collapsing doesn't overwrite the height to
        /// restore.
        /// </summary>
        protected override void OnSizeChanged(SizeChangedEventArgs args)
        {
            base.OnSizeChanged(args);

            //When the control is shrunk via the collapse arrow, we don't want
            //to overwrite the cached expanded height.
            if (IsExpanded)
            {
                _expandedHeight = Height;
            }
        }

        #endregion
    }
}
