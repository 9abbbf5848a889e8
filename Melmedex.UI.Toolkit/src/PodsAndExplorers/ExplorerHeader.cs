using System;
using System.Threading;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>An internal class used to represent the header bar displayed along the top of an Explorer when it is not in draggable mode.</summary>
    internal class ExplorerHeader : PodExplorerHeaderBase
    {
        #region Member Variables

        /// <summary>
        /// Header of the explorer passed to the constructor; its Activated and Deactivated events
        /// drive the title colour, and drags move its Location.
        /// </summary>
        private Explorer                _parentExplorer;
        private bool                    _pinned;
        private ToolBar                 _staticToolBar;
        private ToolBar                 _toolBar;

        /// <summary>
        /// Set only by a left press outside the expansion box and cleared on left release; while
        /// set, every mouse move repositions the explorer.
        /// </summary>
        private bool                    _leftMouseButtonCurrentlyDown;
        /// <summary>
        /// Lets mouse-up raise LocationChangedByMouse once per drag rather than on every move, and
        /// never for a click that didn't move anything.
        /// </summary>
        private bool                    _explorerMovedWhileMouseWasDown;
        private Point                   _pointMouseWentDownAt_ClientCoords; // The cursor position is updated during WM_MOUSEMOVE processing, but the explorer's position isn't updated until the message queue is empty, so we must cache the info we need for moving the explorer here.
        private bool                    _isActive;

        private Font                    _titleFont;

        #endregion

        #region Events

        public event EventHandler LocationChangedByMouse;

        #endregion        

        #region Constructor, destructor, and finalizer

        /// <summary>
        /// Builds two toolbars: a caller-filled ToolBar and a static one holding exactly Pin (index
        /// 0) then Close (index 1). The Pinned setter relies on that order.
        /// </summary>
        internal ExplorerHeader(Explorer parentExplorer) : base(parentExplorer)
        {
            _parentExplorer = parentExplorer;

            _parentExplorer.Activated += new EventDelegate(_parentExplorer_Activated);
            _parentExplorer.Deactivated += new EventDelegate(_parentExplorer_Deactivated);

            // Create and initialize the static ToolBar.
            _toolBar = new ToolBar();
            _staticToolBar = new ToolBar();
            // Starts with the unpinned image to match _pinned's default of false.
            ToolBarButton pinButton = new ToolBarButton("Pin", EmbeddedImageAndIconLibrary.Unpinned_16x16);
            _staticToolBar.Buttons.Add(pinButton);
            pinButton.Click += new EventDelegate(pinButton_Click);

            ToolBarButton closeButton = new ToolBarButton("Close", EmbeddedImageAndIconLibrary.LittleX_16x16);
            _staticToolBar.Buttons.Add(closeButton);
            closeButton.Click += new EventDelegate(closeButton_Click);
            
            // Any change in the caller toolbar's preferred size re-runs layout, since its width
            // decides where it sits left of the static toolbar.
            _toolBar.PreferredSizeChanged += new EventHandler(_toolBar_PreferredSizeChanged);

            Controls.Add(_toolBar);
            Controls.Add(_staticToolBar);

            // Layout the toolbars.
            PositionToolBars();
        }

        #endregion

        #region Public members

        public bool Pinned
        {
            get { return _pinned; }
            set
            {
                // Only the image of button 0 (Pin) changes; assigning the current value does
                // nothing.
                if (value != Pinned)
                {
                    _pinned = value;
                    if (_pinned)
                        _staticToolBar.Buttons[0].Image = EmbeddedImageAndIconLibrary.Pinned_16x16;
                    else
                        _staticToolBar.Buttons[0].Image = EmbeddedImageAndIconLibrary.Unpinned_16x16;
                }
            }
        }

        public ToolBar ToolBar
        {
            get { return _toolBar; }
        }

        /// <summary>
        /// Height is at least the static toolbar's height, and its width is added on the right.
        /// With no title, 10 extra pixels stand in for the missing text.
        /// </summary>
        public override Size PreferredSize
        {
            get
            {
                Size size = base.PreferredSize;

                if (Text.Length == 0)
                {
                    // Extra padding when there's no text
                    size.Width += 10;
                }

                Size staticSize = _staticToolBar.Size;
                if (staticSize.Height > size.Height)
                    size.Height = staticSize.Height;
                size.Width += staticSize.Width;
                return size;
            }
        }

        #endregion

        #region Protected members

        protected override Font TitleFont
        {
            get
            {
                // Bold copy of the control font, built lazily and dropped in OnFontChanged so it
                // follows font changes.
                if (_titleFont == null)
                    _titleFont = new Font(Font.FamilyName, Font.PointSize, FontStyle.Bold);
                return _titleFont;
            }
        }

        #endregion

        #region Internal members

        /// <summary>
        /// Header height tracks the static toolbar, not the title text.
        /// </summary>
        internal override int HeaderHeight
        {
            get { return _staticToolBar.Height; }
        }

        #endregion

        #region Private and event handler members

        protected override void OnMouseDown(MouseEventArgs args)
        {
            base.OnMouseDown(args);

            // Presses on the expansion box only toggle expansion (handled by the base) and never
            // start a drag.
            if (ExpansionBoxBounds.Contains(args.Location))
                return;

            if (args.Button == MouseButton.Left)
            {
                // Record the point the mouse went down at so that we can calculate the distance the mouse moved in the mousemove handler.
                _explorerMovedWhileMouseWasDown = false;
                _leftMouseButtonCurrentlyDown = true;
                // Stores the press point relative to the explorer, so later subtracting it from a
                // screen point gives the explorer's new top-left in screen coordinates.
                _pointMouseWentDownAt_ClientCoords = _parentExplorer.PointToClient(Cursor.Position); // Important: can't use args.GlobalLocation here because OnMouseMove only gets called for MouseButton.NoButton during dragging, so we always need to use the latest Cursor position.
            }
        }

        protected override void OnMouseUp(MouseEventArgs args)
        {
            base.OnMouseUp(args);

            if (args.Button == MouseButton.Left)
            {
                _leftMouseButtonCurrentlyDown = false;
                if (_explorerMovedWhileMouseWasDown)
                {
                    _explorerMovedWhileMouseWasDown = false;
                    OnLocationChangedByMouse(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Moves the explorer so the press point stays under the cursor, first clamping the cursor
        /// to the working area of its monitor so the window can't be lost off screen.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs args)
        {
            base.OnMouseMove(args);

            if (_leftMouseButtonCurrentlyDown)
            {
                // Offset the window by the distance this control was moved.
                Point cursorPositionGlobal = Cursor.Position;
                bool constrainedToMonitor = false;

                // Get the area we should constrain the drag to. For now, it's the arealof the monitor the cursor's currently in.
                Screen screen = Screen.FindScreenFromPoint(args.GlobalLocation);
                if (screen != null)
                {
                    Rectangle workingRectGlobal = screen.WorkingArea;

                    // Constrain the horizontal part of the cursor position so the window doesn't shoot off the screen (i.e: into the negative coordinates where it can't be seen or retrieved).
                    if (cursorPositionGlobal.X < workingRectGlobal.X)
                    {
                        cursorPositionGlobal.X = workingRectGlobal.X;
                        constrainedToMonitor = true;
                    }
                    else if (cursorPositionGlobal.X > workingRectGlobal.Right)
                    {
                        cursorPositionGlobal.X = workingRectGlobal.Right;
                        constrainedToMonitor = true;
                    }

                    // Constrain the vertical part of the cursor position so the window doesn't shoot off the screen (i.e: into the negative coordinates where it can't be seen or retrieved).
                    if (cursorPositionGlobal.Y < workingRectGlobal.Y)
                    {
                        cursorPositionGlobal.Y = workingRectGlobal.Y;
                        constrainedToMonitor = true;
                    }
                    else if (cursorPositionGlobal.Y > workingRectGlobal.Bottom)
                    {
                        cursorPositionGlobal.Y = workingRectGlobal.Bottom;
                        constrainedToMonitor = true;
                    }

                }

                // Moves the real cursor back to the clamped point so later moves start from where
                // the window actually stopped.
                if (constrainedToMonitor)
                    Cursor.Position = cursorPositionGlobal;

                // For example, a press at (30, 5) inside the explorer with the cursor at (500,
                // 300) puts the explorer at (470, 295).
                int explorerX = cursorPositionGlobal.X - _pointMouseWentDownAt_ClientCoords.X;
                int explorerY = cursorPositionGlobal.Y - _pointMouseWentDownAt_ClientCoords.Y;

                // This is the relative offset of the Explorer to the Parent Window or Monitor and not just the Delta.
                _parentExplorer.Location = new Point(explorerX, explorerY);
                // Recorded so mouse-up raises LocationChangedByMouse.
                _explorerMovedWhileMouseWasDown = true;
                _parentExplorer.Invalidate();
            }
        }

        protected override void OnSizeChanged(SizeChangedEventArgs args)
        {
            base.OnSizeChanged(args);

            PositionToolBars();
        }

        protected virtual void OnLocationChangedByMouse(EventArgs args)
        {
            if (LocationChangedByMouse != null)
                LocationChangedByMouse(this, args);
        }

        /// <summary>
        /// When inactive, a white copy is drawn one pixel down and right before the gray title,
        /// giving an embossed look.
        /// </summary>
        protected override void DrawText(Graphics graphics)
        {
            if (!_isActive)
            {
                graphics.DrawText(Pens.White, TitleFont, Rectangle.Offset(TextBounds, 1, 1), Text);
            }

            base.DrawText(graphics);
        }

        /// <summary>
        /// Disposes the cached bold font before the base handler runs, because the base re-measures
        /// the text with TitleFont and must get a font built from the new Font.
        /// </summary>
        protected override void OnFontChanged(EventArgs args)
        {
            if (_titleFont != null)
            {
                _titleFont.Dispose();
                _titleFont = null;
            }

            base.OnFontChanged(args);
        }

        #endregion

        #region Private and event handler members

        /// <summary>
        /// Lays out from the right edge: the static toolbar is flush right at a fixed 49 pixels
        /// wide, and the caller toolbar sits directly to its left, sized to fit the space between
        /// the title text and the static toolbar.
        /// </summary>
        private void PositionToolBars()
        {
            Size size = Size;
            Rectangle titleBounds = TextBounds;

            // Static Toolbar (i.e: the one with the pin and close buttons).
            Size staticToolBarSize = _staticToolBar.GetPreferredSize();

            //Updated as the preferred for the Close + Pin buttons was giving issues for Qt4
            int width = 49;
            int height = staticToolBarSize.Height;
            int x = size.Width - width;
            int y = 0;
            _staticToolBar.Bounds = new Rectangle(x, y, width, height);

            // Main ToolBar and Title.
            Size toolBarPreferredSize = _toolBar.GetPreferredSize();
            const int titleImagePadding = 14; // 10 for the icon plus 2 for padding after the image plus 2 for padding after the title.
            // The width passed in is the gap between the title's right edge and the static
            // toolbar, less the icon/padding allowance. For example, x 151 and title right 60 give
            // 77 as the available width.
            width = _toolBar.GetPreferredSize(x - titleBounds.Right - titleImagePadding).Width + 1;
            height = toolBarPreferredSize.Height;
            x = x - width;
            y = 0;
            _toolBar.Bounds = new Rectangle(x, y, width, height);
        }

        private void _parentExplorer_Deactivated(object sender, EventArgs args)
        {
            // Gray title bar when the explorer is not the active dialog, just like the title bar in the real world works.
            _isActive = false;
            TextColor = Utilities.Palette.Gray;
        }

        private void _parentExplorer_Activated(object sender, EventArgs args)
        {
            // Black title bar when the explorer is the active dialog, just like the title bar in the real world works.
            _isActive = true;
            TextColor = Utilities.Palette.Black;
        }

        private void closeButton_Click(object sender, EventArgs args)
        {
            _parentExplorer.Close();
        }

        private void pinButton_Click(object sender, EventArgs args)
        {
            Pinned = !Pinned;
        }

        private void _toolBar_PreferredSizeChanged(object sender, System.EventArgs e)
        {
            PositionToolBars();
        }

        #endregion
    }
}
