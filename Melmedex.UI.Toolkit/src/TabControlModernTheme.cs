/*
 * Lays out, hit-tests and paints TabControl2 tab headers as trapezoid shapes with curved sides
 * that overlap their neighbours. GetGraphicsPathForTab builds each header outline and keeps the
 * tallest header height in _tabHeaderHeight. BorderBounds, TabChildControlBounds and the drawing
 * code all read that height, so header paths must be built before those values mean anything.
 * GetTabHeaderOffsets places headers 20 pixels closer than their widths so the curved sides
 * overlap. DrawControl paints the unselected headers back to front, then the selected header on
 * top, then the scroll buttons, which CheckScrollButtons positions and turns on. Tabs before
 * ScrollIndexOffset are never hit-tested or painted.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Color = Melmedex.Utilities.Color;
using Matrix = Melmedex.UI.Toolkit.Drawing.Matrix;
using Point = Melmedex.UI.Toolkit.Drawing.Point;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Theme whose header outlines are Bezier-sided paths, used alike for filling, stroking,
    /// clipping and hit testing.
    /// </summary>
    internal class TabControlModernTheme : TabControlTheme
    {
        #region Fields

        /// <summary>
        /// Height shared by every header, taken from the tallest one measured so far. It is zero
        /// until the first path is built and only ever grows.
        /// </summary>
        private int _tabHeaderHeight; 

        #endregion

        #region Constructor

        internal TabControlModernTheme(TabControl2 parentTabControl)
            : base(parentTabControl)
        {

        }

        #endregion

        #region Instance methods

        /// <summary>
        /// The selected tab is tested first because it is painted over its neighbours. A point in
        /// an overlap therefore goes to the header the user actually sees. A selected tab scrolled
        /// off the left is skipped.
        /// </summary>
        internal override Tab2 GetTabAtPoint(Point pt)
        {
            if (ParentTabControl.SelectedTab != null && ParentTabControl.SelectedTab.Index >= ParentTabControl.ScrollIndexOffset && ParentTabControl.SelectedTab.HeaderGraphicsPath.Contains(pt))
                return ParentTabControl.SelectedTab;

            // Visible tabs are scanned left to right and the first path containing the point wins.
            // Null means the point is on no visible header.
            for (int i = ParentTabControl.ScrollIndexOffset; i < ParentTabControl.Tabs.Count; i++)
            {
                Tab2 tab = ParentTabControl.Tabs[i];

                if (tab.HeaderGraphicsPath.Contains(pt))
                    return tab;
            }

            return null;
        }

        /// <summary>
        /// Insets the border by 3 on the left and top, 4 on the right and 3 on the bottom. For
        /// example, border (0,26,399,273) gives (3,29,392,267).
        /// </summary>
        internal override Rectangle TabChildControlBounds
        {
            get
            {
                Rectangle border = BorderBounds;
                border.X += 3;
                border.Width -= 7;
                border.Y += 3;
                border.Height -= 6;

                return border;
            }
        }

        /// <summary>
        /// Order matters. The selected header must paint over the overlapping edges of its
        /// neighbours, and the buttons must sit above all headers.
        /// </summary>
        internal override void DrawControl(Graphics graphics)
        {
            DrawUnselectedTabHeaders(graphics);
            DrawSelectedTabHeader(graphics);
            DrawScrollButtons(graphics);
        }

        /// <summary>
        /// Tabs from ScrollIndexOffset onward get rising offsets starting at 1. Earlier tabs get
        /// negative offsets, walking leftwards from 0, so they lie off the visible strip. For
        /// example, with widths 100, 80 and 120 and a scroll offset of 1, the offsets are -80, 1
        /// and 61. When assignOffsets is false, the offsets are only computed and the tabs are left
        /// untouched.
        /// </summary>
        internal override int[] GetTabHeaderOffsets(IList<Tab2> tabs, bool assignOffsets)
        {
            int[] offsets = new int[tabs.Count];
            int totalWidth = 1;

            for (int i = ParentTabControl.ScrollIndexOffset; i < ParentTabControl.Tabs.Count; i++)
            {
                Tab2 tab = ParentTabControl.Tabs[i];

                offsets[i] = totalWidth;

                if (assignOffsets)
                    tab.SetHeaderOffset(totalWidth);

                // Each step is the header width minus 20, matching the 20-pixel curved side in
                // GetGraphicsPathForTab, so adjacent sides overlap.
                totalWidth += tab.NonTranslatedHeaderBounds.Width - 20;
            }

            // For hidden tabs, the tab's own width is subtracted before its offset is stored, so
            // each tab ends near where its right-hand neighbour begins.
            totalWidth = 0;

            for (int i = ParentTabControl.ScrollIndexOffset - 1; i >= 0; i--)
            {
                Tab2 tab = ParentTabControl.Tabs[i];

                totalWidth -= tab.NonTranslatedHeaderBounds.Width - 20;

                offsets[i] = totalWidth;

                if (assignOffsets)
                    tab.SetHeaderOffset(totalWidth);
            }

            return offsets;
        }

        /// <summary>
        /// The outline is built at origin x 0, top 2. Height is the font height, raised to at least
        /// 20, plus 4, then lifted to the shared maximum. Width is the text width plus 32, plus 20
        /// for an image and 20 for a close button. For example, font height 15 and text width 60
        /// with both extras gives a 132 by 24 rectangle at (0,2).
        /// </summary>
        internal override GraphicsPath GetGraphicsPathForTab(Tab2 tab, out Rectangle boundingRectangle)
        {
            int height = ParentTabControl.Font.Height;

            if (height < 20)
                height = 20;

            height += 4;

            // This only ratchets upward. A smaller font later does not shrink headers that are
            // already sized.
            if (_tabHeaderHeight < height)
                _tabHeaderHeight = height;
            else
                height = _tabHeaderHeight;

            int width = tab.TextSize.Width + 32;
            int startPoint = 0;
            int top = 2;

            if (tab.Image != null)
                width += 20;

            if (tab.ShowCloseButton)
                width += 20;

            int endPoint = startPoint + width;
            int bottom = top + height;

            GraphicsPath path = new GraphicsPath();

            // The left side curves from 3 pixels left of the bottom corner up to x 20 on the top
            // edge. Its control points overshoot the bottom by 4 and the top by 2 to flatten both
            // ends.
            path.AddBezier(new Point(startPoint - 3, bottom - 1), new Point(startPoint + 9, bottom + 4), new Point(startPoint + 8, top - 2), new Point(startPoint + 20, top));
            path.AddLine(new Point(startPoint + 20, top), new Point(endPoint - 20, top));
            path.AddBezier(new Point(endPoint - 20, top), new Point(endPoint - 8, top - 2), new Point(endPoint - 9, bottom + 4), new Point(endPoint + 3, bottom - 1));
            // The bottom edge closes the outline back toward the start of the left curve.
            path.AddLine(new Point(endPoint, bottom), new Point(startPoint, bottom));
            path.CloseFigure();

            // A separate open figure one pixel above the top edge, inset one pixel from the
            // straight part. When the path is stroked, it thickens the top border.
            path.StartFigure();
            path.AddLine(new Point(startPoint + 21, top - 1), new Point(endPoint - 21, top - 1));

            // The rectangle leaves out the 3-pixel overhang of the side curves at each end.
            boundingRectangle = new Rectangle(startPoint, top, width, height);

            return path;
        }

        /// <summary>
        /// Sums the full header heights (left or right tabs) or widths (top or bottom tabs) of
        /// every tab, scrolled ones included. Navigation buttons are shown only when that sum
        /// exceeds the control's height or width.
        /// </summary>
        internal override void CheckScrollButtons()
        {
            if (ParentTabControl.TabAlignment == TabAlignment.Left || ParentTabControl.TabAlignment == TabAlignment.Right)
            {
                int totalHeight = 0;

                foreach (Tab2 tab in ParentTabControl.Tabs)
                {
                    totalHeight += tab.HeaderBounds.Height;
                }

                if (ParentTabControl.Tabs.Count > 0 && totalHeight > ParentTabControl.Height)
                {
                    // Vertical layout puts a 16 by 16 increment button at the bottom, at x 1 for
                    // left tabs or width minus 18 for right tabs. The decrement button is stacked
                    // 17 pixels above it.
                    ParentTabControl.IncrementScrollButton.SetBounds(new Rectangle(
                        ParentTabControl.TabAlignment == TabAlignment.Left ? 1 : ParentTabControl.Width - 18, ParentTabControl.Height - 17, 16, 16));
                    ParentTabControl.DecrementScrollButton.SetBounds(new Rectangle(
                        ParentTabControl.IncrementScrollButton.Bounds.Left, ParentTabControl.IncrementScrollButton.Bounds.Top - 17, 16, 16));

                    ParentTabControl.ShowNavigationButtons = true;
                }
                else
                    ParentTabControl.ShowNavigationButtons = false;
            }
            else
            {
                int totalWidth = 0;

                foreach (Tab2 tab in ParentTabControl.Tabs)
                {
                    totalWidth += tab.HeaderBounds.Width;
                }

                if (ParentTabControl.Tabs.Count > 0 && totalWidth > ParentTabControl.Width)
                {
                    // Horizontal buttons pack leftwards from the right edge in 17-pixel steps, at
                    // y 1 for top tabs or height minus 17 otherwise. For example, at width 400 the
                    // drop-down sits at x 383, increment at 366 and decrement at 349.
                    if (ParentTabControl.ShowDropDownButton == true)
                    {
                        ParentTabControl.TabDropDownButton.SetBounds(new Rectangle(ParentTabControl.Width - 17,
                            ParentTabControl.TabAlignment == TabAlignment.Top ? 1 : ParentTabControl.Height - 17, 16, 16));
                        ParentTabControl.IncrementScrollButton.SetBounds(new Rectangle(
                            ParentTabControl.TabDropDownButton.Bounds.Left - 17, ParentTabControl.TabDropDownButton.Bounds.Top, 16, 16));
                        ParentTabControl.DecrementScrollButton.SetBounds(new Rectangle(
                            ParentTabControl.IncrementScrollButton.Bounds.Left - 17, ParentTabControl.IncrementScrollButton.Bounds.Top, 16, 16));
                    }
                    else
                    {
                        // Without a drop-down button, the increment button takes the rightmost
                        // slot.
                        ParentTabControl.IncrementScrollButton.SetBounds(new Rectangle(ParentTabControl.Width - 17,
                            ParentTabControl.TabAlignment == TabAlignment.Top ? 1 : ParentTabControl.Height - 17, 16, 16));
                        ParentTabControl.DecrementScrollButton.SetBounds(new Rectangle(
                            ParentTabControl.IncrementScrollButton.Bounds.Left - 17, ParentTabControl.IncrementScrollButton.Bounds.Top, 16, 16));
                    }

                    ParentTabControl.ShowNavigationButtons = true;
                }
                else
                    ParentTabControl.ShowNavigationButtons = false;
            }
        }

        #endregion

        #region Private properties

        /// <summary>
        /// The control area minus the header strip on the aligned side. Width or height loses one
        /// extra pixel so the far border edge lands on the last pixel inside the control. For
        /// example, with top tabs, a header height of 24 and a 400 by 300 control, this gives
        /// (0,26,399,273).
        /// </summary>
        private Rectangle BorderBounds
        {
            get
            {
                Rectangle bounds;

                if (ParentTabControl.TabAlignment == TabAlignment.Left)
                {
                    bounds = new Rectangle(new Point(_tabHeaderHeight + 3, 0), ParentTabControl.Size);
                    bounds.Width -= (_tabHeaderHeight + 4);
                    bounds.Height -= 1;
                }
                else if (ParentTabControl.TabAlignment == TabAlignment.Right)
                {
                    bounds = new Rectangle(new Point(0, 0), ParentTabControl.Size);
                    bounds.Width -= (_tabHeaderHeight + 4);
                    bounds.Height -= 1;
                }
                else if (ParentTabControl.TabAlignment == TabAlignment.Bottom)
                {
                    bounds = new Rectangle(new Point(0, 0), ParentTabControl.Size);
                    bounds.Height -= (_tabHeaderHeight + 1);
                    bounds.Width -= 1;
                }
                else
                {
                    bounds = new Rectangle(new Point(0, _tabHeaderHeight + 2), ParentTabControl.Size);
                    bounds.Height -= (_tabHeaderHeight + 3);
                    bounds.Width -= 1;
                }

                return bounds;
            }
        }

        #endregion

        #region Private instance methods

        /// <summary>
        /// Paints from the last tab back to the first visible one, using translucent grey colours.
        /// Each tab is clipped to its inflated outline minus its left neighbour's header path,
        /// since the union followed by the xor leaves only the part outside that path. The overlap
        /// is then painted once, by the left neighbour, rather than blended twice.
        /// </summary>
        private void DrawUnselectedTabHeaders(Graphics graphics)
        {
            Color textColor = new Color(0, 0, 0, 140);
            Color backgroundColor = new Color(230, 230, 230, 140);
            Color borderColor = new Color(140, 140, 140, 100);

            for (int index = ParentTabControl.Tabs.Count - 1; index >= ParentTabControl.ScrollIndexOffset; index--)
            {
                Tab2 tab = ParentTabControl.Tabs[index];

                if (ParentTabControl.SelectedTab != tab)
                {
                    // The path and region are created here and disposed below. The neighbour's
                    // HeaderGraphicsPath belongs to the tab and is not disposed.
                    GraphicsPath path = GetInflatedGraphicsPathForClipRegion(tab);
                    Region region = new Region(path);

                    // The first visible tab has no painted left neighbour to carve out.
                    if (index > ParentTabControl.ScrollIndexOffset)
                    {
                        GraphicsPath nextPath = ParentTabControl.Tabs[index - 1].HeaderGraphicsPath;

                        region.Union(nextPath);
                        region.Xor(nextPath);
                    }

                    graphics.SetClip(region);
                    DrawTabHeader(graphics, tab, textColor, backgroundColor, borderColor);
                    graphics.ResetClip();

                    path.Dispose();
                    region.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws the selected header near-opaque and white, then erases the border under its bottom
        /// edge and draws the border line only on either side. This makes the header look joined to
        /// the content area.
        /// </summary>
        private void DrawSelectedTabHeader(Graphics graphics)
        {
            Tab2 tab = ParentTabControl.SelectedTab;
            Rectangle bounds = BorderBounds;
            Color borderColor = new Color(140, 140, 140, 200);

            // With no selection, or with the selection scrolled off, only the full border line
            // across the content bounds is drawn.
            if (tab == null || tab.Index < ParentTabControl.ScrollIndexOffset)
            {
                graphics.DrawLine(new Pen(borderColor), bounds.Left, _tabHeaderHeight + 1, bounds.Right, _tabHeaderHeight + 1);
                return;
            }

            Rectangle headerBounds = tab.HeaderBounds;

            GraphicsPath path = GetInflatedGraphicsPathForClipRegion(tab);
            graphics.SetClip(path);

            Color textColor = new Color(0, 0, 0, 240);
            Color backgroundColor = new Color(255, 255, 255, 240);

            DrawTabHeader(graphics, tab, textColor, backgroundColor, borderColor);

            graphics.ResetClip();
            path.Dispose();

            // Two background-coloured lines, at Bottom minus 1 inset by 4 and at Bottom full
            // width, cover the header outline's bottom stroke.
            Pen pen = new Pen(backgroundColor);

            graphics.DrawLine(pen, new Point(headerBounds.Left + 4, headerBounds.Bottom - 1), new Point(headerBounds.Right - 4, headerBounds.Bottom - 1));
            graphics.DrawLine(pen, new Point(headerBounds.Left, headerBounds.Bottom), new Point(headerBounds.Right, headerBounds.Bottom));
            pen.Dispose();

            Pen borderPen = new Pen(borderColor);

            // Each border segment runs one pixel into the header so it meets the end of the curve.
            graphics.DrawLine(borderPen, bounds.Left, _tabHeaderHeight + 1, headerBounds.Left + 1, _tabHeaderHeight + 1);
            graphics.DrawLine(borderPen, headerBounds.Right - 1, _tabHeaderHeight + 1, bounds.Right, _tabHeaderHeight + 1);
            borderPen.Dispose();
        }

        /// <summary>
        /// Draws nothing unless CheckScrollButtons turned navigation on. Top and bottom tabs use
        /// the horizontal row.
        /// </summary>
        private void DrawScrollButtons(Graphics graphics)
        {
            if (!ParentTabControl.ShowNavigationButtons)
                return;

            if (ParentTabControl.TabAlignment == TabAlignment.Top || ParentTabControl.TabAlignment == TabAlignment.Bottom)
                DrawHorizontalScrollButtons(graphics);
            else
                DrawVerticalScrollButtons(graphics);
        }

        /// <summary>
        /// One arrow image serves all three buttons. It is drawn unrotated for the drop-down,
        /// rotated -90 degrees about the increment button's centre and 90 degrees about the
        /// decrement button's centre. A depressed button shifts its image by a pixel.
        /// </summary>
        private void DrawHorizontalScrollButtons(Graphics graphics)
        {
            Rectangle dropDownBounds = ParentTabControl.TabDropDownButton.Bounds;
            Rectangle incrementBounds = ParentTabControl.IncrementScrollButton.Bounds;
            Rectangle decrementBounds = ParentTabControl.DecrementScrollButton.Bounds;
            Color backColor = ParentTabControl.BackColor;

            ClassicTheme.DrawButton(graphics, dropDownBounds, backColor, ParentTabControl.TabDropDownButton.IsDepressed);
            ClassicTheme.DrawButton(graphics, incrementBounds, backColor, ParentTabControl.IncrementScrollButton.IsDepressed);
            ClassicTheme.DrawButton(graphics, decrementBounds, backColor, ParentTabControl.DecrementScrollButton.IsDepressed);

            Matrix transform = graphics.Transform;

            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16, !ParentTabControl.TabDropDownButton.IsDepressed ? Rectangle.Offset(dropDownBounds, 0, 0) : Rectangle.Offset(dropDownBounds, 1, 1));
			// Rotating about the button centre keeps the rotated image inside that button's
			// bounds.
			transform.RotateAt(-90, incrementBounds.CenterPoint);
            graphics.Transform = transform;
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16, !ParentTabControl.IncrementScrollButton.IsDepressed ? Rectangle.Offset(incrementBounds, 0, 1) : Rectangle.Offset(incrementBounds, -1, 2));
            // Undoes the increment rotation and applies the decrement one before the matrix is
            // assigned to the graphics.
            transform.RotateAt(90, incrementBounds.CenterPoint);
			transform.RotateAt(90, decrementBounds.CenterPoint);
            graphics.Transform = transform;
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16, !ParentTabControl.DecrementScrollButton.IsDepressed ? Rectangle.Offset(decrementBounds, 1, 1) : Rectangle.Offset(decrementBounds, 2, 0));
			// Cancelling the last rotation returns the assigned transform to what it was on entry,
			// so later drawing is not rotated.
			transform.RotateAt(-90, decrementBounds.CenterPoint);
            graphics.Transform = transform;
        }

        /// <summary>
        /// The arrow image is drawn unrotated on the increment button and rotated 180 degrees about
        /// the decrement button's centre.
        /// </summary>
        private void DrawVerticalScrollButtons(Graphics graphics)
        {
            Rectangle incrementBounds = ParentTabControl.IncrementScrollButton.Bounds;
            Rectangle decrementBounds = ParentTabControl.DecrementScrollButton.Bounds;
            Color backColor = ParentTabControl.BackColor;

            ClassicTheme.DrawButton(graphics, incrementBounds, backColor, ParentTabControl.IncrementScrollButton.IsDepressed);
            ClassicTheme.DrawButton(graphics, decrementBounds, backColor, ParentTabControl.DecrementScrollButton.IsDepressed);
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16, !ParentTabControl.DecrementScrollButton.IsDepressed ? Rectangle.Offset(incrementBounds, 1, 1) : Rectangle.Offset(incrementBounds, 2, 0));

            Matrix transform = graphics.Transform;

            transform.RotateAt(180, decrementBounds.CenterPoint);
            graphics.Transform = transform;
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16, !ParentTabControl.IncrementScrollButton.IsDepressed ? Rectangle.Offset(decrementBounds, 0, 0) : Rectangle.Offset(decrementBounds, -1, 1));
            // A second 180-degree turn about the same point completes a full turn, restoring the
            // original transform.
            transform.RotateAt(180, decrementBounds.CenterPoint);
            graphics.Transform = transform;
        }

        /// <summary>
        /// Fills the header path, then lays out the optional image, close button and centred text
        /// inside the header bounds. The border is stroked last, with antialiasing on only for that
        /// stroke.
        /// </summary>
        private void DrawTabHeader(Graphics graphics, Tab2 tab, Color textColor, Color backgroundColor, Color borderColor)
        {
            Rectangle rectangle = tab.HeaderBounds;
            GraphicsPath path = tab.HeaderGraphicsPath;

            SolidBrush brush = new SolidBrush(backgroundColor);
            graphics.FillPath(brush, path);
            brush.Dispose();

            Rectangle textBounds = rectangle;

            if (tab.Image != null)
            {
                // The image is 18 pixels in from the left and vertically centred. For example, a
                // header height of 24 puts it (24-16)/2 = 4 pixels down.
                graphics.DrawImage(tab.Image, new Rectangle(Point.Offset(rectangle.Location, 18, (_tabHeaderHeight - 16) / 2), new Size(16, 16)));
                textBounds.X += 20;
                textBounds.Width -= 20;
            }

            if (tab.ShowCloseButton)
            {
                // The close button is placed 32 pixels back from the right end of the text area.
                // That leaves a 16-pixel gap, clearing the right-hand curve.
                Rectangle closeBounds = new Rectangle(Point.Offset(textBounds.Location, textBounds.Width - 32, (_tabHeaderHeight - 16) / 2), new Size(16, 16));

                // The button shows in full colour only while the mouse is over this tab's button,
                // and in grayscale otherwise.
                if (tab.Equals(ParentTabControl.TabCloseButtonMouseOver))
                    graphics.DrawImage(EmbeddedImageAndIconLibrary.TabCloseButton_16x16, closeBounds);
                else
                    graphics.DrawImageInGrayScale(EmbeddedImageAndIconLibrary.TabCloseButton_16x16, closeBounds);

                // The stored bounds are what close-button hit testing reads, so they are refreshed
                // on every paint.
                tab.CloseButtonBounds = closeBounds;

                // Narrowing the text area keeps centred text from running under the close button.
                textBounds.Width -= 20;
            }

            Pen pen = new Pen(textColor);
            StringFormat stringFormat = new StringFormat();
            stringFormat.ApplyAlignment(Alignment.MiddleCenter);
            graphics.DrawText(pen, Theme.ControlFont, textBounds, stringFormat, tab.Text);
            stringFormat.Dispose();
            pen.Dispose();

            graphics.Antialiasing = true;
            Pen borderPen = new Pen(borderColor);

            graphics.DrawPath(borderPen, tab.HeaderGraphicsPath);
            borderPen.Dispose();
            // Antialiasing is switched back off so later drawing is unaffected.
            graphics.Antialiasing = false;
        }

        /// <summary>
        /// Builds the header shape from bounds inflated by 4 horizontally and 2 vertically, with
        /// wider control-point overshoot than the header outline. The clip then covers the
        /// overhanging side curves, the extra top stroke and the antialiased edge pixels. The
        /// caller disposes the returned path.
        /// </summary>
        public GraphicsPath GetInflatedGraphicsPathForClipRegion(Tab2 tab)
        {
            Rectangle bounds = Rectangle.Inflate(tab.HeaderBounds, 4, 2);

            int left = bounds.X;
            int top = bounds.Y;
            int right = bounds.Right;
            int bottom = bounds.Bottom;

            GraphicsPath path = new GraphicsPath();

            path.AddBezier(new Point(left, bottom - 1), new Point(left + 7, bottom + 4), new Point(left + 11, top - 5), new Point(left + 20, top));
            path.AddLine(new Point(left + 20, top), new Point(right - 20, top));
            path.AddBezier(new Point(right - 20, top), new Point(right - 11, top - 5), new Point(right - 7, bottom + 4), new Point(right, bottom - 1));
            path.AddLine(new Point(right, bottom), new Point(left, bottom));
            path.CloseFigure();

            return path;
        }

        #endregion
    }
}
