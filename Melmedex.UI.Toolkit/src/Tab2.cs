using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a single tab in a TabControl2 control.
    /// </summary>
    public class Tab2
    {
        #region MemberVariables
        private string _text;
        private string _toolTipText;
        private Image _image;
        private bool _showCloseButton;
        private Control _mainControl;
        private TabControl2 _parentTabControl;
        private Size _textSize;
        private GraphicsPath _graphicsPath;
        private Rectangle _headerBounds;
        private Rectangle _closeButtonBounds;
        private int _offset;

        private object _graphicsPathLockObject = new object();
        private bool _useEllipsis;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of a Tab2.
        /// </summary>
        public Tab2()
        {
            _useEllipsis = false;
        }

        /// <summary>
        /// Creates an instance of a Tab2 and set its text.
        /// </summary>
        /// <param name="text">The displayed text of this tab.</param>
        public Tab2(string text) : this()
        {
            this.Text = text;
        }

        /// <summary>
        /// Creates an instance of a Tab2, set its text and image.
        /// </summary>
        /// <param name="text">The displayed text of this tab.</param>
        /// <param name="image">The displayed image of this tab.</param>
        public Tab2(string text, Image image) : this(text)
        {
            this.Image = image;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets and sets the displayed text of the tab.
        /// </summary>
        public string Text
        {
            // An empty string is stored instead of null, so the getter never returns null once a
            // value has been set.
            get { return _text; }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                // Assigning the same text again is a no-op and does not re-measure or re-lay out
                // the headers.
                if (value == this.Text)
                {
                    return;
                }

                _text = value;
                // The text size must be cached before the layout is rebuilt, because the header
                // path and bounds are computed from it.
                this.CacheTextSize();
                this.MarkLayoutDirty();
                this.MarkHeaderDirty();
            }
        }

        /// <summary>
        /// Gets and sets the tool tip text of the tab.
        /// </summary>
        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                if (value == this.ToolTipText)
                {
                    return;
                }

                // Only the stored text changes; header size and painting do not depend on it.
                _toolTipText = value;
                // do not need to mark layout or header dirty because these are not affected by the tab's tooltip text.
            }
        }

        /// <summary>
        /// Gets the index of the tab.
        /// </summary>
        public int Index
        {
            get
            {
                // A tab that belongs to no tab control reports -1, matching the "not found" value
                // of IndexOf.
                if (this._parentTabControl == null)
                {
                    return -1;
                }

                return this._parentTabControl.Tabs.IndexOf(this);
            }
        }

        /// <summary>
        /// Gets and sets the displayed image of the tab.
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set
            {
                // Reference comparison, so assigning the same Image object again does nothing.
                if (value == this.Image)
                {
                    return;
                }

                _image = value;
                this.MarkLayoutDirty();
                this.MarkHeaderDirty();
            }
        }

        /// <summary>
        /// Gets and sets whether the tab's close button should be shown or not.
        /// Note that the <see cref="TabControl2.ShowCloseButtons"/> property has to be true for any Tab's close button
        /// to be shown. If the <see cref="TabControl2.ShowCloseButtons"/> is false the close button of this tab will not be visible.
        /// </summary>
        public bool ShowCloseButton
        {
            get { return _showCloseButton; }
            set
            {
                // Only the layout is rebuilt here; the header is not explicitly invalidated as it
                // is for text and image changes.
                if (_showCloseButton != value)
                {
                    _showCloseButton = value;
                    this.MarkLayoutDirty();
                }
            }
        }

        /// <summary>
        /// Gets and sets the control displayed when this tab is active.
        /// Note it will be added to the tab control as a child control, and will be removed
        /// from the active controls' collection when the tab is deselected.
        /// </summary>
        public Control Control
        {
            get { return _mainControl; }
            set
            {
                if (value == this.Control)
                {
                    return;
                }

                // Handlers on the previous control and all its descendants are removed first, so
                // it no longer forwards Ctrl+Tab to this tab's control.
                if (_mainControl != null)
                {
                    this.DetachHandlersToChildControl(_mainControl);
                }

                _mainControl = value;

                if (_mainControl != null)
                {
                    // A newly assigned control starts hidden; it is not shown until the tab is
                    // selected.
                    _mainControl.Visible = false;
                    this.AttachHandlersToChildControl(_mainControl);
                }
            }
        }

        /// <summary>
        /// Gets whether this tab is the selected tab of its parent tab control.
        /// </summary>
        public bool Selected
        {
            get
            {
                if (this._parentTabControl == null)
                {
                    return false;
                }

                return (this == this._parentTabControl.SelectedTab);
            }
        }

        /// <summary>
        /// Gets the tab control containing this tab.
        /// </summary>
        public TabControl2 ParentTabControl
        {
            get { return _parentTabControl; }
        }

        #endregion

        #region [Public implementation]

        /// <summary>
        /// Gets the displayed text size. The value is cached.
        /// </summary>
        internal Size TextSize
        {
            get { return _textSize; }
        }

        /// <summary>
        /// Gets the bounds of the tab's header. 
        /// You can call this function to get the bounds of the tab's header
        /// and then call the tabcontrol's invalidate method to repaint the
        /// header of one tab instead of the whole tab control.
        /// </summary>
        public Rectangle HeaderBounds
        {
            get
            {
                if (this.ParentTabControl != null)
                {
                    // With vertical tabs the animation offset moves the header along Y, otherwise
                    // along X.
                    if (this.ParentTabControl.TabAlignment == TabAlignment.Left ||
                        this.ParentTabControl.TabAlignment == TabAlignment.Right)
                    {
                        return Rectangle.Offset(this.NonTranslatedHeaderBounds, 0, _offset);
                    }
                }

                return Rectangle.Offset(this.NonTranslatedHeaderBounds, _offset, 0);
            }
        }

        /// <summary>
        /// Gets the non-translated bounds of the tab's header. 
        /// The bounds are non-translated, so they do not take
        /// the animation offset into account.
        /// </summary>
        internal Rectangle NonTranslatedHeaderBounds
        {
            get { return _headerBounds; }
        }

        /// <summary>
        /// Gets the bounds of this tab's close button.
        /// </summary>
        internal Rectangle CloseButtonBounds
        {
            get { return _closeButtonBounds; }
            set { _closeButtonBounds = value; }
        }

        /// <summary>
        /// Gets the cached path of the tab's header. This is an internal property that is used for
        /// hit-testing the tab's header when the mouse is moved over it.
        /// </summary>
        internal GraphicsPath HeaderGraphicsPath
        {
            get
            {
                GraphicsPath path;
                // The path is cloned under the lock because the animation thread's layout can
                // replace it; callers transform only their own copy.
                lock (_graphicsPathLockObject)
                {
                    path = (GraphicsPath)_graphicsPath.Clone();  
                }

                if (this.ParentTabControl != null &&
                    (this.ParentTabControl.TabAlignment == TabAlignment.Left ||
                     this.ParentTabControl.TabAlignment == TabAlignment.Right))
                {
                    // The translation mirrors HeaderBounds: Y shift for left and right alignment,
                    // X shift otherwise.
                    path.Transform(new Matrix(1, 0, 0, 1, 0, _offset));
                }
                else
                {
                    path.Transform(new Matrix(1, 0, 0, 1, _offset, 0));
                }

                return path;
            }
        }

        /// <summary>
        /// Gets the cached path of the tab's header. The graphics path is non-translated,
        /// so it does not take the animation offset into account.
        /// </summary>
        internal GraphicsPath NonTranslatedHeaderGraphicsPath
        {
            get
            {
                lock (_graphicsPathLockObject)
                {
                    // Returns the cached path itself, not a copy, and an empty path if no layout
                    // has run yet.
                    return _graphicsPath != null ? _graphicsPath : new GraphicsPath();
                }
            }
        }

        /// <summary>
        /// Gets the tab header offset. This value is changed when the tab animation is run. Therefore, it can
        /// take a different value when the animation is not finished yet. This internal property is used to return the
        /// offset value when the mouse is currently over the tab header. In that case the offset value has to be cached.
        /// </summary>
        internal int HeaderOffset
        {
            get { return _offset; }
        }

        /// <summary>
        /// Gets whether or not ellipsis should be enabled based on the text-size provided. 
        /// </summary>
        internal bool UseEllipsis
        {
            get { return _useEllipsis; }
            set { _useEllipsis = value; }
        }

        /// <summary>
        /// Only stores the value; the caller is responsible for invalidating so the header
        /// repaints.
        /// </summary>
        internal void SetHeaderOffset(int offset)
        {
            _offset = offset;
        }

        private void SetHeaderGraphicsPath()
        {
            lock (_graphicsPathLockObject)
            {
                // The theme computes the path and writes the header bounds in the same call, so
                // both stay consistent under the same lock.
                _graphicsPath = this.ParentTabControl.TabControlTheme.GetGraphicsPathForTab(this, out _headerBounds);
            }
        }

        internal void SetParentTabControl(TabControl2 parentTabControl)
        {
            // Re-parenting to the same control is ignored, so no re-measure or re-layout happens.
            if (parentTabControl == _parentTabControl)
            {
                return;
            }

            _parentTabControl = parentTabControl;
            // The text is measured with the new parent's font; with a null parent the cached size
            // is left as it was.
            this.CacheTextSize();
            this.MarkLayoutDirty();
        }

        private void MarkLayoutDirty()
        {
            // A detached tab has no theme to build a path with, so layout is skipped until it gets
            // a parent.
            if (this._parentTabControl == null)
            {
                return;
            }

            this.SetHeaderGraphicsPath();
            this._parentTabControl.LayoutTabHeaders();
        }

        private void MarkHeaderDirty()
        {
            if (this._parentTabControl == null)
            {
                return;
            }

            this._parentTabControl.Invalidate();
        }

        internal void CacheTextSize()
        {
            if (this._parentTabControl == null)
            {
                return;
            }

            Drawing.FontMetrics fontMetrics = new Drawing.FontMetrics(this._parentTabControl);
            // Rounding up to whole pixels keeps the header from clipping the last glyph, e.g. 40.2
            // x 13.6 becomes 41 x 14.
            this._textSize = Size.Ceiling(fontMetrics.MeasureString(this.Text, this._parentTabControl.Font));
        }

        private void AttachHandlersToChildControl(Control child)
        {
            child.ControlAdded += new ControlEventDelegate(child_ControlAdded);
            child.ControlRemoved += new ControlEventDelegate(child_ControlRemoved);
            child.KeyDown += new KeyEventDelegate(child_KeyDown);

            // Handlers are attached recursively so Ctrl+Tab pressed in any nested control reaches
            // the tab control.
            foreach (Control childControl in child.Controls)
            {
                AttachHandlersToChildControl(childControl);
            }
        }

        private void DetachHandlersToChildControl(Control child)
        {
            // A new delegate over the same method and target compares equal, so this unsubscribes
            // the handlers added above.
            child.ControlAdded -= new ControlEventDelegate(child_ControlAdded);
            child.ControlRemoved -= new ControlEventDelegate(child_ControlRemoved);
            child.KeyDown -= new KeyEventDelegate(child_KeyDown);

            foreach (Control childControl in child.Controls)
            {
                DetachHandlersToChildControl(childControl);
            }
        }

        private void child_ControlAdded(object sender, ControlEventArgs args)
        {
            // Controls added later in the subtree get the same handlers as those present when
            // Control was assigned.
            AttachHandlersToChildControl(args.Control);
        }

        private void child_ControlRemoved(object sender, ControlEventArgs args)
        {
            DetachHandlersToChildControl(args.Control);
        }

        private void child_KeyDown(object sender, KeyEventArgs args)
        {
            // if control tab is detected, let the tab control switch between its tab controls
            if (args.KeyCode == Keys.Tab && args.Control)
            {
                // switch focus away from the Child control
                _parentTabControl.Focus();
                // The key is forwarded after focus moves, so the tab control's current state
                // handles the tab switch.
                _parentTabControl.CurrentControlState.OnKeyDown(args);
            }
        }

        #endregion
    }
}
