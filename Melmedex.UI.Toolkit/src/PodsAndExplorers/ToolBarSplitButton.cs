/*
 * Splits a drop-down button into two parts: a mouse down on the right part toggles the panel, and
 * a mouse up on the left part closes any open panel and raises Click. The left part runs from the
 * button's left edge to the image's end plus 4 in Image mode, or to the text's end otherwise, and
 * the right part is the rest, marked by a vertical line. The button grows by 6 pixels in Image
 * mode and 5 otherwise, and the triangle shifts right by the same amount.
 */
using System;

using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>
    ///  Toolbar button split into a clickable section and a drop down section.
    /// </summary>
    public class ToolBarSplitButton : ToolBarDropDownButton
    {
        // Members

        /// <summary>
        /// This event is raised when the left half of the SplitButton is clicked.
        /// </summary>
        public event EventDelegate Click;

        /// <summary>
        /// Public constructor.
        /// </summary>
        public ToolBarSplitButton()
        {
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="text">Text</param>
        public ToolBarSplitButton(string text)
            :
            base(text)
        {
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="image">Image</param>
        public ToolBarSplitButton(Image image)
            :
            base(image)
        {
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="image">Image</param>
        public ToolBarSplitButton(string text, Image image)
            :
            base(text, image)
        {
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="image">Image</param>
        /// <param name="dropDownStyle">Dropdown Style: <see cref="T:Melmedex.UI.Toolkit.PodsAndExplorers.ToolBarDropDownStyle"/></param>
        public ToolBarSplitButton(string text, Image image, ToolBarDropDownStyle dropDownStyle)
            :
            base(text, image, dropDownStyle)
        {
        }

        // Raised from base class.
        protected internal override Melmedex.UI.Toolkit.Drawing.Size GetPreferredSize(ToolBar.ToolBarDisplayMode displayMode)
        {
            Melmedex.UI.Toolkit.Drawing.Size s = base.GetPreferredSize(displayMode);

            // Adds 6 pixels in Image mode or 5 otherwise on top of the width the base already
            // added for the triangle, matching the shift in DropDownTriangleBounds.
            if (DisplayMode == ToolBar.ToolBarDisplayMode.Image)
            {
                s.Width += 6;
            }
            else
            {
                s.Width += 5;
            }
            return s;
        }

        protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            base.OnPaint(graphics);

            // Draw separator line
            Rectangle rBounds = RightSectionBounds;
            Melmedex.UI.Toolkit.Drawing.Pen p = new Melmedex.UI.Toolkit.Drawing.Pen(Melmedex.Utilities.Palette.Black);
            // The divider runs along the right part's left edge, inset 3 pixels at top and bottom:
            // a 24-high button at Y 0 gets a line from Y 3 to Y 21.
            graphics.DrawLine(p, new Point(rBounds.Left, rBounds.Top + 3), new Point(rBounds.Left, rBounds.Bottom - 3));
            p.Dispose();
        }

        protected override bool OnMouseDown(MouseEventArgs args)
        {
            // The base handler is not called, since it would toggle the panel on every press; the
            // pressed flag is set here instead so the button still paints pressed.
            MouseDownOnButton = true;

            if (Enabled)
            {
                // Only a press inside the right part toggles the panel; a press on the left part
                // only marks the button pressed.
                if (RightSectionBounds.Contains(args.Location))
                {
                    if (DropDownShown == false)
                    {
                        ShowDropDown();
                    }
                    else
                    {
                        HideDropDown();
                    }
                }
            }

            return true;
        }

        protected override bool OnMouseUp(MouseEventArgs args)
        {
            base.OnMouseUp(args);

            if (Enabled)
            {
                // Click is decided at release by pointer position alone, so any release inside the
                // left part raises it; an open panel is hidden first.
                if (LeftSectionBounds.Contains(args.Location))
                {
                    if (DropDownShown)
                    {
                        HideDropDown();
                    }
                    OnClick(new EventArgs());
                }
            }

            return true;
        }

        protected override Melmedex.UI.Toolkit.Drawing.Rectangle DropDownTriangleBounds
        {
            get
            {
                Melmedex.UI.Toolkit.Drawing.Rectangle b = base.DropDownTriangleBounds;
                if (DisplayMode == ToolBar.ToolBarDisplayMode.Image)
                {
                    // Moves the triangle by the same 6 or 5 pixels GetPreferredSize adds, so it
                    // sits in the right part past the divider.
                    b.X += 6;
                }
                else
                {
                    b.X += 5;
                }
                return b;
            }
        }

        // Summary:
        //
        // Raises the Click event.
        //
        // Parameters:
        //
        // e:
        //
        // A EventArgs that contains the event data.
        protected virtual void OnClick(EventArgs args)
        {
            // Raise the event.
            if (Click != null)
            {
                // Handlers get this button as sender.
                Click(this, args);
            }
        }

        private Melmedex.UI.Toolkit.Drawing.Rectangle LeftSectionBounds
        {
            get
            {
                Melmedex.UI.Toolkit.Drawing.Rectangle b = Bounds;
                Melmedex.UI.Toolkit.Drawing.Rectangle imageBounds = ImageBounds;
                Melmedex.UI.Toolkit.Drawing.Rectangle textBounds = TextBounds;

                if (DisplayMode == ToolBar.ToolBarDisplayMode.Image)
                {
                    // In Image mode the left part ends 4 pixels past the image: a button at X 10
                    // with an image ending at 30 gives a width of 30 - 10 + 4 = 24.
                    return new Melmedex.UI.Toolkit.Drawing.Rectangle(b.X, b.Y, imageBounds.Right - b.Left + 4, b.Height);
                }
                // Otherwise the left part ends at the text's right edge, with no extra margin.
                return new Melmedex.UI.Toolkit.Drawing.Rectangle(b.X, b.Y, textBounds.Right - b.Left, b.Height);
            }
        }

        private Melmedex.UI.Toolkit.Drawing.Rectangle RightSectionBounds
        {
            get
            {
                Melmedex.UI.Toolkit.Drawing.Rectangle b = Bounds;
                Melmedex.UI.Toolkit.Drawing.Rectangle leftSectionBounds = LeftSectionBounds;
                // The right part takes the remaining width: a 40-wide button at X 10 with a
                // 24-wide left part gives a right part at X 34, 16 wide.
                return new Melmedex.UI.Toolkit.Drawing.Rectangle(leftSectionBounds.Right, b.Top, b.Width - leftSectionBounds.Width, b.Height);
            }
        }
    }
}
