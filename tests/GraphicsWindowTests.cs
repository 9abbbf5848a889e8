using System;
using System.IO;
using System.Reflection;
using Melmedex.UI.Graphics;
using Xunit;
using SWF = System.Windows.Forms;
using TK = Melmedex.UI.Toolkit;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class GraphicsWindowTests
    {
        // A GLWindow (Melmedex.UI.Graphics.Window, loaded from beside the tests) in a toolkit window gets its control from the engine's
        // stand-in through MiniCom: a click on its native control passes the engine's event handler, which
        // handles nothing, on to the toolkit's MouseDown; Print has the engine write a picture of the asked size.
        [Fact]
        public void GLWindowForwardsClickToEngineAndPrintsPictureOfAskedSize()
        {
            Assert.True(TK.Application.Initialize());
            Type glWindow = Assembly.Load("Melmedex.UI.Graphics.Window").GetType("Melmedex.UI.Graphics.Window.GLWindow");
            var view = (TK.GLControl)Activator.CreateInstance(glWindow, new object[] { null });
            var win = new TK.Window();
            win.Add(view);
            int[] down = null;
            view.MouseDown += (s, e) => down = new[] { e.X, e.Y };
            string file = Path.Combine(Path.GetTempPath(), "GraphicsWindowTests" + Guid.NewGuid().ToString("N") + ".png");
            win.Show();
            try
            {
                typeof(SWF.Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(SWF.Control.FromHandle(view.Handle), new object[] { new SWF.MouseEventArgs(SWF.MouseButtons.Left, 1, 12, 34, 0) });
                Assert.Equal(new[] { 12, 34 }, down);
                Assert.True((bool)glWindow.GetMethod("Print").Invoke(view, new object[] { ImageFormat.PNG, file, Construct.Size(64, 48) }));
                using (var picture = System.Drawing.Image.FromFile(file))
                    Assert.Equal(new System.Drawing.Size(64, 48), picture.Size);
            }
            finally
            {
                // Disposed while the display is up: the GL control's teardown reaches the engine.
                win.Dispose();
                File.Delete(file);
            }
        }
    }
}
