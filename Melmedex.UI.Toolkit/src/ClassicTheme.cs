/*
 * Static drawing helpers paint the classic bevelled look: plain and 3D borders, shaded buttons,
 * and check box and radio button glyphs. A sunken 3D border is drawn by handing off to DrawButton
 * with a transparent background and depressed set to true, so both share one bevel routine.
 * DrawButton fills the background first and then draws a two-pixel bevel; depressed swaps the
 * top-left and bottom-right colours. The glyph methods pick a fixed-size embedded image by state
 * and draw it in grey scale when disabled. The thickness constants give border widths per side,
 * but none of the drawing methods here read them.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    ///<exclude/>
    public class ClassicTheme
    {
        /// <summary>
        /// Border widths in pixels per side that callers can use to inset content; the drawing
        /// methods in this class do not read them.
        /// </summary>
        internal const int BorderFixed_Thickness_Left = 1;
        internal const int BorderFixed_Thickness_Right = 1;
        internal const int BorderFixed_Thickness_Top = 1;
        internal const int BorderFixed_Thickness_Bottom = 1;
        /// <summary>
        /// The raised 3D border is two pixels wide on the right because DrawBorder3D draws lines at
        /// both Right - 1 and Right.
        /// </summary>
        internal const int Border3D_Thickness_Left = 1;
        internal const int Border3D_Thickness_Right = 2;
        internal const int Border3D_Thickness_Top = 1;
        internal const int Border3D_Thickness_Bottom = 1;
        internal const int Border3D_Sunken_Thickness_Left = 2;
        internal const int Border3D_Sunken_Thickness_Right = 2;
        internal const int Border3D_Sunken_Thickness_Top = 2;
        internal const int Border3D_Sunken_Thickness_Bottom = 2;

        internal static void DrawBorderFixed(Graphics graphics, Rectangle rect)
        {
            // Draws a single black outline using the rectangle's own coordinates.
            graphics.DrawRectangle(Pens.Black, rect);
        }
        internal static void DrawBorder3D(Graphics graphics, Rectangle rect)
        {
            DrawBorder3D(graphics, rect, false);
        }
        internal static void DrawBorder3D(Graphics graphics, Rectangle rect, bool sunken)
        {
            if (sunken)
            {
                // A sunken border reuses the depressed button bevel, and the transparent back
                // colour keeps whatever is already under the rectangle visible.
                DrawButton(graphics, rect, Melmedex.Utilities.Palette.Transparent, true);
                return;
            }
            
            // The raised border draws white highlights along the top and left edges, a gray inner
            // shadow at Right - 1 and Bottom - 1, and a dark gray outer shadow at the Right and
            // Bottom coordinates.
            graphics.DrawLine(Pens.White, rect.Left, rect.Top, rect.Right - 1, rect.Top);
            graphics.DrawLine(Pens.White, rect.Left, rect.Top + 1, rect.Left, rect.Bottom - 1);
            graphics.DrawLine(Pens.Gray, rect.Left, rect.Bottom - 1, rect.Right -1, rect.Bottom - 1);
            graphics.DrawLine(Pens.DarkGray, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
            graphics.DrawLine(Pens.Gray, rect.Right - 1, rect.Top + 1, rect.Right - 1, rect.Bottom - 2);
            graphics.DrawLine(Pens.DarkGray, rect.Right, rect.Top, rect.Right, rect.Bottom);
        }
        internal static void DrawButton(Graphics graphics, Rectangle bounds, Melmedex.Utilities.Color backColor, bool depressed)
        {

            // Draw the background.
            SolidBrush brush = new SolidBrush(backColor);
            // The background is filled before the border so that the bevel lines stay on top, and
            // the brush is disposed straight after use.
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();

            // Draw the border.

            Melmedex.Utilities.Color topLeftOuter;
            // Raised buttons get the light (212, 208, 200) and white colours on the top-left and
            // gray and (64, 64, 64) on the bottom-right. Depressed buttons swap these pairs, so
            // light shading moves to the bottom-right.
            topLeftOuter =
                depressed == false ?
                 new Melmedex.Utilities.Color(212, 208, 200) :
                 Melmedex.Utilities.Palette.Gray;
            Melmedex.Utilities.Color topLeftInner =
                depressed == false ?
                Melmedex.Utilities.Palette.White :
                new Melmedex.Utilities.Color(64, 64, 64);
            Melmedex.Utilities.Color bottomRightOuter =
                depressed == false ?
                Melmedex.Utilities.Palette.Gray :
                new Melmedex.Utilities.Color(212, 208, 200);
            Melmedex.Utilities.Color bottomRightInner =
                depressed == false ?
                new Melmedex.Utilities.Color(64, 64, 64) :
                Melmedex.Utilities.Palette.White;

            // Each pen draws its two lines, an L-shaped edge, and is then disposed. The outer L
            // runs along Left/Top, and the inner L is inset one pixel so the two lines sit side by
            // side.
            Pen topLeftOuterPen = new Pen(topLeftOuter);
            graphics.DrawLine(topLeftOuterPen,
                               bounds.Left, bounds.Bottom,
                               bounds.Left, bounds.Top);
            graphics.DrawLine(topLeftOuterPen,
                               bounds.Left, bounds.Top,
                               bounds.Right - 1, bounds.Top);
            topLeftOuterPen.Dispose();
            Pen topLeftInnerPen = new Pen(topLeftInner);
            graphics.DrawLine(topLeftInnerPen,
                               bounds.Left + 1, bounds.Bottom - 1,
                               bounds.Left + 1, bounds.Top + 1);
            graphics.DrawLine(topLeftInnerPen,
                               bounds.Left + 1, bounds.Top + 1,
                               bounds.Right - 2, bounds.Top + 1);
            topLeftInnerPen.Dispose();

            Pen bottomRightOuterPen = new Pen(bottomRightOuter);
            graphics.DrawLine(bottomRightOuterPen,
                              bounds.Right - 1, bounds.Top + 1,
                              bounds.Right - 1, bounds.Bottom - 1);
            graphics.DrawLine(bottomRightOuterPen,
                              bounds.Right - 1, bounds.Bottom - 1,
                              bounds.Left + 1, bounds.Bottom - 1);
            bottomRightOuterPen.Dispose();

            // The darkest or lightest edge goes on the Right and Bottom coordinates themselves,
            // one pixel beyond the outer bottom-right line at Right - 1 and Bottom - 1.
            Pen bottomRightInnerPen = new Pen(bottomRightInner);
            graphics.DrawLine(bottomRightInnerPen,
                              bounds.Right, bounds.Top,
                              bounds.Right, bounds.Bottom);
            graphics.DrawLine(bottomRightInnerPen,
                              bounds.Right, bounds.Bottom,
                              bounds.Left, bounds.Bottom);
            bottomRightInnerPen.Dispose();
        }
        internal static void DrawCheckBox(Graphics graphics, Point location, 
            CheckState checkState, bool enabled)
        {
            Image image = null;
            // Any state other than Checked or Indeterminate falls through to the unchecked image.
            if (checkState == CheckState.Checked)
            {

                image = EmbeddedImageAndIconLibrary.CheckBox_Checked_13x13;
            }
            else if (checkState == CheckState.Indeterminate)
            {
                image = EmbeddedImageAndIconLibrary.CheckBox_Indeterminate_13x13;
            }
            else
            {
                image = EmbeddedImageAndIconLibrary.CheckBox_Unchecked_13x13;
            }
            // The glyph always occupies a 13x13 square whose top-left corner is at location,
            // whatever the caller's bounds.
            Rectangle destinationRect = new Rectangle(location, new Size(13, 13));
            if(enabled)
            {
                graphics.DrawImage(image, destinationRect); 
            }
            else
            {
                // Disabled check boxes reuse the same image and convert it to grey scale instead
                // of using a separate disabled image.
                graphics.DrawImageInGrayScale(image, destinationRect);
            }
        }

        internal static void DrawRadioButton(Graphics graphics, Point location, bool check,
            bool enabled)
        {
            Image image = null;
            if (check)
            {
                image = EmbeddedImageAndIconLibrary.RadioButton_Checked_12x12;
            }
            else 
            {
                image = EmbeddedImageAndIconLibrary.RadioButton_Unchecked_12x12;
            }
            // Radio glyphs are 12x12, one pixel smaller than check boxes, so callers aligning both
            // must allow for the difference.
            Rectangle destinationRect = new Rectangle(location, new Size(12, 12));
            if(enabled)
            {
                graphics.DrawImage(image, destinationRect);
            }
            else
            {
                graphics.DrawImageInGrayScale(image, destinationRect);
            }
        }
    }
}
