/*
 * Lays out and paints a tab control whose headers are flat rectangles along one edge. Layout comes
 * first: GetGraphicsPathForTab sizes each header and raises the shared _tabHeaderHeight,
 * GetTabHeaderOffsets places the headers, and CheckScrollButtons decides whether the scroll
 * buttons are shown and where they go. DrawControl then paints the unselected headers, the
 * selected header over them, and the scroll buttons, with each header clipped to the path from
 * GetInflatedGraphicsPathForClipRegion. BorderBounds and TabChildControlBounds derive the content
 * area from _tabHeaderHeight, so their results depend on headers having been sized already.
 */
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// GetGraphicsPathForTab builds every header at x 0, y 1, and its place along the strip comes
    /// from the offsets passed to SetHeaderOffset.
    /// </summary>
    internal class TabControlRectangleTheme : TabControlTheme
    {
        /// <summary>
        /// Tallest header height computed so far. Only GetGraphicsPathForTab writes it, and only to
        /// raise it, so all headers share one height. It is 0 until the first header has been
        /// sized, and BorderBounds and the drawing code read it.
        /// </summary>
        private int _tabHeaderHeight;

        #region Colors

        /// <summary>
        /// Has the same RGB values as SelectedTabColor, which is used to fill the selected header.
        /// </summary>
        private static Utilities.Color SelectedTabBorderColor
            = new Utilities.Color((byte)147, (byte)149, (byte)152);
        private static Utilities.Color UnselectedTabBorderColor
            = new Utilities.Color((byte)109, (byte)110, (byte)113);
        private static Utilities.Color UnselectedTabColor
            = new Utilities.Color((byte)65, (byte)64, (byte)66);
        private static Utilities.Color SelectedTabColor
            = new Utilities.Color((byte)147, (byte)149, (byte)152);
        private static Utilities.Color SelectedTabTextColor
            = new Utilities.Color((byte)255, (byte)255, (byte)255);
        private static Utilities.Color UnselectedTabTextColor
            = new Utilities.Color((byte)188, (byte)190, (byte)192);
        /// <summary>
        /// Has the same RGB values as UnselectedTabBorderColor, and fills the unselected header
        /// whose position in Tabs equals HighlightedTabIndex.
        /// </summary>
        private static Utilities.Color HighlightedTabColor
            = new Utilities.Color((byte)109, (byte)110, (byte)113);

        #endregion

        /// <summary>
        /// Static, so every instance of this theme shares it. It is compared with a tab's position
        /// in Tabs, and -1 matches no position, so no header is highlighted.
        /// </summary>
        internal static int HighlightedTabIndex = -1;

        /// <summary>
        /// Floor for the header height, which is otherwise the font height plus 4.
        /// </summary>
        private const int TAB_MINIMUM_HEIGHT = 28;
        /// <summary>
        /// Added to the text width when sizing a tab. DrawTabHeader takes the same amount off the
        /// text area after moving it 7 pixels right.
        /// </summary>
        private const int TAB_WIDTH_WHITESPACE_BUFFER = 14;
        private const int IMAGE_WHITESPACE_BUFFER = 4;
        private const int CLOSE_BUTTON_WHITESPACE_BUFFER = 4;
        /// <summary>
        /// Box each tab image is drawn into. GetGraphicsPathForTab also reserves its width in the
        /// tab.
        /// </summary>
        private static Drawing.Size IMAGE_SIZE = new Drawing.Size(16, 16);
        private static Drawing.Size CLOSE_BUTTON_SIZE = new Drawing.Size(16, 16);

        internal TabControlRectangleTheme(TabControl2 parentTabControl)
            : base(parentTabControl)
        {
        }

        /// <summary>
        /// Tries the selected tab first, because DrawControl paints it over its neighbours. It then
        /// tries the visible tabs from ScrollIndexOffset onward in order and returns the first hit,
        /// or null. Tabs before ScrollIndexOffset are never returned.
        /// </summary>
        internal override Tab2 GetTabAtPoint(Drawing.Point pt)
        {
            // A selected tab that has scrolled out before ScrollIndexOffset is skipped, so it
            // cannot be hit while out of view.
            if (ParentTabControl.SelectedTab != null
                && ParentTabControl.SelectedTab.Index >= ParentTabControl.ScrollIndexOffset)
            {
                if (ParentTabControl.SelectedTab.HeaderGraphicsPath.Contains(pt))
                {
                    return ParentTabControl.SelectedTab;
                }
            }
            for (int i = ParentTabControl.ScrollIndexOffset; i < ParentTabControl.Tabs.Count; i++)
            {
                Tab2 tab = ParentTabControl.Tabs[i];
                if (tab.HeaderGraphicsPath.Contains(pt))
                {
                    return tab;
                }
            }
            return null;
        }

        /// <summary>
        /// Content area inside BorderBounds. For example, a border of 0,30 at 200x100 gives 3,33 at
        /// 193x94.
        /// </summary>
        internal override Drawing.Rectangle TabChildControlBounds
        {
            get
            {
                Drawing.Rectangle bounds = BorderBounds;
                bounds.X += 3;
                bounds.Width -= 7;
                bounds.Y += 3;
                bounds.Height -= 6;
                return bounds;
            }
        }

        /// <summary>
        /// The order matters: unselected headers first, so that the selected header and the scroll
        /// buttons paint over them.
        /// </summary>
        internal override void DrawControl(Drawing.Graphics graphics)
        {
            DrawUnselectedTabHeaders(graphics);
            DrawSelectedTabHeader(graphics);
            DrawScrollButtons(graphics);
        }

        /// <summary>
        /// Visible tabs from ScrollIndexOffset start at offset 1, and each next tab sits 4 pixels
        /// past the previous width, so widths 60 and 80 give 1, 65 and then 149. Tabs before
        /// ScrollIndexOffset are walked backwards into offsets of 0 or less, where a 60-wide tab
        /// just before the first visible one gets -40. With assignOffsets true, each tab also
        /// receives its offset, which is how LayoutTabHeaders calls it.
        /// </summary>
        internal override int[] GetTabHeaderOffsets(IList<Tab2> tabs, bool assignOffsets)
        {
            int[] offsets = new int[tabs.Count];
            int offset = 1;
            for (int i = ParentTabControl.ScrollIndexOffset; i < ParentTabControl.Tabs.Count; i++)
            {
                Tab2 tab = ParentTabControl.Tabs[i];

                offsets[i] = offset;
                if (assignOffsets)
                {
                    tab.SetHeaderOffset(offset);
                }
                offset += tab.NonTranslatedHeaderBounds.Width + 4;
            }
            offset = 0;
            for (int i = ParentTabControl.ScrollIndexOffset - 1; i >= 0; i--)
            {
                Tab2 tab = ParentTabControl.Tabs[i];

                offset -= tab.NonTranslatedHeaderBounds.Width - 20;
                offsets[i] = offset;
                if (assignOffsets)
                {
                    tab.SetHeaderOffset(offset);
                }
            }

            return offsets;
        }

        /// <summary>
        /// Returns a plain rectangle path at 0,1 and gives back the same rectangle as
        /// boundingRectangle. Width example: text 50 wide with an image and a close button gives
        /// 50+14+20+20 = 104.
        /// </summary>
        internal override Drawing.GraphicsPath GetGraphicsPathForTab(Tab2 tab,
            out Drawing.Rectangle boundingRectangle)
        {
            // Headers should be the height of the font + 4.
            int headerHeight = ParentTabControl.Font.Height;
            headerHeight += 4;

            // Unselected tabs should be the same height as the selected tab.
            if (headerHeight < TAB_MINIMUM_HEIGHT)
            {
                headerHeight = TAB_MINIMUM_HEIGHT;
            }
            // Merges this header's height with the shared one. A font 16 high gives 20, which the
            // floor raises to 28; if an earlier tab had already set 32, this tab also gets 32.
            if (_tabHeaderHeight < headerHeight)
            {
                _tabHeaderHeight = headerHeight;
            }
            else
            {
                headerHeight = _tabHeaderHeight;
            }

            // Tab width should be the width of the tab text string + 14 plus a potential image or close button.
            int tabWidth = tab.TextSize.Width + TAB_WIDTH_WHITESPACE_BUFFER;
            int tabHeaderX = 0;
            int tabHeaderY = 1;
            if (tab.Image != null)
            {
                tabWidth += IMAGE_SIZE.Width + IMAGE_WHITESPACE_BUFFER;
            }
            if (tab.ShowCloseButton)
            {
                tabWidth += CLOSE_BUTTON_SIZE.Width + CLOSE_BUTTON_WHITESPACE_BUFFER;
            }

            // Check the tab width against the max width if it exists.
            int maxTabWidth = ParentTabControl.MaxTabWidth;
            // A MaxTabWidth of -1 means no cap. UseEllipsis is set on each call either way, so a
            // tab that fits again draws its full text, and a capped one is shortened by
            // DrawTabHeader.
            if (maxTabWidth != -1
                && tabWidth > maxTabWidth)
            {
                tabWidth = maxTabWidth;
                tab.UseEllipsis = true;
            }
            else
            {
                tab.UseEllipsis = false;
            }

            Drawing.GraphicsPath tabGraphicsPath = new Drawing.GraphicsPath();
            tabGraphicsPath.AddRectangle(new Drawing.Rectangle
                (tabHeaderX, tabHeaderY, tabWidth, headerHeight));

            boundingRectangle = new Drawing.Rectangle(tabHeaderX, tabHeaderY, tabWidth, headerHeight);

            return tabGraphicsPath;
        }

        /// <summary>
        /// Sums the header extents along the strip, and if they exceed the control's size in that
        /// direction, places 16x16 buttons and turns ShowNavigationButtons on. With no tabs, or
        /// when the headers fit, it turns them off. It reads HeaderBounds, so LayoutTabHeaders runs
        /// it after the offsets are assigned.
        /// </summary>
        internal override void CheckScrollButtons()
        {

            if (ParentTabControl.TabAlignment == TabAlignment.Right
                || ParentTabControl.TabAlignment == TabAlignment.Left)
            {
                int tabHeaderHeights = 0;
                foreach (Tab2 tab in ParentTabControl.Tabs)
                {
                    tabHeaderHeights += tab.HeaderBounds.Height;
                }

                // Align scroll buttons at the bottom of the tabs.
                if ((ParentTabControl.Tabs.Count > 0)
                    && (tabHeaderHeights > ParentTabControl.Height))
                {
                    // Increment goes at x 1 for Right alignment and Width - 18 otherwise, with its
                    // top at Height - 17. Decrement is stacked 17 pixels above it.
                    ParentTabControl.IncrementScrollButton.SetBounds(new Drawing.Rectangle
                        (ParentTabControl.TabAlignment == TabAlignment.Right ? 1 : ParentTabControl.Width - 18,
                        ParentTabControl.Height - 17, 16, 16));
                    ParentTabControl.DecrementScrollButton.SetBounds(new Drawing.Rectangle
                        (ParentTabControl.IncrementScrollButton.Bounds.Left,
                        ParentTabControl.IncrementScrollButton.Bounds.Top - 17, 16, 16));
                    ParentTabControl.ShowNavigationButtons = true;
                    return;
                }
            }
            else
            {
                // Align scroll buttons at the right of the tabs.
                int tabHeaderWidths = 0;
                foreach (Tab2 tab in ParentTabControl.Tabs)
                {
                    tabHeaderWidths += tab.HeaderBounds.Width;
                }

                if ((ParentTabControl.Tabs.Count > 0)
                    && (tabHeaderWidths > ParentTabControl.Width))
                {
                    // The drop-down takes the rightmost slot, with increment and decrement each 17
                    // further left; in a 300-wide control that is x 283, 266 and 249. Without the
                    // drop-down, increment takes the rightmost slot. The buttons sit at y 1 for
                    // Top alignment and at Height - 17 otherwise.
                    if (ParentTabControl.ShowDropDownButton)
                    {
                        ParentTabControl.TabDropDownButton.SetBounds(new Drawing.Rectangle
                            (ParentTabControl.Width - 17,
                            ParentTabControl.TabAlignment == TabAlignment.Top ? 1 : ParentTabControl.Height - 17,
                            16, 16));
                        ParentTabControl.IncrementScrollButton.SetBounds(new Drawing.Rectangle
                            (ParentTabControl.TabDropDownButton.Bounds.Left - 17,
                            ParentTabControl.TabDropDownButton.Bounds.Top,
                            16, 16));
                        ParentTabControl.DecrementScrollButton.SetBounds(new Drawing.Rectangle
                            (ParentTabControl.IncrementScrollButton.Bounds.Left - 17,
                            ParentTabControl.IncrementScrollButton.Bounds.Top,
                            16, 16));
                    }
                    else
                    {
                        ParentTabControl.IncrementScrollButton.SetBounds(new Drawing.Rectangle
                            (ParentTabControl.Width - 17,
                            ParentTabControl.TabAlignment == TabAlignment.Top ? 1 : ParentTabControl.Height - 17,
                            16, 16));
                        ParentTabControl.DecrementScrollButton.SetBounds(new Drawing.Rectangle
                            (ParentTabControl.IncrementScrollButton.Bounds.Left - 17,
                            ParentTabControl.IncrementScrollButton.Bounds.Top,
                            16, 16));
                    }
                    ParentTabControl.ShowNavigationButtons = true;
                    return;
                }
            }

            // Reached when there are no tabs or the headers fit.
            ParentTabControl.ShowNavigationButtons = false;
        }

        /// <summary>
        /// Control size minus the header strip on the aligned side and one pixel on the other axis.
        /// Top example: header height 28 in a 200x150 control gives 0,30 at 199x119.
        /// </summary>
        private Drawing.Rectangle BorderBounds
        {
            get
            {
                Drawing.Rectangle borderBounds;
                if (ParentTabControl.TabAlignment == TabAlignment.Right)
                {
                    borderBounds = new Drawing.Rectangle(new Drawing.Point(_tabHeaderHeight + 3, 0), ParentTabControl.Size);
                    borderBounds.Width -= _tabHeaderHeight + 4;
                    borderBounds.Height -= 1;
                }
                else if (ParentTabControl.TabAlignment == TabAlignment.Left)
                {
                    borderBounds = new Drawing.Rectangle(new Drawing.Point(0, 0), ParentTabControl.Size);
                    borderBounds.Width -= _tabHeaderHeight + 4;
                    borderBounds.Height -= 1;
                }
                else if (ParentTabControl.TabAlignment == TabAlignment.Bottom)
                {
                    borderBounds = new Drawing.Rectangle(new Drawing.Point(0, 0), ParentTabControl.Size);
                    borderBounds.Height -= _tabHeaderHeight + 1;
                    borderBounds.Width -= 1;
                }
                else
                {
                    borderBounds = new Drawing.Rectangle(new Drawing.Point(0, _tabHeaderHeight + 2), ParentTabControl.Size);
                    borderBounds.Height -= _tabHeaderHeight + 3;
                    borderBounds.Width -= 1;
                }
                return borderBounds;
            }
        }

        /// <summary>
        /// Paints the visible headers from last to first and skips the selected tab, which
        /// DrawSelectedTabHeader paints afterwards. The highlighted tab gets HighlightedTabColor as
        /// its fill and the selected text color.
        /// </summary>
        private void DrawUnselectedTabHeaders(Drawing.Graphics graphics)
        {
            Drawing.SolidBrush unselectedTabBrush;

            // Draw other tabs before the selected tab.
            for (int i = ParentTabControl.Tabs.Count - 1; i >= ParentTabControl.ScrollIndexOffset; i--)
            {
                Tab2 tab = ParentTabControl.Tabs[i];
                if (i == HighlightedTabIndex)
                {
                    unselectedTabBrush = new Drawing.SolidBrush(HighlightedTabColor);
                }
                else
                {
                    unselectedTabBrush = new Drawing.SolidBrush(UnselectedTabColor);
                }
                if (!ReferenceEquals(ParentTabControl.SelectedTab, tab))
                {
                    // The clip is the header grown by 4 pixels horizontally and 2 vertically, so
                    // the header's own border falls inside it.
                    Drawing.GraphicsPath regionPath = GetInflatedGraphicsPathForClipRegion(tab);
                    Drawing.Region clipRegion = new Drawing.Region(regionPath);
                    if (i > ParentTabControl.ScrollIndexOffset)
                    {
                        // A union followed by an xor with the same path removes the left
                        // neighbour's header from the clip, so this tab cannot paint over that
                        // neighbour, which is drawn next.
                        Drawing.GraphicsPath axeSecPath = ParentTabControl.Tabs[i - 1].HeaderGraphicsPath;
                        clipRegion.Union(axeSecPath);
                        clipRegion.Xor(axeSecPath);
                    }
                    graphics.SetClip(clipRegion);
                    if (i == HighlightedTabIndex)
                    {
                        DrawTabHeader(graphics, tab, SelectedTabTextColor, unselectedTabBrush, UnselectedTabBorderColor);
                    }
                    else
                    {
                        DrawTabHeader(graphics, tab, UnselectedTabTextColor, unselectedTabBrush, UnselectedTabBorderColor);
                    }
                    // The clip is reset and the path and region are disposed on every pass.
                    // DrawTabHeader disposes the brush.
                    graphics.ResetClip();
                    regionPath.Dispose();
                    clipRegion.Dispose();
                }
            }
        }

        /// <summary>
        /// With no selected tab, or one scrolled out before ScrollIndexOffset, this only draws a
        /// line across BorderBounds at y _tabHeaderHeight + 1. Otherwise the selected header is
        /// painted last, clipped to its inflated path, in the selected colors.
        /// </summary>
        private void DrawSelectedTabHeader(Drawing.Graphics graphics)
        {
            Tab2 tab = ParentTabControl.SelectedTab;
            Drawing.Rectangle selectedTabBorderBounds = BorderBounds;
            if (tab == null
                || tab.Index < ParentTabControl.ScrollIndexOffset)
            {
                graphics.DrawLine(new Drawing.Pen(SelectedTabBorderColor),
                    selectedTabBorderBounds.Left, _tabHeaderHeight + 1,
                    selectedTabBorderBounds.Right, _tabHeaderHeight + 1);
                return;
            }

            Drawing.Rectangle selectedTabBounds = tab.HeaderBounds;
            Drawing.GraphicsPath selectedTabRegionPath = GetInflatedGraphicsPathForClipRegion(tab);
            graphics.SetClip(selectedTabRegionPath);

            Drawing.SolidBrush brush = new Drawing.SolidBrush(SelectedTabColor);

            DrawTabHeader(graphics, tab, SelectedTabTextColor, brush, SelectedTabBorderColor);

            graphics.ResetClip();
            selectedTabRegionPath.Dispose();
        }

        /// <summary>
        /// Draws only after CheckScrollButtons has turned navigation on. Top and Bottom use the
        /// horizontal layout, which includes the drop-down button, while Left and Right draw only
        /// the two scroll buttons.
        /// </summary>
        private void DrawScrollButtons(Drawing.Graphics graphics)
        {
            if (!ParentTabControl.ShowNavigationButtons)
            {
                return;
            }

            if (ParentTabControl.TabAlignment == TabAlignment.Top
                || ParentTabControl.TabAlignment == TabAlignment.Bottom)
            {
                DrawHorizontalScrollButtons(graphics);
            }
            else
            {
                DrawVerticalScrollButtons(graphics);
            }
        }

        /// <summary>
        /// Draws the three button faces, then the same arrow image on each one, rotated about that
        /// button's centre: none for the drop-down, -90 for increment and +90 for decrement. The
        /// image offset changes when a button IsDepressed.
        /// </summary>
        private void DrawHorizontalScrollButtons(Drawing.Graphics graphics)
        {
            Drawing.Rectangle tabDropDownButtonRectangle = ParentTabControl.TabDropDownButton.Bounds;
            Drawing.Rectangle incrementScrollButtonRectangle = ParentTabControl.IncrementScrollButton.Bounds;
            Drawing.Rectangle decrementScrollButtonRectangle = ParentTabControl.DecrementScrollButton.Bounds;
            Utilities.Color backColor = ParentTabControl.BackColor;

            ClassicTheme.DrawButton(graphics, tabDropDownButtonRectangle, backColor, ParentTabControl.TabDropDownButton.IsDepressed);
            ClassicTheme.DrawButton(graphics, incrementScrollButtonRectangle, backColor, ParentTabControl.IncrementScrollButton.IsDepressed);
            ClassicTheme.DrawButton(graphics, decrementScrollButtonRectangle, backColor, ParentTabControl.DecrementScrollButton.IsDepressed);

            Drawing.Matrix graphicsTransformMatrix = graphics.Transform;

            // Tab Drop Down Button.
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16,
                (ParentTabControl.TabDropDownButton.IsDepressed)
                ? Drawing.Rectangle.Offset(tabDropDownButtonRectangle, 1, 1)
                : Drawing.Rectangle.Offset(tabDropDownButtonRectangle, 0, 0));
            // Each rotation is undone by the opposite rotation about the same centre before the
            // next one, so the transform ends as it started.
            graphicsTransformMatrix.RotateAt(-90.0f, incrementScrollButtonRectangle.CenterPoint);
            graphics.Transform = graphicsTransformMatrix;

            //Increment Scroll Button.
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16,
                (ParentTabControl.IncrementScrollButton.IsDepressed)
                ? Drawing.Rectangle.Offset(incrementScrollButtonRectangle, -1, 2)
                : Drawing.Rectangle.Offset(incrementScrollButtonRectangle, 0, 1));
            graphicsTransformMatrix.RotateAt(90.0f, incrementScrollButtonRectangle.CenterPoint);

            //Decrement Scroll Button.
            graphicsTransformMatrix.RotateAt(90.0f, decrementScrollButtonRectangle.CenterPoint);
            graphics.Transform = graphicsTransformMatrix;
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16,
                (ParentTabControl.DecrementScrollButton.IsDepressed)
                ? Drawing.Rectangle.Offset(decrementScrollButtonRectangle, 2, 0)
                : Drawing.Rectangle.Offset(decrementScrollButtonRectangle, 1, 1));
            graphicsTransformMatrix.RotateAt(-90.0f, decrementScrollButtonRectangle.CenterPoint);
            graphics.Transform = graphicsTransformMatrix;
        }

        /// <summary>
        /// Increment's arrow is drawn unrotated. Decrement's arrow is turned 180 degrees about its
        /// centre, and then turned back by the same amount.
        /// </summary>
        private void DrawVerticalScrollButtons(Drawing.Graphics graphics)
        {
            Drawing.Rectangle incrementScrollButtonRectangle = ParentTabControl.IncrementScrollButton.Bounds;
            Drawing.Rectangle decrementScrollButtonRectangle = ParentTabControl.DecrementScrollButton.Bounds;
            Utilities.Color backColor = ParentTabControl.BackColor;

            ClassicTheme.DrawButton(graphics, incrementScrollButtonRectangle, backColor, ParentTabControl.IncrementScrollButton.IsDepressed);
            ClassicTheme.DrawButton(graphics, decrementScrollButtonRectangle, backColor, ParentTabControl.DecrementScrollButton.IsDepressed);

            //Increment Scroll Button.
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16,
                (ParentTabControl.IncrementScrollButton.IsDepressed)
                ? Drawing.Rectangle.Offset(incrementScrollButtonRectangle, 2, 0)
                : Drawing.Rectangle.Offset(incrementScrollButtonRectangle, 1, 1));
            Drawing.Matrix graphicsTransformMatrix = graphics.Transform;
            graphicsTransformMatrix.RotateAt(180.0f, decrementScrollButtonRectangle.CenterPoint);
            graphics.Transform = graphicsTransformMatrix;

            //Decrement Scroll Button.
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16,
                (ParentTabControl.DecrementScrollButton.IsDepressed)
                ? Drawing.Rectangle.Offset(decrementScrollButtonRectangle, -1, 1)
                : Drawing.Rectangle.Offset(decrementScrollButtonRectangle, 0, 0));
            graphicsTransformMatrix.RotateAt(180.0f, decrementScrollButtonRectangle.CenterPoint);
            graphics.Transform = graphicsTransformMatrix;
        }

        /// <summary>
        /// Fills the header, then draws the image, close button and text, and the border last so it
        /// sits over the fill. It disposes the brush it is given, so callers must pass a new brush
        /// on each call. The text area starts at the header X plus 7 and is 14 narrower. An image
        /// moves it 20 right and makes it 20 narrower, and a close button makes it another 20
        /// narrower.
        /// </summary>
        private void DrawTabHeader(Drawing.Graphics graphics,
            Tab2 tab, Utilities.Color textColor, Drawing.Brush brush, Utilities.Color tabBorderColor)
        {
            Drawing.Rectangle tabBounds = tab.HeaderBounds;
            Drawing.GraphicsPath tabGraphicsPath = tab.HeaderGraphicsPath;

            //Draw the Rectangle.
            graphics.FillPath(brush, tabGraphicsPath);
            brush.Dispose();

            Drawing.Rectangle textBounds = tabBounds;
            textBounds.X += 7;
            textBounds.Width -= TAB_WIDTH_WHITESPACE_BUFFER;

            //Draw the Icon.
            if (tab.Image != null)
            {
                // Placed 4 pixels from the header's left edge and centred in the shared height; a
                // height of 28 gives a y offset of 6.
                graphics.DrawImage(tab.Image,
                    new Drawing.Rectangle(Drawing.Point.Offset(tabBounds.Location,
                    IMAGE_WHITESPACE_BUFFER, (_tabHeaderHeight - IMAGE_SIZE.Height) / 2), IMAGE_SIZE));
                textBounds.X += IMAGE_SIZE.Width + IMAGE_WHITESPACE_BUFFER;
                textBounds.Width -= IMAGE_SIZE.Width + IMAGE_WHITESPACE_BUFFER;
            }

            //Draw the Close button.
            if (tab.ShowCloseButton)
            {
                // Offset from the header's bottom-right point by -19 in x and by
                // -(_tabHeaderHeight + 16) / 2 in y, which is -22 for a height of 28.
                Drawing.Rectangle closeButtonBounds = new Drawing.Rectangle(
                    Drawing.Point.Offset(tabBounds.BottomRightPoint,
                    -(CLOSE_BUTTON_SIZE.Width + CLOSE_BUTTON_WHITESPACE_BUFFER) + 1,
                    -(_tabHeaderHeight + CLOSE_BUTTON_SIZE.Height) / 2), CLOSE_BUTTON_SIZE);

                // The full-color image is used only while the mouse is over this tab's close
                // button; otherwise the grayscale version is drawn.
                if (tab.Equals(ParentTabControl.TabCloseButtonMouseOver))
                {
                    graphics.DrawImage(EmbeddedImageAndIconLibrary.TabCloseButton_16x16, closeButtonBounds);
                }
                else
                {
                    graphics.DrawImageInGrayScale(EmbeddedImageAndIconLibrary.TabCloseButton_16x16, closeButtonBounds);
                }
                // Written to the tab on every paint of this header.
                tab.CloseButtonBounds = closeButtonBounds;
                textBounds.Width -= CLOSE_BUTTON_SIZE.Width + CLOSE_BUTTON_WHITESPACE_BUFFER;
            }

            //Draw the Text
            Drawing.StringFormat stringFormat = new Drawing.StringFormat();
            string displayText;
            // Shortened text is fitted to the text width minus 4 and left-aligned, while full text
            // is centred.
            if (tab.UseEllipsis)
            {
                Drawing.FontMetrics fontMetrics = new Drawing.FontMetrics(ParentTabControl);
                displayText = fontMetrics.GetStringWithEllipsis(tab.Text, ParentTabControl.Font, textBounds.Width - 4);
                fontMetrics.Dispose();

                stringFormat.ApplyAlignment(Alignment.LeftCenter);
            }
            else
            {
                displayText = tab.Text;
                stringFormat.ApplyAlignment(Alignment.Center);
            }

            Drawing.Pen textPen = new Drawing.Pen(textColor);
            graphics.DrawText(textPen, ParentTabControl.Font, textBounds, stringFormat, displayText);
            stringFormat.Dispose();
            textPen.Dispose();

            //Draw the Border.
            Drawing.Pen pen = new Drawing.Pen(tabBorderColor);
            graphics.DrawPath(pen, tab.HeaderGraphicsPath);
            pen.Dispose();
        }

        /// <summary>
        /// Returns a new path that the caller disposes; both header drawing methods do so after
        /// clipping.
        /// </summary>
        public Drawing.GraphicsPath GetInflatedGraphicsPathForClipRegion(Tab2 tab)
        {
            //Adds a padding to the tab rectangles to ensure that they clip the borders on other rectangles properly.
            Drawing.Rectangle tabPath = Drawing.Rectangle.Inflate(tab.HeaderBounds, 4, 2);
            int tabPathX = tabPath.X;
            int tabPathY = tabPath.Y;
            int right = tabPath.Right;
            int bottom = tabPath.Bottom;

            Drawing.GraphicsPath regionPath = new Drawing.GraphicsPath();
            regionPath.AddRectangle(new Drawing.Rectangle(tabPathX, tabPathY, tabPath.Width, tabPath.Height));

            return regionPath;
        }
    }
}
