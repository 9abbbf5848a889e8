using System;

using Color = Melmedex.Utilities.Color;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A collapsible group of palette items with a shaded header; it only lays out and draws its
    /// items while expanded, and it only reaches its palette through ParentPalette, so a tab not
    /// yet added to a collection never relayouts or repaints anything.
    /// </summary>
    public class PaletteTab : IDisposable
    {
        #region Public methods

        /// <summary>
        /// Constructs the pallet tab.
        /// </summary>
        public PaletteTab()
        {
            _text = string.Empty;
            _items = new PaletteItemCollection(this);
            _blackPen = new Melmedex.UI.Toolkit.Drawing.Pen(Melmedex.Utilities.Palette.Black);
            _foreColor = Melmedex.Utilities.Palette.Black;
            _darkerGradColor = new Color(118, 118, 118);
            _borderColor = Melmedex.Utilities.Palette.Black;
            // The lighter gradient colour is always derived from the darker one, so it must be
            // recalculated after _darkerGradColor is set here and in BackColor.
            CalculateLighterGradientColor();
        }

        /// <summary>
        /// Constructs the pallet tab using given label.
        /// </summary>
        public PaletteTab(string text) : this()
        {
            // The text is assigned directly instead of through Text because the tab has no parent
            // yet, so there is nothing to mark dirty.
            _text = text;
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                if (value != Text)
                {
                    _text = value;
                    // Text only changes what is drawn inside the fixed-height header, so a repaint
                    // is enough and no relayout is asked for.
                    MarkTabDirty(false);
                }
            }
        }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        public Melmedex.UI.Toolkit.Drawing.Font Font
        {
            get
            {
                // A null _font means "inherit": the palette's font is used when there is one,
                // otherwise the theme control font, so the header height follows whichever
                // applies.
                if (_font == null)
                {
                    if (ParentPalette != null)
                        return ParentPalette.Font;
                    return Melmedex.UI.Toolkit.Theme.ControlFont;
                }
                return _font;
            }
            set
            {
                if (value != Font)
                {
                    _font = value;
                    // The font sets the header height in CalculateHeaderBounds, so this and every
                    // later tab must be relaid out.
                    MarkTabDirty(true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the pallet tab style.
        /// </summary>
        public PaletteTabStyle Style
        {
            get { return _style; }
            set
            {
                if (value != Style)
                {
                    _style = value;
                    MarkTabDirty(true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the back ground color.
        /// </summary>
        public Color BackColor
        {
            // BackColor is the darker end of the header gradient; the lighter end is always
            // derived from it.
            get { return _darkerGradColor; }
            set
            {
                if (value != _darkerGradColor)
                {
                    _darkerGradColor = value;
                    // The lighter colour is derived from this one, so it is recomputed before the
                    // repaint that uses both.
                    CalculateLighterGradientColor();
                    MarkTabDirty(false);
                }
            }
        }

        /// <summary>
        /// Gets or sets the fore color for the palette tab.
        /// </summary>
        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                if (value != _foreColor)
                {
                    _foreColor = value;
                    MarkTabDirty(false);
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color for the palette tab.
        /// </summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                if (value != BorderColor)
                {
                    _borderColor = value;
                    MarkTabDirty(false);
                }
            }
        }

        /// <summary>
        /// Gets the children items.
        /// </summary>
        public PaletteItemCollection Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Gets or sets whether the tab has been expanded form a collapsed state
        /// or vice versa.
        /// </summary>
        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                if (value != Expanded)
                {
                    // Update the tab state.
                    _expanded = value;
                    // Make sure items are correctly positioned
                    if (ParentPalette != null)
                        ParentPalette.Tabs.SetLocations(Index);

                    foreach (PaletteItem item in Items)
                    {
                        if (_expanded)
                            item.ProcessPaletteTabExpanded();
                        else
                            item.ProcessPaletteTabCollapsed();
                    }

                    // This relayouts a second time on purpose: a hosted item may change its own
                    // size while handling the expand notice, and the tabs below must move with it.
                    MarkTabDirty(true);
                }
            }
        }

        /// <summary>
        /// Gets the index of this pallet tab.
        /// </summary>
        public int Index
        {
            get
            {
                if (ParentPalette == null)
                    return -1;
                // Returns -1 when the tab is not in its palette's collection; SetLocations and
                // MarkTabDirty then do nothing with that value.
                return ParentPalette.Tabs.IndexOf(this);
            }
        }

        /// <summary>
        /// Rectangle that defines this tab's bounds in world coordinates.
        /// For example, if the <see cref="Palette"/> this tab belongs to is
        /// being scrolled using the ScrollBar; this tab's WorldBounds will
        /// remain constant while its screen bounds will change based on the
        /// position of the scrollbar.
        /// </summary>
        public Melmedex.UI.Toolkit.Drawing.Rectangle Bounds
        {
            get { return _bounds; }
        }

        /// <summary>
        /// Rectangle that defines this tab's header bounds in world coordinates.
        /// For example, if the <see cref="Palette"/> this tab belongs to is
        /// being scrolled using the ScrollBar; this tab's header WorldBounds will
        /// remain constant while its header screen bounds will change based on the
        /// position of the scrollbar.
        /// </summary>
        public Melmedex.UI.Toolkit.Drawing.Rectangle HeaderBounds
        {
            get { return _headerBounds; }
        }

        /// <summary>
        /// The tab owns its items, its pen and any font set directly on it; an inherited font is
        /// never disposed here, because _font stays null for it.
        /// </summary>
        public void Dispose()
        {
            Items.Dispose();
            _blackPen.Dispose();
            if (_font != null)
                _font.Dispose();
        }

        #endregion

        #region Private Members

        private Palette _parentPalette;
        private string _text;
        private object _tag;
        private PaletteTabStyle _style;
        private PaletteItemCollection _items;
        private bool _expanded;
        private Melmedex.UI.Toolkit.Drawing.Rectangle _bounds;
        private Melmedex.UI.Toolkit.Drawing.Rectangle _headerBounds;
        private Melmedex.UI.Toolkit.Drawing.Rectangle _expansionBoxBounds;
        private Melmedex.UI.Toolkit.Drawing.Pen _blackPen;
        /// <summary>
        /// Only Top and Bottom are used, both for the header height; with 0 and 4 a font 13 high
        /// gives a header 17 high.
        /// </summary>
        private Padding _padding = new Padding(0, 0, 4, 4);
        private Melmedex.UI.Toolkit.Drawing.Font _font;
        private Color _foreColor;
        private Color _darkerGradColor;
        private Color _lighterGradColor;
        private Color _borderColor;

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the parent palette of this tab.
        /// <note type="internal">
        /// DO NOT expose this to the user.
        /// </note>
        /// </summary>
        internal Palette ParentPalette
        {
            get { return _parentPalette; }
            set
            {
                if (value != ParentPalette)
                    _parentPalette = value; // no need to get fancy about this
            }
        }

        /// <summary>
        /// Sets the bounds on the tab and sets the location of its items.
        /// Also calculates the text in its header.
        /// </summary>
        internal Melmedex.UI.Toolkit.Drawing.Rectangle SetLocation(Melmedex.UI.Toolkit.Drawing.Point location)
        {
            // Calculate header bounds
            CalculateHeaderBounds(location);
            if (Expanded)
            {
                PaletteItem previousItem = null;
                foreach (PaletteItem item in Items)
                {
                    if (item.Visible)
                    {
                        // Items are placed in order, each one relative to the last visible one;
                        // hidden items take no space and are not passed on as the previous item.
                        Melmedex.UI.Toolkit.Drawing.Point nextItemLocation = CalculateNextItemLocation(previousItem);
                        Melmedex.UI.Toolkit.Drawing.Rectangle rect = item.SetLocation(nextItemLocation);

                        // Reset the bounds to the union of the current item's bounds.
                        _bounds = Melmedex.UI.Toolkit.Drawing.Rectangle.Union(_bounds, rect);
                        previousItem = item;
                    }
                }
            }
            return _bounds;
        }

        /// <summary>
        /// Draws the header, background, item locations. In that order.
        /// All Drawing of items should be done here.
        /// </summary>
        internal void DrawTab(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
        {
            DrawHeader(args.Graphics);
            if (_expanded)
            {
                DrawItems(args);
            }
        }

        /// <summary>
        /// Tests are strict, so points exactly on an edge count as a miss. The expansion box bounds
        /// are only set while drawing, so before the first paint only Header, Item or None can come
        /// back.
        /// </summary>
        internal PaletteHitResult HitDetect(Melmedex.UI.Toolkit.Drawing.PointF point)
        {
            if ((point.X > _bounds.Location.X)
                && (point.X < _bounds.BottomRightPoint.X)
                && (point.Y > _bounds.Location.Y)
                && (point.Y < _bounds.BottomRightPoint.Y))
            {
                if ((point.X > _headerBounds.Location.X)
                    && (point.X < _headerBounds.BottomRightPoint.X)
                    && (point.Y > _headerBounds.Location.Y)
                    && (point.Y < _headerBounds.BottomRightPoint.Y))
                {
                    if ((point.X > _expansionBoxBounds.Location.X)
                        && (point.X < _expansionBoxBounds.BottomRightPoint.X)
                        && (point.Y > _expansionBoxBounds.Location.Y)
                        && (point.Y < _expansionBoxBounds.BottomRightPoint.Y))
                    {
                        return PaletteHitResult.ExpansionBox;
                    }
                    return PaletteHitResult.Header;
                }
                // Anywhere inside the tab bounds but below the header counts as an item area, even
                // a gap between items.
                return PaletteHitResult.Item;
            }
            return PaletteHitResult.None;
        }

        /// <summary>
        /// Marks the palette containing this tab 'dirty' by requesting it to
        /// reposition this tabs children if <see cref="locationsNeedRecalculated"/>
        /// is true. Also, invalidating the palette's screen bounds;
        /// </summary>
        internal void MarkTabDirty(bool locationsNeedRecalculated)
        {
            // A tab that is not in a palette has nothing to lay out or invalidate, so changes to
            // it are only stored.
            if (ParentPalette == null)
                return;

            // Layout starts at this tab because tabs above it keep their positions, and every tab
            // below is shifted from this tab's new bottom.
            if (locationsNeedRecalculated)
                ParentPalette.Tabs.SetLocations(Index);

            ParentPalette.Invalidate();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Consolidates all of the header drawing calls.
        /// </summary>
        private void DrawHeader(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            // A collapsed or very narrow palette can clamp the header width to zero; nothing is
            // drawn then.
            if ((_headerBounds.Width <= 0) || (_headerBounds.Height <= 0))
                return;

            // Currently, visual style is always light source from top.
            DrawBackground_LightSourceFromTop(graphics);
            DrawBorder(graphics);
            // The text and the expansion box are clipped 2 pixels inside the header so they never
            // paint over the border line.
            Melmedex.UI.Toolkit.Drawing.RectangleF adjustedHeaderBounds = Melmedex.UI.Toolkit.Drawing.RectangleF.Inflate(_headerBounds, -2f, -2f);
            if ((adjustedHeaderBounds.Width > 0.0f) && (adjustedHeaderBounds.Height > 0.0f))
            {
                graphics.SetClip(adjustedHeaderBounds);
                DrawText(graphics);
                DrawExpansionBox(graphics);
                graphics.ResetClip();
            }
        }

        private void DrawBackground_LightSourceFromTop(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            Melmedex.UI.Toolkit.Drawing.LinearGradientBrush brush = new Melmedex.UI.Toolkit.Drawing.LinearGradientBrush(new Melmedex.UI.Toolkit.Drawing.Point(0, _headerBounds.Y), new Melmedex.UI.Toolkit.Drawing.Point(0, _headerBounds.Y + _headerBounds.Height), _lighterGradColor, _darkerGradColor);
            graphics.FillRectangle(brush, _headerBounds);
            brush.Dispose();
        }

        private void DrawBackground_LightSourceFromBottom(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            Melmedex.UI.Toolkit.Drawing.LinearGradientBrush brush = new Melmedex.UI.Toolkit.Drawing.LinearGradientBrush(new Melmedex.UI.Toolkit.Drawing.Point(0, _headerBounds.Y), new Melmedex.UI.Toolkit.Drawing.Point(0, _headerBounds.Y + _headerBounds.Height), _darkerGradColor, _lighterGradColor);
            graphics.FillRectangle(brush, _headerBounds);
            brush.Dispose();
        }

        private void DrawBackground_LightSourceHeadOne(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            Melmedex.UI.Toolkit.Drawing.LinearGradientBrush brush1 = new Melmedex.UI.Toolkit.Drawing.LinearGradientBrush(new Melmedex.UI.Toolkit.Drawing.Point(0, _headerBounds.Y + _headerBounds.Height), new Melmedex.UI.Toolkit.Drawing.Point(0, _headerBounds.Y), _lighterGradColor, _darkerGradColor);
            Melmedex.UI.Toolkit.Drawing.LinearGradientBrush brush2 = new Melmedex.UI.Toolkit.Drawing.LinearGradientBrush(new Melmedex.UI.Toolkit.Drawing.Point(0, _headerBounds.Y), new Melmedex.UI.Toolkit.Drawing.Point(0, _headerBounds.Y + _headerBounds.Height), _lighterGradColor, _darkerGradColor);

            int topHeight = _headerBounds.Height / 2;
            Melmedex.UI.Toolkit.Drawing.Rectangle topRect = new Melmedex.UI.Toolkit.Drawing.Rectangle(_headerBounds.Location, new Melmedex.UI.Toolkit.Drawing.Size(_headerBounds.Width, topHeight));
            int bottomHeight = _headerBounds.Height - topHeight;
            Melmedex.UI.Toolkit.Drawing.Rectangle bottomRect = new Melmedex.UI.Toolkit.Drawing.Rectangle(Melmedex.UI.Toolkit.Drawing.Point.Offset(_headerBounds.Location, 0, topHeight), new Melmedex.UI.Toolkit.Drawing.Size(_headerBounds.Width, bottomHeight));

            graphics.FillRectangle(brush1, topRect);
            graphics.FillRectangle(brush2, bottomRect);

            brush1.Dispose();
            brush2.Dispose();
        }

        private void DrawBorder(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            Melmedex.UI.Toolkit.Drawing.Pen borderPen = new Melmedex.UI.Toolkit.Drawing.Pen(_borderColor);
            graphics.DrawRectangle(borderPen, _headerBounds);
            borderPen.Dispose();
        }

        private void DrawText(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            Melmedex.UI.Toolkit.Drawing.Pen fontPen = new Melmedex.UI.Toolkit.Drawing.Pen(ForeColor);
            Melmedex.UI.Toolkit.Drawing.StringFormat format = new Melmedex.UI.Toolkit.Drawing.StringFormat();
            format.HorizontalAlignment = Melmedex.UI.Toolkit.Drawing.StringAlignment.Near;
            format.VerticalAlignment = Melmedex.UI.Toolkit.Drawing.StringAlignment.Center;
            format.Trimming = Melmedex.UI.Toolkit.Drawing.StringTrimming.EllipsisCharacter;
            // The text starts 20 pixels from the left to leave room for the expansion box at 6 to
            // 14, and it is inset 1 pixel top and bottom.
            Melmedex.UI.Toolkit.Drawing.Rectangle textBoundaries = new Melmedex.UI.Toolkit.Drawing.Rectangle(Melmedex.UI.Toolkit.Drawing.Point.Offset(_headerBounds.Location, 20, 1), new Melmedex.UI.Toolkit.Drawing.Size(_headerBounds.Width - 20, _headerBounds.Height - 2));
            graphics.DrawText(fontPen, Font, textBoundaries, format, _text);
            format.Dispose();
            fontPen.Dispose();
        }

        private void DrawExpansionBox(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            Melmedex.UI.Toolkit.Drawing.SolidBrush solidBrush = new Melmedex.UI.Toolkit.Drawing.SolidBrush(Melmedex.Utilities.Palette.LightGray);
            // This is the only place where the box bounds used by HitDetect are set; the 8x8 box
            // is centred vertically, so a 17-high header puts it at y offset 4.
            _expansionBoxBounds = new Melmedex.UI.Toolkit.Drawing.Rectangle(Melmedex.UI.Toolkit.Drawing.Point.Offset(_headerBounds.Location, 6, (_headerBounds.Height - 8) / 2), new Melmedex.UI.Toolkit.Drawing.Size(8, 8));
            graphics.FillRectangle(solidBrush, _expansionBoxBounds);
            graphics.DrawRectangle(_blackPen, _expansionBoxBounds);
            solidBrush.Dispose();

            // A horizontal bar is always drawn for "minus"; the vertical bar added while collapsed
            // turns it into "plus".
            Melmedex.UI.Toolkit.Drawing.Point p1 = Melmedex.UI.Toolkit.Drawing.Point.Offset(_expansionBoxBounds.Location, 2, 4);
            Melmedex.UI.Toolkit.Drawing.Point p2 = Melmedex.UI.Toolkit.Drawing.Point.Offset(p1, 4, 0);
            graphics.DrawLine(_blackPen, p1, p2);
            if (!_expanded)
            {
                Melmedex.UI.Toolkit.Drawing.Point p3 = Melmedex.UI.Toolkit.Drawing.Point.Offset(_expansionBoxBounds.Location, 4, 2);
                Melmedex.UI.Toolkit.Drawing.Point p4 = Melmedex.UI.Toolkit.Drawing.Point.Offset(p3, 0, 4);
                graphics.DrawLine(_blackPen, p3, p4);
            }
        }

        private void DrawItems(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
        {
            // Changing paint behaviour to only redraw
            // items that fall with the bounds sent in.
            var transformGroup = ParentPalette.PaletteWorldConverter;
            // Only items that cross the repainted area, turned into world coordinates, are drawn;
            // this relies on items being ordered top to bottom.
            Melmedex.UI.Toolkit.Drawing.Rectangle graphicsBounds = Melmedex.UI.Toolkit.Drawing.Rectangle.Truncate(transformGroup.TransformToWorldRect(args.Bounds));

            int startIndex;
            int endIndex;
            GetStartAndEndItemIndicesForBounds(graphicsBounds, out startIndex, out endIndex);
            if ((startIndex == -1) || (endIndex == -1))
                return;

            for (int itemIndex = startIndex; itemIndex <= endIndex; ++itemIndex)
            {
                PaletteItem currentItem = Items[itemIndex];
                if (currentItem.Visible)
                {
                    currentItem.DrawItem(args.Graphics);

                    // Reset the bounds to the union of the current item's bounds.
                    _bounds = Melmedex.UI.Toolkit.Drawing.Rectangle.Union(_bounds, currentItem.WorldBounds);
                }
            }
        }

        private void GetStartAndEndItemIndicesForBounds(Melmedex.UI.Toolkit.Drawing.Rectangle bounds, out int startItemIndex, out int endItemIndex)
        {
            startItemIndex = endItemIndex = -1;

            foreach (PaletteItem item in Items)
            {
                if (item.Visible)
                {
                    if (startItemIndex == -1)
                    {
                        // The first visible item whose bottom reaches the area's top is where
                        // drawing starts.
                        if (item.WorldBounds.Bottom >= bounds.Top)
                        {
                            startItemIndex = item.Index;
                        }
                    }

                    if (item.WorldBounds.Top <= bounds.Bottom)
                    {
                        endItemIndex = item.Index;
                    }
                    else
                    {
                        // Stops at the first visible item below the area, assuming item tops never
                        // go down in collection order.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the next item's location based off of the previous item's
        /// location. Basically, it tries to put 2 items per row.
        /// </summary>
        /// <param name="previousItem">The previous item - can be null.</param>
        private Melmedex.UI.Toolkit.Drawing.Point CalculateNextItemLocation(PaletteItem previousItem)
        {
            // The first item sits 1 pixel below the header, at the header's left edge.
            if (previousItem == null)
                return Melmedex.UI.Toolkit.Drawing.Point.Offset(_headerBounds.Location, 0, _headerBounds.Height + 1);

            Melmedex.UI.Toolkit.Drawing.Rectangle previousBounds = previousItem.WorldBounds;
            Melmedex.UI.Toolkit.Drawing.Point location = previousBounds.Location;
            int itemOffset = previousBounds.Width;

            // if we can fit another item on the same row...
            Melmedex.UI.Toolkit.Drawing.Point point;
            // Another item goes on the same row only if a second item of the previous width would
            // still end inside the tab width. For example, at x 1 with width 60 inside a tab 150
            // wide, 121 is less than 150, so the next item goes at x 61.
            if ((location.X + (2 * itemOffset)) < Bounds.Width)
            {
                point = Melmedex.UI.Toolkit.Drawing.Point.Offset(location, itemOffset, 0);
            }
            else
            {
                // A new row starts at the header's left edge, just below the previous item.
                point = new Melmedex.UI.Toolkit.Drawing.Point(_headerBounds.X, location.Y + previousItem.WorldBounds.Height);
            }
            return point;
        }

        /// <summary>
        /// Once the top left corner of the tab is positioned calculate the
        /// header bounds. This will always be positioned at the top left
        /// corner with a fixed height.
        /// </summary>
        private void CalculateHeaderBounds(Melmedex.UI.Toolkit.Drawing.Point location)
        {
            int height = Font.Height + _padding.Top + _padding.Bottom;
            // Three pixels are kept back from the palette's visible width; if the palette is
            // narrower than that, the width is clamped to zero instead of going negative.
            Melmedex.UI.Toolkit.Drawing.Size uiwidth = new Melmedex.UI.Toolkit.Drawing.Size(_parentPalette.VisibleWidth - 3, height);
            if (uiwidth.Width < 0)
            {
                uiwidth.Width = 0;
            }
            _headerBounds = new Melmedex.UI.Toolkit.Drawing.Rectangle(location, uiwidth);

            // Bounds start out as the header alone; SetLocation then grows them by the visible
            // items.
            _bounds = _headerBounds;
        }

        private void CalculateLighterGradientColor()
        {
            Melmedex.UI.Toolkit.Drawing.HSLColor tempColor = Melmedex.UI.Toolkit.Drawing.HSLColor.FromRGBColor(_darkerGradColor);
            // Lightness is scaled by 1.6 and capped below 1 so the light end never turns pure
            // white. For example, a grey with lightness 0.46 becomes about 0.74.
            double lightness = tempColor.Luminance * 1.6;
            if (lightness >= 1.0)
                lightness = 0.99;
            tempColor.Luminance = lightness;
            _lighterGradColor = tempColor.ToRGBColor();
        }

        #endregion
    }

}
