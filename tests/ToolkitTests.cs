using Xunit;
using Melmedex.UI.Graphics;

namespace Melmedex.Tests
{
    public class ToolkitTests
    {
        // Construct.Color(uint) unpacks RRGGBBAA, most significant byte first, into the r,g,b,a fields.
        [Fact]
        public void ConstructColorUnpacksRgbaFromHighByte()
        {
            Color c = Construct.Color(0x11223344u);
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, new[] { c.r, c.g, c.b, c.a });
        }
    }
}
