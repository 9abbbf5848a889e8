using System;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Contains the appearance, behavior and layout for an item in a <see cref="PaletteTab"/>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A PaletteItem by default is a 28x28 pixel icon, depending on the parent <see cref="PaletteTab.Style"/>
    /// it can instead be drawn as list item or as a larger 70x100 (height/width) icon.
    /// </para>
    /// <para>
    /// The <see cref="Image"/> property can be assigned to an <see cref="Image"/>,  which
    /// is rendered in the place of a Palette Item icon. An item must have either an Image for the icon or
    /// non-null string <see cref="PaletteItem.Text"/>
    /// </para>
    /// <para>
    /// A parent <see cref="PaletteTab"/> rendered in small icon mode can hold arbitrary
    /// number of PaletteItems and can be scrolled horizontally to view all PaletteItems.
    /// </para>
    /// <para>
    /// If the available parent <see cref="PaletteTab"/> container is smaller than the
    /// minimum size required to display the full icon (28x28 pixels) then the palette will
    /// be clipped.
    /// </para>
    /// <para>
    /// If the size of container/control is too small to fully render a palette then it
    /// will be clipped. A scroll bar will appear at bottom of the Palette Control
    /// to allow you to view all tabs or navigate between expanded tabs.
    /// </para>
    /// </remarks>
    public class PaletteItem : IDisposable
    {
        // item properties
        private PaletteTab _parentTab;
        private string _text;
        private bool _enabled;
        private bool _visible;
        private string _toolTipText;
        private object _tag;
        private Image _image;

        // internal state management
        private bool _selected;
        private bool _highlighted;

        // rendering properties
        private Rectangle _bounds;
        private Rectangle _overlayBounds;
        private Font _font;

        private Color _selectionColor;
        private Color _selectionOutlineColor;
        private Color _highlightColor;
        private Color _highlightOutlineColor;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteItem"/> class.
        /// </summary>
        public PaletteItem()
        {
            _text = String.Empty;
            _enabled = true;
            _visible = true;
            _toolTipText = String.Empty;
            _font = Theme.ControlFont;

            // Overlay colours take four components; the fill colours use low values (25, 45) in
            // one slot and the outlines 255, so the shaded fill lets the icon show through while
            // the outline stays solid.
            _selectionColor = new Color(0, 100, 200, 25);
            _selectionOutlineColor = new Color(0, 50, 255, 255);
            _highlightColor = new Color(0, 50, 200, 45);
            _highlightOutlineColor = new Color(0, 0, 255, 255);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteItem"/> class with text.
        /// </summary>
        /// <param name="text">A string for item <see cref="PaletteItem.Text"/>.</param>
        public PaletteItem(string text)
            : this()
        {
            // Unlike ToolTipText, a null text is stored as given; the parent tab is not yet set
            // here, so no dirty marking happens.
            _text = text;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text caption for  the item.
        /// </summary>
        /// <value>The default value is string.Empty.</value>
        public string Text
        {
            get { return _text; }
            set
            {
                if (Text != value)
                {
                    _text = value;
                    // A caption change only needs a redraw; the item's size depends on Font and
                    // style, never on the text.
                    MarkParentTabDirty(false);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="PaletteItem"/> can be selected.
        /// </summary>
        /// <value>The default value is true.</value>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (Enabled != value)
                {
                    _enabled = value;
                    MarkParentTabDirty(false);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="PaletteItem"/> is displayed.
        /// </summary>
        /// <value>The default value is true.</value>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (Visible != value)
                {
                    _visible = value;
                    // Visibility changes which items take up space, so item locations must be
                    // recalculated, not just repainted.
                    MarkParentTabDirty(true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the text that is displayed when the mouse pointer hovers over the <see cref="PaletteItem"/>.
        /// </summary>
        /// <value>The default value is string.Empty.</value>
        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                // Null is normalised to an empty string, so the getter never returns null.
                if (value == null) value = String.Empty;

                // Tooltip text is not drawn, so changing it marks nothing dirty.
                if (value != ToolTipText)
                {
                    _toolTipText = value;
                }
            }
        }

        /// <summary>
        /// Stores an <see cref="Object"/> associated with this <see cref="PaletteItem"/>.
        /// </summary>
        /// <value>The default value is null.</value>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Gets or sets an <see cref="Image"/> associated with the <see cref="PaletteItem"/>.
        /// </summary>
        /// <value>An <see cref="Image"/> assigned to the item, e.g. 28x28. Default value is null.</value>
        public Image Image
        {
            get { return _image; }
            set
            {
                if (value != Image)
                {
                    _image = value;
                    MarkParentTabDirty(false);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Font"/> used by the <see cref="PaletteItem"/>.
        /// </summary>
        /// <value>The default value is <see cref="Theme.ControlFont"/>.</value>
        public Font Font
        {
            get { return _font; }
            set
            {
                if (value != Font)
                {
                    _font = value;
                    // A font change can alter list-style row height (Font.Height + 2), so
                    // locations must be recalculated.
                    MarkParentTabDirty(true);
                }
            }
        }

        /// <summary>
        /// Gets the control-relative bounds of this <see cref="PaletteItem"/>.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                RectangleF bounds = this.WorldBounds;
                // Needs a parent tab with a parent palette; an unparented item throws here rather
                // than returning empty bounds.
                bounds = ParentTab.ParentPalette.WorldConverter.TransformFromWorldRect(bounds);

                // Truncate drops fractions toward zero, so a world rect at 10.7 maps to 10 rather
                // than rounding to 11.
                return Rectangle.Truncate(bounds);
            }
        }

        /// <summary>
        /// Gets the index of this PaletteItem in the parent tab's <see cref="PaletteItemCollection"/>.
        /// </summary>
        public int Index
        {
            get
            {
                if (ParentTab == null)
                {
                    // -1 matches the "not found" result of IndexOf, so callers can treat
                    // unparented and absent alike.
                    return -1;
                }

                return ParentTab.Items.IndexOf(this);
            }
        }

        /// <summary>
        /// Gets the <see cref="PaletteTab"/> that contains this <see cref="PaletteItem"/>.
        /// </summary>
        public PaletteTab ParentTab
        {
            get { return _parentTab; }
            internal set
            {
                if (value != ParentTab)
                {
                    _parentTab = value;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Simulates a selection of the <see cref="PaletteItem"/>.
        /// </summary>
        public void Select()
        {
            if (ParentTab != null && ParentTab.ParentPalette != null)
            {
                ParentTab.ParentPalette.SelectedItem = this;
            }
        }

        /// <summary>
        /// Simulates a mouse Click event on the <see cref="PaletteItem"/>.
        /// </summary>
        public void Click()
        {
            // Without a palette there is nowhere to raise the event, so the call does nothing.
            if (ParentTab == null || ParentTab.ParentPalette == null) return;

            // The tab is expanded and scrolled first so the item is laid out and in view before
            // selecting and before its position is read for the event.
            if (!ParentTab.Expanded)
            {
                ParentTab.Expanded = true;
            }

            ParentTab.ParentPalette.ScrollToItem(this);

            // Selection is set only when it changes, so repeated clicks on the selected item do
            // not select it again.
            if (!Selected)
            {
                Select();
            }

            // The event reports the centre of the control-relative Bounds as the click point, e.g. bounds at
            // (10,20) sized 28x28 give (24,34).
            Point pointControl = Bounds.CenterPoint;
            Point pointGlobal = ParentTab.ParentPalette.PointToGlobal(pointControl);
            ParentTab.ParentPalette.InternalRaiseItemMouseClick(new MouseEventArgs(MouseButton.Left, pointControl.X, pointControl.Y, pointGlobal.X, pointGlobal.Y, Keys.None));
        }

        /// <summary>
        /// Simulates a mouse DoubleClick event on the <see cref="PaletteItem"/>.
        /// </summary>
        public void DoubleClick()
        {
            // Same sequence as Click, ending in the double-click event instead.
            if (ParentTab == null || ParentTab.ParentPalette == null) return;

            if (!ParentTab.Expanded)
            {
                ParentTab.Expanded = true;
            }

            ParentTab.ParentPalette.ScrollToItem(this);

            if (!Selected)
            {
                Select();
            }

            Point pointControl = Bounds.CenterPoint;
            Point pointGlobal = ParentTab.ParentPalette.PointToGlobal(pointControl);
            ParentTab.ParentPalette.InternalRaiseItemMouseDoubleClick(new MouseEventArgs(MouseButton.Left, pointControl.X, pointControl.Y, pointGlobal.X, pointGlobal.Y, Keys.None));
        }

        /// <summary>
        /// Releases the resources used by the <see cref="PaletteItem"/>.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PaletteItem"/> is selected.
        /// </summary>
        /// <value>The default value is false.</value>
        internal bool Selected
        {
            get { return _selected; }
            set
            {
                if (value != Selected)
                {
                    _selected = value;
                    // Selection changes the drawn overlay but not layout, so only a redraw is
                    // requested.
                    MarkParentTabDirty(false);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PaletteItem"/> is highlighted.
        /// </summary>
        /// <value>The default value is false.</value>
        internal bool Highlighted
        {
            get { return _highlighted; }
            set
            {
                if (value != Highlighted)
                {
                    // Highlighting does not mark the tab dirty; whoever sets it must trigger the
                    // repaint.
                    _highlighted = value;
                }
            }
        }
        #endregion

        #region Protected Members

        /// <summary>
        /// Gets the bounds of this item.
        /// </summary>
        protected internal virtual Rectangle WorldBounds
        {
            get { return _bounds; }
        }

        /// <summary>
        /// Requires ParentTab to be set; the style chosen decides both _bounds and _overlayBounds,
        /// and the new bounds are returned for the caller's layout.
        /// </summary>
        protected internal virtual Rectangle SetLocation(Point location)
        {
            switch (_parentTab.Style)
            {
                case PaletteTabStyle.SmallIcon:
                    CalculateBounds_SmallIconStyle(location);
                    break;
                case PaletteTabStyle.LargeIcon:
                    CalculateBounds_LargeIconStyle(location);
                    break;
                default:
                    CalculateBounds_ListStyle(location);
                    break;
            }
            return _bounds;
        }

        /// <summary>
        /// Returns a value reflecting if the a visible item is at the specifed point.
        /// </summary>
        /// <param name="point">The point to check on.</param>
        /// <returns>True if the item is at the specified point and visible, otherwise false.</returns>
        internal bool HitDetect(PointF point)
        {
            // Comparisons are strict, so a point exactly on an edge is a miss; hidden items never
            // match.
            if (this.Visible && point.X > _bounds.Location.X && point.X < _bounds.BottomRightPoint.X && point.Y > _bounds.Location.Y && point.Y < _bounds.BottomRightPoint.Y)
            {
                return true;
            }
            return false;
        }

        #region Drawing Methods
        /// <summary>
        /// Renders this item.
        /// </summary>
        /// <param name="graphics">The graphics to draw the item on.</param>
        protected internal virtual void DrawItem(Graphics graphics)
        {
            switch (_parentTab.Style)
            {
                case PaletteTabStyle.SmallIcon:
                    DrawItem_SmallIconStyle(graphics);
                    break;
                case PaletteTabStyle.LargeIcon:
                    DrawItem_LargeIconStyle(graphics);
                    break;
                default:
                    DrawItem_ListStyle(graphics);
                    break;
            }

            // Selection overlay is drawn before highlight, so when both apply the highlight sits
            // on top.
            if (_selected)
            {
                DrawSelectedOverlay(graphics);
            }

            if (_highlighted)
            {
                DrawHighlightedOverlay(graphics);
            }
        }
        #endregion

        #region Internal State Change Handling
        internal void ProcessPaletteTabExpanded()
        {
            OnPaletteTabExpanded();
        }

        internal void ProcessPaletteTabCollapsed()
        {
            OnPaletteTabCollapsed();
        }

        protected virtual void OnPaletteTabExpanded()
        {
        }

        protected virtual void OnPaletteTabCollapsed()
        {
        }

        /// <summary>
        /// Marks the parent tab layout as being in need of a redraw.
        /// Nothing happens if the item is not associated with a tab.
        /// </summary>
        /// <param name="locationsNeedRecalculated">
        /// Infrequently used flag to indicate whether item locations will need recalculated, impacts performance.
        /// </param>
        protected void MarkParentTabDirty(bool locationsNeedRecalculated)
        {
            if (this.ParentTab != null)
            {
                ParentTab.MarkTabDirty(locationsNeedRecalculated);
            }
        }
        #endregion

        #endregion

        #region Private Members

        #region Methods

        #region List Style Rendering Methods

        private void CalculateBounds_ListStyle(Point location)
        {
            // Row height is the font height plus two pixels, never below 18: a 12-pixel font gives
            // 18, a 20-pixel font gives 22.
            int height = Font.Height + 2;
            if (height < 18)
            {
                height = 18;
            }

            // List rows span the full tab width, unlike the fixed icon sizes.
            Size size = new Size(_parentTab.Bounds.Width, height);
            _bounds = new Rectangle(location, size);
            // The overlay is inset 4 pixels horizontally and 2 vertically, so a 200x18 row gets a
            // 192x14 overlay.
            _overlayBounds = Rectangle.Inflate(_bounds, -4, -2);
        }

        private void DrawItem_ListStyle(Graphics graphics)
        {
            DrawText_ListStyle(graphics);
            if (_image != null)
            {
                DrawImage_ListStyle(graphics);
            }
            else
            {
                DrawDefaultIcon_ListStyle(graphics);
            }
        }

        private void DrawText_ListStyle(Graphics graphics)
        {
            Pen textPen;
            if (Enabled)
            {
                textPen = new Pen(Utilities.Palette.Black);
            }
            else
            {
                textPen = new Pen(Utilities.Palette.LightGray);
            }

            // Text starts 28 pixels in, past the 16-pixel icon drawn at x offset 7.
            int imageTextOffset = 28;
            int width = _bounds.Width - (imageTextOffset + 1);
            int height = _bounds.Height - 2;
            Point p3 = Point.Offset(_bounds.Location, imageTextOffset, 1);
            Rectangle textBounds = new Rectangle(p3, new Size(width, height));

            // Clipping keeps long captions from spilling past the row; the clip is reset so later
            // drawing is unaffected.
            graphics.SetClip(textBounds);
            graphics.DrawText(textPen, _font, textBounds.Location, _text);
            graphics.ResetClip();

            textPen.Dispose();
        }

        private void DrawImage_ListStyle(Graphics g)
        {
            // Centres the 16-pixel icon vertically: an 18-pixel row gives (18 - 16) / 2 = 1.
            int deltaY = (_bounds.Height - 16) / 2;
            Point p5 = Point.Offset(_bounds.Location, 7, deltaY);
            Size s5 = new Size(16, 16);
            if (Enabled)
            {
                g.DrawImage(_image, new Rectangle(p5, s5));
            }
            else
            {
                g.DrawImageInGrayScale(_image, new Rectangle(p5, s5));
            }
        }

        private void DrawDefaultIcon_ListStyle(Graphics graphics)
        {
            int deltaY = (_bounds.Height - 16) / 2;
            Point p5 = Point.Offset(_bounds.Location, 7, deltaY);
            DrawDefaultIcon16x16(graphics, p5);
        }

        #endregion

        #region Small Icon Style Rendering Methods

        private void CalculateBounds_SmallIconStyle(Point pItemLocation)
        {
            Size s = new Size(28, 28);
            _bounds = new Rectangle(pItemLocation, s);
            // A 28x28 cell gets a 24x24 overlay.
            _overlayBounds = Rectangle.Inflate(_bounds, -2, -2);
        }

        private void DrawItem_SmallIconStyle(Graphics g)
        {
            if (_image != null)
            {
                DrawImage_SmallIconStyle(g);
            }
            else
            {
                DrawDefaultIcon_SmallIconStyle(g);
            }
        }

        private void DrawImage_SmallIconStyle(Graphics g)
        {
            // Offset 6 centres the 16x16 icon in the 28x28 cell: (28 - 16) / 2 = 6.
            Point location16x16 = Point.Offset(_bounds.Location, 6, 6);
            Size dimensions16x16 = new Size(16, 16);
            if (Enabled)
            {
                g.DrawImage(_image, new Rectangle(location16x16, dimensions16x16));
            }
            else
            {
                g.DrawImageInGrayScale(_image, new Rectangle(location16x16, dimensions16x16));
            }
        }

        private void DrawDefaultIcon_SmallIconStyle(Graphics g)
        {
            Point location16x16 = Point.Offset(_bounds.Location, 6, 6);
            DrawDefaultIcon16x16(g, location16x16);
        }

        #endregion

        #region Large Icon Style Drawing Methods

        private void CalculateBounds_LargeIconStyle(Point location)
        {
            // Size takes width then height, so the large cell is 100 wide and 70 high.
            Size s = new Size(100, 70);
            _bounds = new Rectangle(location, s);
            _overlayBounds = Rectangle.Inflate(_bounds, -2, -2);
        }

        private void DrawItem_LargeIconStyle(Graphics g)
        {
            DrawText_LargeIconStyle(g);
            if (_image != null)
            {
                DrawImage_LargeIconStyle(g);
            }
            else
            {
                DrawDefaultIcon_LargeIconStyle(g);
            }
        }

        private void DrawText_LargeIconStyle(Graphics g)
        {
            Pen msb1;

            if (Enabled)
            {
                msb1 = new Pen(Utilities.Palette.Black);
            }
            else
            {
                msb1 = new Pen(Utilities.Palette.LightGray);
            }

            // Text occupies the lower band, 3 to 97 across and 36 to 70 down, below the icon.
            Point p3 = Point.Offset(_bounds.Location, 3, 36);
            Size s3 = new Size(94, 34);
            Rectangle r3 = new Rectangle(p3, s3);
            g.DrawText(msb1, _font, r3, this._text);

            msb1.Dispose();
        }

        private void DrawImage_LargeIconStyle(Graphics g)
        {
            // Offset 34 centres the 32-pixel icon across the 100-pixel cell: (100 - 32) / 2 = 34.
            Point p5 = Point.Offset(_bounds.Location, 34, 5);
            Size s5 = new Size(32, 32);
            if (Enabled)
            {
                g.DrawImage(_image, new Rectangle(p5, s5));
            }
            else
            {
                g.DrawImageInGrayScale(_image, new Rectangle(p5, s5));
            }
        }

        private void DrawDefaultIcon_LargeIconStyle(Graphics g)
        {
            Point p5 = Point.Offset(_bounds.Location, 34, 5);
            DrawDefaultIcon32x32(g, p5);
        }
        #endregion

        private void DrawDefaultIcon16x16(Graphics g, Point p)
        {
            // The darker rectangle sits one pixel right of and one pixel above the white one, so
            // it shows along the right and top edges.
            Point p1 = Point.Offset(p, 3, 2);
            Point p2 = Point.Offset(p, 2, 3);
            Size s1 = new Size(11, 11);
            Size s2 = new Size(10, 10);

            Rectangle r1 = new Rectangle(p1, s1);
            Rectangle r2 = new Rectangle(p2, s2);

            SolidBrush wb1;
            if (Enabled)
            {
                wb1 = new SolidBrush(Utilities.Palette.Black);
            }
            else
            {
                wb1 = new SolidBrush(Utilities.Palette.LightGray);
            }
            SolidBrush wb2 = new SolidBrush(Utilities.Palette.White);

            g.FillRectangle(wb1, r1);
            g.FillRectangle(wb2, r2);
            g.DrawRectangle(Pens.Black, r2);

            wb1.Dispose();
            wb2.Dispose();
        }

        private void DrawDefaultIcon32x32(Graphics g, Point p)
        {
            Point p1 = Point.Offset(p, 7, 4);
            Point p2 = Point.Offset(p, 5, 6);
            Size s1 = new Size(21, 21);
            Size s2 = new Size(20, 20);

            Rectangle r1 = new Rectangle(p1, s1);
            Rectangle r2 = new Rectangle(p2, s2);

            Brush wb1;
            if (Enabled)
            {
                wb1 = new SolidBrush(Utilities.Palette.Black);
            }
            else
            {
                wb1 = new SolidBrush(Utilities.Palette.LightGray);
            }
            Brush wb2 = new SolidBrush(Utilities.Palette.White);

            g.FillRectangle(wb1, r1);
            g.FillRectangle(wb2, r2);
            g.DrawRectangle(Pens.Black, r2);
            // These two lines join matching corners of the two rectangles.
            g.DrawLine(Pens.Black, r2.Left, r2.Top, r1.X, r1.Top);
            g.DrawLine(Pens.Black, r2.Right, r2.Bottom, r1.Right - 1, r1.Bottom - 1);

            wb1.Dispose();
            wb2.Dispose();
        }

        private void DrawSelectedOverlay(Graphics graphics)
        {
            SolidBrush hiliteFill = new SolidBrush(_selectionColor);
            Pen hiliteOutline = new Pen(_selectionOutlineColor);

            graphics.FillRectangle(hiliteFill, _overlayBounds);
            graphics.DrawRectangle(hiliteOutline, _overlayBounds);

            hiliteFill.Dispose();
            hiliteOutline.Dispose();
        }

        private void DrawHighlightedOverlay(Graphics graphics)
        {
            SolidBrush hiliteFill = new SolidBrush(_highlightColor);
            Pen hiliteOutline = new Pen(_highlightOutlineColor);

            graphics.FillRectangle(hiliteFill, _overlayBounds);
            graphics.DrawRectangle(hiliteOutline, _overlayBounds);

            hiliteFill.Dispose();
            hiliteOutline.Dispose();
        }

        #endregion

        #endregion        
    }
}
