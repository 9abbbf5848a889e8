/*
 * GraphicsControl constructed with the noGraphicsOnPaint flag set to true.
 */
namespace Melmedex.UI.Toolkit
{
    public class GLHostWindow : GraphicsControl
    { 
        public GLHostWindow()
            : base( true )
        {
        }
    } // class GLHostWindow
} // namespace Melmedex.UI.Toolkit
