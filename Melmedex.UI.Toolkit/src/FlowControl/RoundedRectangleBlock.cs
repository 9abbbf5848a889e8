/*
 * Draws a block as a rounded rectangle with a fixed size, a diagonal gradient fill and the text
 * laid out in its bounds. Selection adds a 2-unit rounded outline in the outline color.
 */
namespace Melmedex.UI.Toolkit.FlowControl
{
    using Melmedex.UI.Toolkit.Drawing;
 
    public class RoundedRectangleBlock : Block
    {
        public RoundedRectangleBlock(FlowControl parent, PointF location, string text)
            : base(parent, location, text)
        {
            // Runs after the base constructor, so this fixed 45 by 30 rectangle at the given
            // location replaces any bounds set there.
            _bounds = new RectangleF(location, new SizeF(45, 30));
        }

        internal override void DrawBlock(Graphics graphics)
        {
            Pen outPen = new Pen(_textColor);
            Brush fillBrush = new LinearGradientBrush(new PointF(_bounds.Location.X, _bounds.Location.Y),
                                                            new PointF(_bounds.BottomRightPoint.X,
                                                                       _bounds.BottomRightPoint.Y), _curTopColor,
                                                            _curBottomColor);
            graphics.FillRoundedRectangle(fillBrush, _bounds);
            graphics.DrawText(outPen, _font, _bounds, _text);
            fillBrush.Dispose();
            fillBrush = null;
            outPen.Dispose();
            outPen = null;
            if (_selected)
            {
                Pen selectedPen = new Pen(_outlineColor);
                selectedPen.Width = 2f;
                graphics.DrawRoundedRectangle(selectedPen, _bounds);
                selectedPen.Dispose();
                selectedPen = null;
            }
        }
    }
}
