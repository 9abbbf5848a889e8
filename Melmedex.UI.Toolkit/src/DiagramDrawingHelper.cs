/*
 * Static routines paint parts of a diagram block: a light gray shadow offset down and right under
 * a white fill, a plain border, a two-pixel black focus border, and a translucent selection tint.
 * Each routine creates its own pen or brush and disposes it after its single draw call.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;


namespace Melmedex.UI.Toolkit {
    internal static class DiagramDrawingHelper {
        public const int SHADOW_OFFSET = 5;
        public static readonly Color PreviewColor = Utilities.Palette.Gray;
        public static readonly Color PreviewHighlightColor = Utilities.Palette.Blue;

        public static void DrawBlockShadow(Graphics graphics, RectangleF blockBounds) {
            // For a block at (10,10) sized 100x40, the shadow lands at (15,15) with the same size.
            RectangleF shadowBounds = RectangleF.Offset(blockBounds, SHADOW_OFFSET, SHADOW_OFFSET);
            SolidBrush shadowBrush = new SolidBrush(new Color(232, 232, 232, 255));
            graphics.FillRectangle(shadowBrush, shadowBounds);
            shadowBrush.Dispose();

            // The white fill covers the shadow's overlap, leaving a 5-pixel strip right and below,
            // so this must run before block content is drawn.
            graphics.FillRectangle(Brushes.White, blockBounds);
        }

        public static void DrawBlockBorder(Graphics graphics, RectangleF blockBounds, Color borderColor) {
            Pen borderPen = new Pen(borderColor);
            graphics.DrawRectangle(borderPen, blockBounds);
            borderPen.Dispose();
        }

        public static void DrawFocusedBorder(Graphics graphics, RectangleF bounds, bool parentControlHasFocus) {
            Pen borderPen = new Pen(Utilities.Palette.Black);
            borderPen.Width = 2;
            // A dotted border marks focus when the parent control is unfocused.
            if(!parentControlHasFocus)
                borderPen.DashStyle = DashStyle.Dot;

            graphics.DrawRectangle(borderPen, bounds);
            borderPen.Dispose();
        }


        public static void DrawSelectedItemMask(Graphics graphics, RectangleF bounds, bool parentControlHasFocus) {
            Color blendColor;
            if(parentControlHasFocus) {
                blendColor = new Color(41, 74, 173, 70);
            }else {
                // Without control focus the mask draws nothing visible.
                blendColor = Utilities.Palette.Transparent;
            }

            SolidBrush blendBrush = new SolidBrush(blendColor);
            graphics.FillRectangle(blendBrush, bounds);
            blendBrush.Dispose();
        }

    }
}
