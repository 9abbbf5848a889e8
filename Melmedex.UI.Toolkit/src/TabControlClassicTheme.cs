/*
 * Paints a tab control in a classic raised 3D style and computes the geometry of its tab headers.
 * DrawControl paints the unselected headers, then the 3D border, then the selected header over
 * that border, then any scroll buttons. GetGraphicsPathForTab_Standard sizes each header and
 * raises the shared _tabHeaderHeight field. BorderBounds and TabChildControlBounds read that
 * field, so they reflect only the headers whose paths have been computed so far.
 * CheckScrollButtons compares the summed header sizes with the control size to set
 * ShowNavigationButtons and place the buttons, and DrawScrollButtons paints nothing unless that
 * flag is set.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides the basic functionality for drawing the classic theme for a TabControl.
    /// </summary>
    internal class TabControlClassicTheme : TabControlTheme
    {
        #region Fields

        /// <summary>
        /// Header thickness shared by every tab, measured across the strip. It starts at 0 and only
        /// grows in GetGraphicsPathForTab_Standard, so until a path is computed BorderBounds leaves
        /// no room for headers.
        /// </summary>
        private int _tabHeaderHeight;

        #endregion

        #region Constructor

        internal TabControlClassicTheme(TabControl2 parentTabControl) : base(parentTabControl) { }

        #endregion

        #region TabControlTheme implementation

        /// <summary>
        /// Insets the border by 3 px on the left, top and bottom and by 4 px on the right. For
        /// example, a border of (0, 22, 199, 77) gives a child area of (3, 25, 192, 71).
        /// </summary>
        internal override Rectangle TabChildControlBounds
        {
            get
            {
                Rectangle bounds = this.BorderBounds;

                bounds.X += 3;
                bounds.Width -= 7;
                bounds.Y += 3;
                bounds.Height -= 6;

                return bounds;
            }
        }

        /// <summary>
        /// Tests tabs in collection order and returns the first whose header path contains the
        /// point, so where headers overlap the earlier tab wins. Returns null when no header
        /// contains the point, including when there are no tabs.
        /// </summary>
        internal override Tab2 GetTabAtPoint(Point pt)
        {
            foreach (Tab2 tab in this.ParentTabControl.Tabs)
            {
                if (tab.HeaderGraphicsPath.Contains(pt))
                {
                    return tab;
                }
            }

            return null;
        }

        /// <summary>
        /// The order matters: the selected header is painted after the border, so its enlarged
        /// background fill covers the border pixels next to it. Scroll buttons come last so they
        /// sit above any headers that run under them.
        /// </summary>
        internal override void DrawControl(Graphics graphics)
        {
            this.DrawUnselectedTabHeaders(graphics);
            ClassicTheme.DrawBorder3D(graphics, this.BorderBounds);
            this.DrawSelectedTabHeader(graphics);
            this.DrawScrollButtons(graphics);
        }

        /// <summary>
        /// Every alignment shares one offset algorithm; see GetTabHeaderOffsets_Standard.
        /// </summary>
        internal override int[] GetTabHeaderOffsets(IList<Tab2> tabs, bool assignOffsets)
        {
            return this.GetTabHeaderOffsets_Standard(tabs, assignOffsets);
        }

        /// <summary>
        /// Every alignment shares one rectangular header shape; see GetGraphicsPathForTab_Standard.
        /// </summary>
        internal override GraphicsPath GetGraphicsPathForTab(Tab2 tab, out Rectangle boundingRectangle)
        {
            return this.GetGraphicsPathForTab_Standard(tab, out boundingRectangle);
        }

        /// <summary>
        /// Decides whether the headers overflow the control and, if they do, places 16x16
        /// navigation buttons and sets ShowNavigationButtons. Each branch that shows buttons
        /// returns early, so reaching the end means no overflow and the buttons are hidden. The
        /// sums use HeaderBounds only, without the 1 px gaps or overlaps added by the offset
        /// calculation.
        /// </summary>
        internal override void CheckScrollButtons()
        {
            // Side-aligned tabs stack vertically, so their heights are compared with the control
            // height. Top and bottom tabs compare their widths with the control width.
            if (this.ParentTabControl.TabAlignment == TabAlignment.Left || this.ParentTabControl.TabAlignment == TabAlignment.Right)
            {
                int totalHeight = 0;

                foreach (Tab2 tab in this.ParentTabControl.Tabs)
                {
                    totalHeight += tab.HeaderBounds.Height;
                }

                if (this.ParentTabControl.Tabs.Count > 0 && totalHeight > this.ParentTabControl.Height)
                {
                    // Increment sits in the bottom corner on the tab side, at x = 1 for Left and
                    // Width - 18 for Right. Decrement sits 17 px above it, leaving a 1 px gap
                    // between the two.
                    this.ParentTabControl.IncrementScrollButton.SetBounds(new Rectangle(this.ParentTabControl.TabAlignment == TabAlignment.Left ? 1 : this.ParentTabControl.Width - 18, this.ParentTabControl.Height - 17, 16, 16));
                    this.ParentTabControl.DecrementScrollButton.SetBounds(new Rectangle(this.ParentTabControl.IncrementScrollButton.Bounds.Left, this.ParentTabControl.IncrementScrollButton.Bounds.Top - 17, 16, 16));

                    this.ParentTabControl.ShowNavigationButtons = true;
                    return;
                }
            }
            else
            {
                int totalWidth = 0;

                foreach (Tab2 tab in this.ParentTabControl.Tabs)
                {
                    totalWidth += tab.HeaderBounds.Width;
                }

                if (this.ParentTabControl.Tabs.Count > 0 && totalWidth > this.ParentTabControl.Width)
                {
                    // With the drop-down button, the three buttons run leftwards from the right
                    // edge in 17 px steps. For Width = 300 they sit at x = 283, 266 and 249. The
                    // row is y = 1 for Top and Height - 17 otherwise.
                    if (this.ParentTabControl.ShowDropDownButton)
                    {
                        this.ParentTabControl.TabDropDownButton.SetBounds(new Rectangle(this.ParentTabControl.Width - 17, this.ParentTabControl.TabAlignment == TabAlignment.Top ? 1 : this.ParentTabControl.Height - 17, 16, 16));
                        this.ParentTabControl.IncrementScrollButton.SetBounds(new Rectangle(this.ParentTabControl.TabDropDownButton.Bounds.Left - 17, this.ParentTabControl.TabDropDownButton.Bounds.Top, 16, 16));
                        this.ParentTabControl.DecrementScrollButton.SetBounds(new Rectangle(this.ParentTabControl.IncrementScrollButton.Bounds.Left - 17, this.ParentTabControl.IncrementScrollButton.Bounds.Top, 16, 16));
                    }
                    else
                    {
                        this.ParentTabControl.IncrementScrollButton.SetBounds(new Rectangle(this.ParentTabControl.Width - 17, this.ParentTabControl.TabAlignment == TabAlignment.Top ? 1 : this.ParentTabControl.Height - 17, 16, 16));
                        this.ParentTabControl.DecrementScrollButton.SetBounds(new Rectangle(this.ParentTabControl.IncrementScrollButton.Bounds.Left - 17, this.ParentTabControl.IncrementScrollButton.Bounds.Top, 16, 16));
                    }

                    this.ParentTabControl.ShowNavigationButtons = true;
                    return;
                }
            }

            // No overflow, or no tabs, so the buttons are hidden and DrawScrollButtons draws
            // nothing.
            this.ParentTabControl.ShowNavigationButtons = false;
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Frame of the 3D border: the control size with the header strip cut off the tab side. The
        /// right and bottom are trimmed by 1 px so the frame's last pixel stays inside the control.
        /// </summary>
        private Rectangle BorderBounds
        {
            get
            {
                Rectangle bounds;
                // For Size = 200x100 and _tabHeaderHeight = 20, Left gives (23, 0, 176, 99), Right
                // gives (0, 0, 176, 99), Bottom gives (0, 0, 199, 79) and Top gives (0, 22, 199,
                // 77).
                if (this.ParentTabControl.TabAlignment == TabAlignment.Left)
                {
                    bounds = new Rectangle(new Point(_tabHeaderHeight + 3, 0), this.ParentTabControl.Size);
                    bounds.Width -= _tabHeaderHeight + 4;
                    bounds.Height -= 1;
                }
                else if (this.ParentTabControl.TabAlignment == TabAlignment.Right)
                {
                    bounds = new Rectangle(new Point(0, 0), this.ParentTabControl.Size);
                    bounds.Width -= _tabHeaderHeight + 4;
                    bounds.Height -= 1;
                }
                else if (this.ParentTabControl.TabAlignment == TabAlignment.Bottom)
                {
                    bounds = new Rectangle(new Point(0, 0), this.ParentTabControl.Size);
                    bounds.Height -= _tabHeaderHeight + 1;
                    bounds.Width -= 1;
                }
                else
                {
                    // Any alignment other than Left, Right or Bottom is treated as Top. The top
                    // edge at _tabHeaderHeight + 2 equals the bottom of a header placed at y = 2,
                    // so the headers sit directly on the border.
                    bounds = new Rectangle(new Point(0, _tabHeaderHeight + 2), this.ParentTabControl.Size);
                    bounds.Height -= _tabHeaderHeight + 3;
                    bounds.Width -= 1;
                }

                return bounds;
            }
        }

        /// <summary>
        /// Paints every header except the selected one, so the selected header can be painted later
        /// on top of the border. Anything other than Left, Right or Bottom uses the Top painter.
        /// </summary>
        private void DrawUnselectedTabHeaders(Graphics graphics)
        {
            foreach (Tab2 tab in this.ParentTabControl.Tabs)
            {
                if (this.ParentTabControl.SelectedTab != tab)
                {
                    if (this.ParentTabControl.TabAlignment == TabAlignment.Left)
                    {
                        DrawTabHeader_Standard_Left(graphics, tab);
                    }
                    else if (this.ParentTabControl.TabAlignment == TabAlignment.Right)
                    {
                        DrawTabHeader_Standard_Right(graphics, tab);
                    }
                    else if (this.ParentTabControl.TabAlignment == TabAlignment.Bottom)
                    {
                        DrawTabHeader_Standard_Bottom(graphics, tab);
                    }
                    else
                    {
                        DrawTabHeader_Standard_Top(graphics, tab);
                    }
                }
            }
        }

        /// <summary>
        /// With no selection there is no raised header to paint and no focus rectangle.
        /// </summary>
        private void DrawSelectedTabHeader(Graphics graphics)
        {
            if (this.ParentTabControl.SelectedTab == null)
            {
                return;
            }

            if (this.ParentTabControl.TabAlignment == TabAlignment.Left)
            {
                DrawTabHeader_Standard_Left(graphics, this.ParentTabControl.SelectedTab);
            }
            else if (this.ParentTabControl.TabAlignment == TabAlignment.Right)
            {
                DrawTabHeader_Standard_Right(graphics, this.ParentTabControl.SelectedTab);
            }
            else if (this.ParentTabControl.TabAlignment == TabAlignment.Bottom)
            {
                DrawTabHeader_Standard_Bottom(graphics, this.ParentTabControl.SelectedTab);
            }
            else
            {
                DrawTabHeader_Standard_Top(graphics, this.ParentTabControl.SelectedTab);
            }

            // The dotted focus rectangle is inset 4 px from the unenlarged HeaderBounds, not from
            // the grown area painted for the selected tab.
            if (this.ParentTabControl.Focused)
            {
                Pen focusPen = new Pen(Utilities.Palette.Black);
                focusPen.DashStyle = DashStyle.Dot;

                graphics.DrawRectangle(focusPen, Rectangle.Inflate(this.ParentTabControl.SelectedTab.HeaderBounds, -4, -4));
            }
        }

        /// <summary>
        /// Depends on CheckScrollButtons having set ShowNavigationButtons and the button bounds.
        /// Top and Bottom use the horizontal row; Left and Right use the vertical stack.
        /// </summary>
        private void DrawScrollButtons(Graphics graphics)
        {
            if (!this.ParentTabControl.ShowNavigationButtons)
            {
                return;
            }

            if (this.ParentTabControl.TabAlignment == TabAlignment.Top || this.ParentTabControl.TabAlignment == TabAlignment.Bottom)
            {
                DrawHorizontalScrollButtons(graphics);
                return;
            }

            DrawVerticalScrollButtons(graphics);
        }

        /// <summary>
        /// Paints the drop-down, increment and decrement buttons, then one arrow image on each. The
        /// drop-down arrow is drawn unrotated. When a button is depressed, its arrow is shifted by
        /// 1 px so it appears pressed in.
        /// </summary>
        private void DrawHorizontalScrollButtons(Graphics graphics)
        {
            Rectangle tabDropDownButtonBounds = this.ParentTabControl.TabDropDownButton.Bounds;
            Rectangle incrementButtonBounds = this.ParentTabControl.IncrementScrollButton.Bounds;
            Rectangle decrementButtonBounds = this.ParentTabControl.DecrementScrollButton.Bounds;
            Color baseColor = this.ParentTabControl.BackColor;

            ClassicTheme.DrawButton(graphics, tabDropDownButtonBounds, baseColor, this.ParentTabControl.TabDropDownButton.IsDepressed);
            ClassicTheme.DrawButton(graphics, incrementButtonBounds, baseColor, this.ParentTabControl.IncrementScrollButton.IsDepressed);
            ClassicTheme.DrawButton(graphics, decrementButtonBounds, baseColor, this.ParentTabControl.DecrementScrollButton.IsDepressed);

            // Each rotation is applied to this matrix and assigned back to the graphics. Each is
            // later undone by the opposite rotation about the same centre, so the graphics ends
            // with the transform it started with.
            Matrix transform = graphics.Transform;

            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16, !this.ParentTabControl.TabDropDownButton.IsDepressed ? Rectangle.Offset(tabDropDownButtonBounds, 0, 0) : Rectangle.Offset(tabDropDownButtonBounds, 1, 1));

            // The increment arrow is rotated -90 degrees about the button centre and the decrement
            // arrow +90 degrees. Their depressed offsets are given in the rotated space, so they
            // differ from the unrotated (1, 1) shift.
            transform.RotateAt(-90f, incrementButtonBounds.CenterPoint);
            graphics.Transform = transform;
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16, !this.ParentTabControl.IncrementScrollButton.IsDepressed ? Rectangle.Offset(incrementButtonBounds, 0, 1) : Rectangle.Offset(incrementButtonBounds, -1, 2));
            transform.RotateAt(90f, incrementButtonBounds.CenterPoint);
            transform.RotateAt(90f, decrementButtonBounds.CenterPoint);
            graphics.Transform = transform;
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16, !this.ParentTabControl.DecrementScrollButton.IsDepressed ? Rectangle.Offset(decrementButtonBounds, 1, 1) : Rectangle.Offset(decrementButtonBounds, 2, 0));
            transform.RotateAt(-90f, decrementButtonBounds.CenterPoint);
            graphics.Transform = transform;
        }

        /// <summary>
        /// Paints only the increment and decrement buttons; side-aligned tabs have no drop-down
        /// button. The increment arrow is unrotated, and the decrement arrow is the same image
        /// turned 180 degrees about its button centre, a turn that is undone afterwards.
        /// </summary>
        private void DrawVerticalScrollButtons(Graphics graphics)
        {
            Rectangle incrementButtonBounds = this.ParentTabControl.IncrementScrollButton.Bounds;
            Rectangle decrementButtonBounds = this.ParentTabControl.DecrementScrollButton.Bounds;
            Color baseColor = this.ParentTabControl.BackColor;

            ClassicTheme.DrawButton(graphics, incrementButtonBounds, baseColor, this.ParentTabControl.IncrementScrollButton.IsDepressed);
            ClassicTheme.DrawButton(graphics, decrementButtonBounds, baseColor, this.ParentTabControl.DecrementScrollButton.IsDepressed);

            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16, !this.ParentTabControl.IncrementScrollButton.IsDepressed ? Rectangle.Offset(incrementButtonBounds, 1, 1) : Rectangle.Offset(incrementButtonBounds, 2, 0));

            Matrix transform = graphics.Transform;
            transform.RotateAt(180f, decrementButtonBounds.CenterPoint);
            graphics.Transform = transform;
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlackSmall_16x16, !this.ParentTabControl.DecrementScrollButton.IsDepressed ? Rectangle.Offset(decrementButtonBounds, 0, 0) : Rectangle.Offset(decrementButtonBounds, -1, 1));
            transform.RotateAt(180f, decrementButtonBounds.CenterPoint);
            graphics.Transform = transform;
        }

        /// <summary>
        /// Paints a header on the left side. It draws highlight and shadow edges on three sides,
        /// leaving the right side open towards the page. The image, close button and text are then
        /// laid out in a frame rotated -90 degrees, so they read along the header.
        /// </summary>
        private void DrawTabHeader_Standard_Left(Graphics graphics, Tab2 tab)
        {
            Rectangle bounds = tab.HeaderBounds;

            // The selected header grows 2 px left, 1 px right and 2 px up and down, and is filled
            // with BackColor one pixel wider still. The fill covers the border column it touches.
            if (tab.Selected)
            {
                bounds.X -= 2;
                bounds.Width += 3;
                bounds.Y -= 2;
                bounds.Height += 4;

                SolidBrush backgroundBrush = new SolidBrush(this.ParentTabControl.BackColor);
                graphics.FillRectangle(backgroundBrush, new Rectangle(bounds.X, bounds.Y, bounds.Width + 1, bounds.Height));
                backgroundBrush.Dispose();
            }

            // White highlight on the top and left edges, with a stepped pixel at the top-left
            // corner. Dark grey and grey run along the bottom as the shadow.
            graphics.DrawLine(Pens.White, bounds.Left + 2, bounds.Top, bounds.Right, bounds.Top);
            graphics.DrawLine(Pens.White, bounds.Left + 1, bounds.Top + 1, bounds.Left + 2, bounds.Top + 1);
            graphics.DrawLine(Pens.White, bounds.Left, bounds.Top + 2, bounds.Left, bounds.Bottom - 2);

            graphics.DrawLine(Pens.DarkGray, bounds.Right, bounds.Bottom, bounds.Left + 2, bounds.Bottom);
            graphics.DrawLine(Pens.DarkGray, bounds.Left + 2, bounds.Bottom - 1, bounds.Left + 1, bounds.Bottom - 1);
            graphics.DrawLine(Pens.Gray, bounds.Right, bounds.Bottom - 1, bounds.Left + 2, bounds.Bottom - 1);

            // Rotating about the header centre lets the content be laid out as if the header were
            // horizontal.
            Matrix transform = graphics.Transform;

            transform.RotateAt(-90f, bounds.CenterPoint);
            graphics.Transform = transform;

            // Swaps width and height around the same centre. For bounds (2, 10, 24, 80), the
            // offset (80 - 24) / 2 = 28 gives (-26, 39, 80, 24), whose centre (14, 51) is one
            // pixel below the header centre (14, 50).
            Rectangle tabContentBounds = new Rectangle(bounds.Left - (bounds.Height - bounds.Width) / 2, bounds.Top + (bounds.Height - bounds.Width) / 2 + 1, bounds.Height, bounds.Width);
            if (tab.Selected)
            {
                tabContentBounds.Y += 1;
            }

            if (tab.Image != null)
            {
                graphics.DrawImage(tab.Image, new Rectangle(Point.Offset(tabContentBounds.Location, 8, tab.Selected ? 3 : 2), new Size(16, 16)));
                tabContentBounds.X += 20;
                tabContentBounds.Width -= 20;
            }

            if (tab.ShowCloseButton)
            {
                // The close icon takes the last 20 px of the content that remains after the image,
                // that is a 16 px icon plus a 4 px gap. It is shown in colour only while the mouse
                // is over this tab's close button, and in grey scale otherwise.
                Rectangle closeButtonBounds = new Rectangle(Point.Offset(tabContentBounds.Location, tabContentBounds.Width - 20, tab.Selected ? 3 : 2), new Size(16, 16));

                if (tab.Equals(this.ParentTabControl.TabCloseButtonMouseOver))
                {
                    graphics.DrawImage(EmbeddedImageAndIconLibrary.TabCloseButton_16x16, closeButtonBounds);
                }
                else
                {
                    graphics.DrawImageInGrayScale(EmbeddedImageAndIconLibrary.TabCloseButton_16x16, closeButtonBounds);
                }

                // Records the close button rectangle as computed, which is in the rotated
                // coordinate space current at this point.
                tab.CloseButtonBounds = closeButtonBounds;

                tabContentBounds.Width -= 20;
            }

            Pen foregroundPen = new Pen(this.ParentTabControl.ForeColor);
            StringFormat stringFormat = new StringFormat();
            stringFormat.ApplyAlignment(Alignment.MiddleLeft);

            graphics.DrawText(foregroundPen, Theme.ControlFont, tabContentBounds, stringFormat, tab.Text);
            foregroundPen.Dispose();

            transform.RotateAt(90f, bounds.CenterPoint);
            graphics.Transform = transform;
        }

        /// <summary>
        /// Mirror of the left painter: highlight on top, shadows on the right and bottom, the left
        /// side left open, and the content rotated +90 degrees. A selected header grows 2 px on
        /// both horizontal sides. Its content frame has no extra 1 px vertical shift, and its image
        /// and close button sit 4 px down when selected, against 3 px on the left.
        /// </summary>
        private void DrawTabHeader_Standard_Right(Graphics graphics, Tab2 tab)
        {
            Rectangle bounds = tab.HeaderBounds;

            if (tab.Selected)
            {
                bounds.X -= 2;
                bounds.Width += 4;
                bounds.Y -= 2;
                bounds.Height += 4;

                SolidBrush backgroundBrush = new SolidBrush(this.ParentTabControl.BackColor);
                graphics.FillRectangle(backgroundBrush, new Rectangle(bounds.X, bounds.Y, bounds.Width + 1, bounds.Height));
                backgroundBrush.Dispose();
            }

            graphics.DrawLine(Pens.White, bounds.Left, bounds.Top, bounds.Right - 2, bounds.Top);
            graphics.DrawLine(Pens.White, bounds.Right - 1, bounds.Top + 1, bounds.Right - 1, bounds.Top + 2);

            graphics.DrawLine(Pens.DarkGray, bounds.Right, bounds.Top + 2, bounds.Right, bounds.Bottom - 2);
            graphics.DrawLine(Pens.DarkGray, bounds.Right - 1, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 2);
            graphics.DrawLine(Pens.Gray, bounds.Right - 1, bounds.Top + 2, bounds.Right - 1, bounds.Bottom - 2);

            graphics.DrawLine(Pens.DarkGray, bounds.Right - 2, bounds.Bottom, bounds.Left, bounds.Bottom);
            graphics.DrawLine(Pens.Gray, bounds.Right - 2, bounds.Bottom - 1, bounds.Left, bounds.Bottom - 1);

            Matrix transform = graphics.Transform;

            // Rotating +90 degrees makes the text run the opposite way to the left-side headers.
            // The rotation is reversed with -90 degrees at the end of the method.
            transform.RotateAt(90f, bounds.CenterPoint);
            graphics.Transform = transform;

            Rectangle tabContentBounds = new Rectangle(bounds.Left - (bounds.Height - bounds.Width) / 2, bounds.Top + (bounds.Height - bounds.Width) / 2, bounds.Height, bounds.Width);

            if (tab.Image != null)
            {
                graphics.DrawImage(tab.Image, new Rectangle(Point.Offset(tabContentBounds.Location, 8, tab.Selected ? 4 : 2), new Size(16, 16)));
                tabContentBounds.X += 20;
                tabContentBounds.Width -= 20;
            }

            if (tab.ShowCloseButton)
            {
                Rectangle closeButtonBounds = new Rectangle(Point.Offset(tabContentBounds.Location, tabContentBounds.Width - 20, tab.Selected ? 4 : 2), new Size(16, 16));

                if (tab.Equals(this.ParentTabControl.TabCloseButtonMouseOver))
                {
                    graphics.DrawImage(EmbeddedImageAndIconLibrary.TabCloseButton_16x16, closeButtonBounds);
                }
                else
                {
                    graphics.DrawImageInGrayScale(EmbeddedImageAndIconLibrary.TabCloseButton_16x16, closeButtonBounds);
                }

                tab.CloseButtonBounds = closeButtonBounds;

                tabContentBounds.Width -= 20;
            }

            Pen foregroundPen = new Pen(this.ParentTabControl.ForeColor);
            StringFormat stringFormat = new StringFormat();
            stringFormat.ApplyAlignment(Alignment.MiddleLeft);

            graphics.DrawText(foregroundPen, Theme.ControlFont, tabContentBounds, stringFormat, tab.Text);
            foregroundPen.Dispose();

            transform.RotateAt(-90f, bounds.CenterPoint);
            graphics.Transform = transform;
        }

        /// <summary>
        /// Paints a header below the border with no top edge, so it stays open towards the page.
        /// Its content is drawn unrotated.
        /// </summary>
        private void DrawTabHeader_Standard_Bottom(Graphics graphics, Tab2 tab)
        {
            Rectangle bounds = tab.HeaderBounds;

            // A selected header grows 2 px each side and 1 px down, keeping its top, and the fill
            // goes one pixel further down. The header overlaps the border: for Height = 100 and
            // header height 20, the header starts at y = 78 while the border's bottom edge is y =
            // 79.
            if (tab.Selected)
            {
                bounds.X -= 2;
                bounds.Width += 4;
                bounds.Height += 1;

                SolidBrush backgroundBrush = new SolidBrush(this.ParentTabControl.BackColor);
                graphics.FillRectangle(backgroundBrush, new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height + 1));
                backgroundBrush.Dispose();
            }

            graphics.DrawLine(Pens.White, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 2);
            graphics.DrawLine(Pens.White, bounds.Left + 1, bounds.Bottom - 1, bounds.Left + 2, bounds.Bottom - 1);

            graphics.DrawLine(Pens.DarkGray, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom - 2);
            graphics.DrawLine(Pens.DarkGray, bounds.Right - 1, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 2);
            graphics.DrawLine(Pens.Gray, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 2);

            graphics.DrawLine(Pens.DarkGray, bounds.Right - 2, bounds.Bottom, bounds.Left + 2, bounds.Bottom);
            graphics.DrawLine(Pens.Gray, bounds.Right - 2, bounds.Bottom - 1, bounds.Left + 2, bounds.Bottom - 1);

            // Content is shifted 1 px down. The image and close button sit 2 px below that whether
            // or not the tab is selected.
            Rectangle tabContentBounds = bounds;

            tabContentBounds.Y += 1;

            if (tab.Image != null)
            {
                graphics.DrawImage(tab.Image, new Rectangle(Point.Offset(tabContentBounds.Location, 8, 2), new Size(16, 16)));
                tabContentBounds.X += 20;
                tabContentBounds.Width -= 20;
            }

            if (tab.ShowCloseButton)
            {
                Rectangle closeButtonBounds = new Rectangle(Point.Offset(tabContentBounds.Location, tabContentBounds.Width - 20, 2), new Size(16, 16));

                if (tab.Equals(this.ParentTabControl.TabCloseButtonMouseOver))
                {
                    graphics.DrawImage(EmbeddedImageAndIconLibrary.TabCloseButton_16x16, closeButtonBounds);
                }
                else
                {
                    graphics.DrawImageInGrayScale(EmbeddedImageAndIconLibrary.TabCloseButton_16x16, closeButtonBounds);
                }

                tab.CloseButtonBounds = closeButtonBounds;

                tabContentBounds.Width -= 20;
            }

            Pen foreground = new Pen(this.ParentTabControl.ForeColor);
            StringFormat stringFormat = new StringFormat();
            stringFormat.ApplyAlignment(Alignment.MiddleLeft);

            graphics.DrawText(foreground, Theme.ControlFont, tabContentBounds, stringFormat, tab.Text);
            foreground.Dispose();
        }

        /// <summary>
        /// Paints a header above the border: a white left edge and top edge with a stepped corner,
        /// and a dark grey and grey right edge. No bottom edge is drawn, so the header opens onto
        /// the page.
        /// </summary>
        private void DrawTabHeader_Standard_Top(Graphics graphics, Tab2 tab)
        {
            Rectangle bounds = tab.HeaderBounds;

            // A selected header grows 2 px each side and 2 px up while keeping its bottom. Its
            // fill extends one pixel further down, onto the border's top row at _tabHeaderHeight +
            // 2, hiding the border line beneath the tab.
            if (tab.Selected)
            {
                bounds.X -= 2;
                bounds.Width += 4;
                bounds.Y -= 2;
                bounds.Height += 2;

                SolidBrush backgroundBrush = new SolidBrush(this.ParentTabControl.BackColor);
                graphics.FillRectangle(backgroundBrush, new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height + 1));
                backgroundBrush.Dispose();
            }

            // For a selected tab these edges follow the enlarged bounds, so it stands 2 px taller
            // and 4 px wider than its neighbours.
            graphics.DrawLine(Pens.White, bounds.Left, bounds.Top + 2, bounds.Left, bounds.Bottom);
            graphics.DrawLine(Pens.White, bounds.Left + 1, bounds.Top + 1, bounds.Left + 1, bounds.Top + 2);
            graphics.DrawLine(Pens.White, bounds.Left + 2, bounds.Top, bounds.Right - 2, bounds.Top);

            graphics.DrawLine(Pens.DarkGray, bounds.Right, bounds.Top + 2, bounds.Right, bounds.Bottom);
            graphics.DrawLine(Pens.DarkGray, bounds.Right - 1, bounds.Top + 1, bounds.Right - 1, bounds.Top + 2);
            graphics.DrawLine(Pens.Gray, bounds.Right - 1, bounds.Top + 2, bounds.Right - 1, bounds.Bottom);

            Rectangle tabContentBounds = bounds;
            tabContentBounds.Y += 1;

            if (tab.Image != null)
            {
                // The image is placed relative to the header bounds rather than to the 1
                // px-shifted content frame, at 3 px down, or 4 px when selected.
                graphics.DrawImage(tab.Image, new Rectangle(Point.Offset(bounds.Location, 8, tab.Selected ? 4 : 3), new Size(16, 16)));
                tabContentBounds.X += 20;
                tabContentBounds.Width -= 20;
            }

            if (tab.ShowCloseButton)
            {
                Rectangle closeButtonBounds = new Rectangle(Point.Offset(tabContentBounds.Location, tabContentBounds.Width - 20, tab.Selected ? 4 : 3), new Size(16, 16));

                if (tab.Equals(this.ParentTabControl.TabCloseButtonMouseOver))
                {
                    graphics.DrawImage(EmbeddedImageAndIconLibrary.TabCloseButton_16x16, closeButtonBounds);
                }
                else
                {
                    graphics.DrawImageInGrayScale(EmbeddedImageAndIconLibrary.TabCloseButton_16x16, closeButtonBounds);
                }

                tab.CloseButtonBounds = closeButtonBounds;

                tabContentBounds.Width -= 20;
            }

            Pen foregroundPen = new Pen(this.ParentTabControl.ForeColor);
            StringFormat stringFormat = new StringFormat();
            stringFormat.ApplyAlignment(Alignment.MiddleLeft);

            graphics.DrawText(foregroundPen, Theme.ControlFont, tabContentBounds, stringFormat, tab.Text);
            foregroundPen.Dispose();
        }

        /// <summary>
        /// Returns each tab's position along the strip, measured from the first visible tab at
        /// ScrollIndexOffset. When assignOffsets is true it also pushes each value to its tab, so
        /// callers can compute the positions without changing any tab. Tabs after the scroll index
        /// get increasing offsets, and tabs before it get offsets of zero or below.
        /// </summary>
        private int[] GetTabHeaderOffsets_Standard(IList<Tab2> tabs, bool assignOffsets)
        {
            int[] offsetsPerTab = new int[tabs.Count];

            // The first visible tab starts 2 px in from the edge.
            int offset = 2;

            // Go forwards.
            for (int i = this.ParentTabControl.ScrollIndexOffset; i < this.ParentTabControl.Tabs.Count; i++)
            {
                Tab2 tab = this.ParentTabControl.Tabs[i];

                offsetsPerTab[i] = offset;
                if (assignOffsets)
                {
                    tab.SetHeaderOffset(offset);
                }

                if (this.ParentTabControl.TabAlignment == TabAlignment.Top || this.ParentTabControl.TabAlignment == TabAlignment.Bottom)
                {
                    // Horizontal headers are separated by a 1 px gap. For widths 50 and 60
                    // starting at index 0, the offsets are 2, 53 and 114.
                    offset += tab.NonTranslatedHeaderBounds.Width + 1;
                }
                else
                {
                    // Vertical headers overlap by 1 px, so adjoining edges share a row.
                    offset += tab.NonTranslatedHeaderBounds.Height - 1;
                }
            }

            // Tabs before the scroll index are walked from nearest to farthest, each placed before
            // the previous start. With the reset to 0, a 50 px wide tab just before the index gets
            // offset -49.
            offset = 0;

            // Go backwards.
            for (int i = this.ParentTabControl.ScrollIndexOffset - 1; i >= 0; i--)
            {
                Tab2 tab = this.ParentTabControl.Tabs[i];

                if (this.ParentTabControl.TabAlignment == TabAlignment.Top || this.ParentTabControl.TabAlignment == TabAlignment.Bottom)
                {
                    offset -= tab.NonTranslatedHeaderBounds.Width - 1;
                }
                else
                {
                    offset -= tab.NonTranslatedHeaderBounds.Height - 1;
                }

                offsetsPerTab[i] = offset;
                if (assignOffsets)
                {
                    tab.SetHeaderOffset(offset);
                }
            }

            return offsetsPerTab;
        }

        /// <summary>
        /// Builds a rectangular header path and returns its bounds. On the strip axis the rectangle
        /// sits at 0. Across the strip it sits 2 px in on the Top and Left sides and just inside
        /// the far edge for Bottom and Right.
        /// </summary>
        private GraphicsPath GetGraphicsPathForTab_Standard(Tab2 tab, out Rectangle boundingRectangle)
        {
            // Header thickness is the font height with a 16 px minimum, so a 16 px icon fits, plus
            // 4 px. A 13 px font gives 20.
            int height = this.ParentTabControl.Font.Height;
            if (height < 16)
            {
                height = 16;
            }
            height += 4;

            // Ratchets the shared thickness up to the largest value seen so every header shares
            // it. A tab measured before a taller one keeps its smaller height until its path is
            // rebuilt.
            if (_tabHeaderHeight < height)
            {
                _tabHeaderHeight = height;
            }
            else
            {
                height = _tabHeaderHeight;
            }

            // Length along the strip is the text width plus 12 px of padding, plus 20 px each for
            // an image and a close button. This matches the 20 px the painters take off for each
            // before drawing the text.
            int width = tab.TextSize.Width + 12;
            if (tab.Image != null)
            {
                width += 20;
            }
            if (tab.ShowCloseButton)
            {
                width += 20;
            }

            // Bottom tabs start at Height - _tabHeaderHeight - 2, and Right tabs at Width -
            // _tabHeaderHeight - 3. For 200x100 and a thickness of 20, that is y = 78 and x = 177.
            int tabX, tabY;
            if (this.ParentTabControl.TabAlignment == TabAlignment.Top || this.ParentTabControl.TabAlignment == TabAlignment.Bottom)
            {
                tabX = 0;
                if (this.ParentTabControl.TabAlignment == TabAlignment.Bottom)
                {
                    tabY = this.ParentTabControl.Height - _tabHeaderHeight - 2;
                }
                else
                {
                    tabY = 2;
                }
            }
            else
            {
                tabY = 0;
                if (this.ParentTabControl.TabAlignment == TabAlignment.Right)
                {
                    tabX = this.ParentTabControl.Width - _tabHeaderHeight - 3;
                }
                else
                {
                    tabX = 2;
                }

                // Side tabs are laid out along the height, so the length and thickness are
                // swapped. The header is then thickness wide and text length tall.
                int tempSwitch = height;
                height = width;
                width = tempSwitch;
            }

            GraphicsPath tabHeaderPath = new GraphicsPath();
            // The caller receives these untranslated bounds through the out parameter. The path
            // holds the same rectangle.
            boundingRectangle = new Rectangle(tabX, tabY, width, height);
            tabHeaderPath.AddRectangle(boundingRectangle);

            return tabHeaderPath;
        }

        #endregion
    }
}
