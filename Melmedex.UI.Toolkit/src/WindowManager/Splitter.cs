#region Using directives


using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Interfaces;

#endregion

namespace Melmedex.UI.Toolkit.WindowManager
{
    /// <summary>
    /// A splitter divides the left and right or top and bottom windows, in a WindowList.
    /// This provides the ability for the user to resize the two windows.
    /// </summary>
    internal class Splitter : UserControl
    {
        #region Private Variables

        /// <summary>
        /// The position of the mouse, relative to the parent, when the user
        /// starts dragging the splitter bar.
        /// </summary>
        private int _mouseDownLocationRelativeToParentControl;

        /// <summary>
        /// The WindowList that this splitter owns
        /// </summary>
        private WindowList _winList;

        /// <summary>
        /// True if the user has the mouse button down and is moving the splitter
        /// </summary>
        private bool _mouseDown;

        /// <summary>
        /// True if this is a horizontal window list (top and bottom)
        /// </summary>
        private bool _horizontal;

        /// <summary>
        /// The color of the splitter
        /// </summary>
        private Melmedex.Utilities.Color _color;
        public Melmedex.Utilities.Color Color
        {
            get { return _color; }
            set { _color = value; this.Invalidate(); }
        }

        /// <summary>
        /// The style of the splitter
        /// </summary>
        private SplitterStyle _style;

        /// <summary>
        /// the style of the splitter
        /// </summary>
        public SplitterStyle Style 
        {
            get
            {
                return _style;
            }

            set
            {
                _style = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Tracks the precise rounded-integer rectangle of the splitter.
        /// This is required because control positions are integer, yet the
        /// window management computations are floating point.
        /// </summary>
        private Melmedex.UI.Toolkit.Drawing.Rectangle _rect;

        /// <summary>
        /// Whether the control should be visible or not
        /// </summary>
        private bool _visible;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Splitter"/> class.
        /// </summary>
        /// <param name="winList">The win list.</param>
        /// <param name="horizontal">if set to <c>true</c> [horizontal].</param>
        public Splitter( WindowList winList, bool horizontal )
        {
            _winList = winList;
            _horizontal = horizontal;

            if ( _horizontal )
            {
                this.Cursor = Cursors.SplitHorizontal;
            }
            else
            {
                this.Cursor = Cursors.SplitVertical;
            }

            this._color = WindowManager.SplitterColor;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        #region Event Handlers

        /// <summary>
        /// Raises the <see cref="E:Paint"/> event.
        /// </summary>
        /// <param name="args">The <see cref="Melmedex.UI.Toolkit.Drawing.PaintEventArgs"/> instance containing the event data.</param>
        protected override void OnPaint( Melmedex.UI.Toolkit.Drawing.PaintEventArgs args )
        {
            // When the splitter is disabled, Thickness can be smaller than the control, and only a
            // strip of that thickness is filled along the leading edge.
            int th = Thickness;
            Size sz = this.Size;
            
            using ( Melmedex.UI.Toolkit.Drawing.SolidBrush brush = new Melmedex.UI.Toolkit.Drawing.SolidBrush( _color ) )
            {
                if ( _horizontal )
                    args.Graphics.FillRectangle( brush, 0, 0, th, sz.Height );
                else
                    args.Graphics.FillRectangle( brush, 0, 0, sz.Width, th );
            }

            // A flat splitter gets only the fill. Other styles add a lighter line on the leading
            // edge and a darker line on the trailing edge, which gives a bevel.
            if ( _style == SplitterStyle.Flat )
                return;

            using ( Melmedex.UI.Toolkit.Drawing.Pen lightPen = new Melmedex.UI.Toolkit.Drawing.Pen( Melmedex.Utilities.Color.lighter( _color, 0.5f ) ) )
            using ( Melmedex.UI.Toolkit.Drawing.Pen darkPen = new Melmedex.UI.Toolkit.Drawing.Pen( Melmedex.Utilities.Color.darker( _color, 0.5f ) ) )
            {
                if ( _horizontal )
                {
                    args.Graphics.DrawLine( lightPen, 0, 0, 0, sz.Height - 1 );
                    args.Graphics.DrawLine( darkPen, th - 1, 0, th - 1, sz.Height - 1 );
                }
                else
                {
                    args.Graphics.DrawLine( lightPen, 0, 0, sz.Width - 1, 0 );
                    args.Graphics.DrawLine( darkPen, 0, th - 1, sz.Width - 1, th - 1 );
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:MouseDown"/> event.
        /// </summary>
        /// <param name="args">The <see cref="Melmedex.UI.Toolkit.MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseDown( MouseEventArgs args )
        {
            // The flag is static on WindowList, so it is shared by every splitter. setRectangle
            // reads it to decide whether to move the control live while dragging.
            WindowList.IsMovingSplitter = true;
            // The drag position is recorded in the parent's coordinates because the splitter
            // itself moves while it is being dragged.
            _mouseDownLocationRelativeToParentControl = _horizontal ? Parent.PointToClient( Cursor.Position ).X : Parent.PointToClient( Cursor.Position ).Y;
            _mouseDown = true;
        }

        /// <summary>
        /// Raises the <see cref="E:MouseUp"/> event.
        /// </summary>
        /// <param name="args">The <see cref="Melmedex.UI.Toolkit.MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseUp( MouseEventArgs args )
        {
            WindowList.IsMovingSplitter = false;
            _mouseDown = false;
        }

        /// <summary>
        /// Raises the <see cref="E:MouseMove"/> event.
        /// </summary>
        /// <param name="args">The <see cref="Melmedex.UI.Toolkit.MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseMove( MouseEventArgs args )
        {
            // get the mouse position relative to the parent control
            // NOTE: we can't just use args.Location, since that is relative to this control
            Melmedex.UI.Toolkit.Drawing.Point ptParent = this.Parent.PointToClient( Cursor.Position );

            // if user is dragging splitter, then re-draw
            if ( args.Button == MouseButton.Left && _mouseDown == true )
            {
                if ( _horizontal )
                    _winList.requestNewSplitterLocation( this, ptParent.X );
                else
                    _winList.requestNewSplitterLocation( this, ptParent.Y );
            }
        }

        #endregion

        #region Internal Operations/Properties

        /// <summary>
        /// Returns the thickness; which is the Width, for horizontal splitters, and the Height for vertical splitters
        /// </summary>
        internal int Thickness
        {
            get
            {
                // An enabled splitter is always 6 pixels thick. A disabled one is 1 pixel thick
                // when a visible neighbour on either side is a non-client pane, and 2 pixels
                // otherwise.
                if ( _enabled )
                    return DefaultThickness;
                else if ( _winList.FindLHSVisibleWindow( this ) is Window &&
                    ( ( Window ) _winList.FindLHSVisibleWindow( this ) ).Pane.IsNonClientPane )
                    return 1;
                else if ( _winList.FindRHSVisibleWindow( this ) is Window &&
                    ( ( Window ) _winList.FindRHSVisibleWindow( this ) ).Pane.IsNonClientPane )
                    return 1;
                else
                    return 2;
            }
        }

        /// <summary>
        /// The default thickness of a splitter.
        /// </summary>
        internal static int DefaultThickness
        {
            get { return 6; }
        }

        /// <summary>
        /// Sets the rectangle of this splitter.
        /// </summary>
        /// <param name="x">The x position to move the splitter to.</param>
        /// <param name="y">The y position to move the splitter to.</param>
        /// <param name="width">The width for the resulting splitter.</param>
        /// <param name="height">The height for the resulting splitter.</param>
        public void setRectangle( int x, int y, int width, int height )
        {

            //  is there a window to the right, or is this a last window
            IWindow rhsWin = _winList.FindRHSVisibleWindow( this );

            // The caller's position and size along the list's cross axis are overridden, so the
            // splitter always spans the full width or height of the list. The trailing branch
            // works out to the list origin as well, because the extent equals the list's size.
            if ( _winList.IsVertical )
            {
                width = _winList.Width;

                // if the splitter is below the last window, put it at the bottom
                if ( rhsWin == null )
                {
                    // position at the end of the window
                    x = _winList.X + _winList.Width - width;
                }
                else
                {
                    x = _winList.X;
                }
            }
            else
            {
                height = _winList.Height;

                // if the splitter is to the right of the last window, put it at the farthest extent
                if ( rhsWin == null )
                {
                    // position at the end of the window
                    y = _winList.Y + _winList.Height - height;
                }
                else
                {
                    y = _winList.Y;
                }
            }

            // The rectangle is stored even when the control is not moved, so X, Y, RectWidth and
            // RectHeight always reflect the latest layout. UpdateControl applies it later.
            _rect = new Melmedex.UI.Toolkit.Drawing.Rectangle( x, y, width, height );

            // During a temporal sub-layout switch the control is left untouched, and only the
            // stored rectangle changes.
            if ( !Layout.DuringTemporalSubLayoutSwitch )
            {
                // While a splitter is being dragged, a visible control is moved at once and
                // brought in front of the panes. Otherwise only its size changes, and the location
                // waits for UpdateControl.
                if ( WindowList.IsMovingSplitter && this.InternalUserControl.Visible )
                {
                    this.InternalUserControl.Bounds = new Melmedex.UI.Toolkit.Drawing.Rectangle( x, y, width, height );
                    this.InternalUserControl.BringToFront();
                    if ( Layout.EnableControlUpdate )
                        this.InternalUserControl.Refresh();
                }
                else
                {
                    this.InternalUserControl.Bounds = new Melmedex.UI.Toolkit.Drawing.Rectangle( this.InternalUserControl.Bounds.X, this.InternalUserControl.Bounds.Y, width, height );
                }
            }
        }
        /// <summary>
        /// The x location of the splitter
        /// </summary>
        public int X { get { return _rect.X; } }

        /// <summary>
        /// The y location of the splitter
        /// </summary>
        public int Y { get { return _rect.Y; } }

        /// <summary>
        /// The width of the splitter
        /// </summary>
        public int RectWidth { get { return _rect.Width; } }

        /// <summary>
        /// The height of the splitter
        /// </summary>
        public int RectHeight { get { return _rect.Height; } }

        #endregion

        #region Public Operations/Properties

        private bool _parentEnabled = true;

        /// <summary>
        /// Set external outside the class for enabling / disabling the control
        /// </summary>
        public bool ParentEnabled
        {
            get
            {
                return _parentEnabled;
            }

            set
            {
                _parentEnabled = value;
                // The underlying control is enabled only when both this flag and the splitter's
                // own enabled state are true.
                InternalControl.Enabled = _enabled && value;
            }
        }

        private bool _enabled = true;

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }

            // Changing the enabled state changes Thickness, so the owning list is laid out again
            // at its current bounds. Setting the same value again does nothing.
            set
            {
                // redo the layout if the enabled state of the splitter changes
                if ( _enabled != value )
                {
                    _enabled = value;
                    base.Enabled = value;
                    _winList.setRectangle( _winList.X, _winList.Y, _winList.Width, _winList.Height );
                }

            }
        }

        /// <summary>
        /// Whether the control should be visible or not
        /// </summary>
        public override bool Visible
        {
            // Visible only records the wanted state. The base control's visibility changes in
            // UpdateControl, and only when control updates are enabled.
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        /// <summary>
        /// update the position of the control, based on the current rectangle
        /// </summary>
        public void UpdateControl()
        {

            if ( Layout.EnableControlUpdate )
            {
                this.InternalUserControl.Bounds = new Melmedex.UI.Toolkit.Drawing.Rectangle( _rect.X, _rect.Y, _rect.Width, _rect.Height );
                base.Visible = _visible;
            }
        }
        #endregion
    }
}
