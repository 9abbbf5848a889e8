/*
 * Draws a block as a rectangle filling its bounds, shaded diagonally from the top color at the
 * top-left corner to the bottom color at the bottom-right. The text is laid out in the same
 * bounds. A selected block gets a 2-unit outline in the outline color over the fill and text.
 */
namespace Melmedex.UI.Toolkit.FlowControl
{
    using Melmedex.UI.Toolkit.Drawing;

    public class RectangleBlock : Block
    {
        public RectangleBlock(FlowControl parent, PointF location, string text)
            : base(parent, location, text)
        {
        }

        internal override void DrawBlock(Graphics graphics)
        {
            // The text pen and fill brush are disposed right after use; the selection pen is
            // created and disposed only when it is needed.
            Pen outPen = new Pen(_textColor);
            Brush fillBrush = new LinearGradientBrush(new PointF(_bounds.Location.X, _bounds.Location.Y),
                                                            new PointF(_bounds.BottomRightPoint.X,
                                                                       _bounds.BottomRightPoint.Y), _curTopColor,
                                                            _curBottomColor);
            graphics.FillRectangle(fillBrush, _bounds);
            graphics.DrawText(outPen, _font, _bounds, _text);
            fillBrush.Dispose();
            fillBrush = null;
            outPen.Dispose();
            outPen = null;
            if (_selected)
            {
                Pen selectedPen = new Pen(_outlineColor);
                selectedPen.Width = 2f;
                graphics.DrawRectangle(selectedPen, _bounds);
                selectedPen.Dispose();
                selectedPen = null;
            }
        }
    }
}
