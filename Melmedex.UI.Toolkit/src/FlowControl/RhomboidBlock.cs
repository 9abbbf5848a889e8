/*
 * Draws a block as a parallelogram slanted 10 units across its bounds, with a diagonal gradient
 * fill and text inset 5 units on each side. Selection adds a 2-unit outline pushed one unit
 * outward at each corner. The left and right anchors are overridden so links attach near the
 * slanted sides instead of the bounding box edges.
 */
namespace Melmedex.UI.Toolkit.FlowControl
{
    using Melmedex.UI.Toolkit.Drawing;
    public class RhomboidBlock : Block
    {
        public RhomboidBlock(FlowControl parent, PointF location, string text)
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
            // Corners run clockwise. For bounds (0,0) with size 100x40 they are (10,0), (100,0),
            // (90,40) and (0,40), so the top edge starts 10 units in and the bottom edge ends 10
            // units short.
            points[0] = PointF.Offset(_bounds.Location, 10, 0);
            points[1] = PointF.Offset(_bounds.Location, _bounds.Width, 0);
            points[2] = PointF.Offset(_bounds.BottomRightPoint, -10, 0);
            points[3] = PointF.Offset(_bounds.BottomRightPoint, -1 * _bounds.Width, 0);
            graphics.FillPolygon(fillBrush, points);
            graphics.DrawText(outPen, _font, RectangleF.Inflate(_bounds, -5, 0), _text);
            fillBrush.Dispose();
            fillBrush = null;
            outPen.Dispose();
            outPen = null;
            if (_selected)
            {
                Pen selectedPen = new Pen(_outlineColor);
                selectedPen.Width = 2f;
                // Each corner moves one unit diagonally outward, so the selection outline
                // surrounds the fill instead of covering its edge.
                points[0] = PointF.Offset(points[0], -1, -1);
                points[1] = PointF.Offset(points[1], 1, -1);
                points[2] = PointF.Offset(points[2], 1, 1);
                points[3] = PointF.Offset(points[3], -1, 1);
                graphics.DrawPolygon(selectedPen, points);
                selectedPen.Dispose();
                selectedPen = null;
            }
        }

        internal override PointF LeftAnchor
        {
            // At mid-height the slanted sides are 5 units inside the bounds. The anchors are
            // pulled inward by 4 on the left and 5 on the right to meet them; with bounds 0..100
            // they land at X 4 and X 95.
            get { return PointF.Offset(_bounds.CenterPoint, (-1*(_bounds.Width/2.0f))+4, 0); }
        }

        internal override PointF RightAnchor
        {
            get { return PointF.Offset(_bounds.CenterPoint, (_bounds.Width/2.0f)-5, 0); }
        }
    }
}
