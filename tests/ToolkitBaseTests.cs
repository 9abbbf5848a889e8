using Melmedex.UI.Toolkit.Drawing;
using Xunit;

namespace Melmedex.Tests
{
    public class ToolkitBaseTests
    {
        // Hit-testing and clipping as the toolkit does it: a dialog fits a work area only when wholly
        // inside it, a point on Right/Bottom is outside, and disjoint cells intersect to Empty.
        [Fact]
        public void RectanglesHitTestAndClipAsTheToolkitUsesThem()
        {
            Rectangle workArea = new Rectangle(0, 0, 100, 50);
            Assert.True(workArea.Contains(new Rectangle(new Point(10, 10), new Size(90, 40))));
            Assert.False(workArea.Contains(Rectangle.Offset(new Rectangle(10, 10, 90, 40), 1, 0)));
            Assert.True(workArea.Contains(new Point(99, 49)));
            Assert.False(workArea.Contains(workArea.BottomRightPoint));
            Assert.Equal(new Point(50, 25), workArea.CenterPoint);

            RectangleF clip = new RectangleF(0f, 0f, 10f, 10f);
            Assert.Equal(RectangleF.Empty, RectangleF.Intersect(clip, new RectangleF(20f, 0f, 5f, 5f)));
            Assert.Equal(new RectangleF(5f, 5f, 5f, 5f), RectangleF.Intersect(clip, new RectangleF(5f, 5f, 10f, 10f)));
            Assert.Equal(new Rectangle(-2, 3, 14, 9), Rectangle.Union(Rectangle.Inflate(new Rectangle(0, 5, 10, 5), 2, 2), new Rectangle(5, 3, 1, 1)));
        }
    }
}
