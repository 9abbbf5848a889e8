/*
 * Draws a block as a diamond whose corners are the midpoints of its bounds' edges, with a diagonal
 * gradient fill and the text laid out in the full bounds. Selection adds a 2-unit outline with
 * each corner pushed one unit outward. Links use the base anchors, because no anchor is overridden
 * here.
 */
namespace Melmedex.UI.Toolkit.FlowControl
{
    using Melmedex.UI.Toolkit.Drawing;
    public class RhombusBlock : Block
    {
        public RhombusBlock(FlowControl parent, PointF location, string text)
            : base(parent, location, text)
        {
        }

        internal override void DrawBlock(Graphics graphics)
        {
            Pen outPen = new Pen(_textColor);
            Brush fillBrush = new LinearGradientBrush(new PointF(_bounds.Location.X, _bounds.Location.Y),
                                                            new PointF(_bounds.BottomRightPoint.X,
                                                                       _bounds.BottomRightPoint.Y), _curTopColor,
                                                            _curBottomColor);
            PointF[] points = new PointF[4];
            // Corners run clockwise from top-center. For bounds (0,0) with size 80x40 they are
            // (40,0), (80,20), (40,40) and (0,20).
            points[0] = PointF.Offset(_bounds.Location, _bounds.Width/2.0f, 0);
            points[1] = PointF.Offset(_bounds.BottomRightPoint, 0, -1*(_bounds.Height / 2.0f));
            points[2] = PointF.Offset(_bounds.BottomRightPoint, -1*(_bounds.Width / 2.0f), 0);
            points[3] = PointF.Offset(_bounds.Location, 0, _bounds.Height / 2.0f);
            graphics.FillPolygon(fillBrush, points);
            graphics.DrawText(outPen, _font, _bounds, _text);
            fillBrush.Dispose();
            fillBrush = null;
            outPen.Dispose();
            outPen = null;
            if (_selected)
            {
                Pen selectedPen = new Pen(_outlineColor);
                selectedPen.Width = 2f;
                // Each corner moves one unit outward along its own axis, so the outline sits just
                // outside the filled diamond.
                points[0] = PointF.Offset(points[0], 0, -1);
                points[1] = PointF.Offset(points[1], 1, 0);
                points[2] = PointF.Offset(points[2], 0, 1);
                points[3] = PointF.Offset(points[3], -1, 0);
                graphics.DrawPolygon(selectedPen, points);
                selectedPen.Dispose();
                selectedPen = null;
            }
        }
    }
}
