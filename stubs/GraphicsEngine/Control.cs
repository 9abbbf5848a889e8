// Stands in for the native graphics engine's control, the class MiniCom creates for Melmedex.UI.Graphics.Control
// (same class id). The engine is a renderer that is not here: it draws nothing and handles no input, and Export
// writes a blank picture of the asked size in the asked format.
using System.Runtime.InteropServices;
using Melmedex.UI.Graphics;
using Imaging = System.Drawing.Imaging;

namespace GraphicsEngine
{
    [Guid("cc0ffb24-ae8d-4676-b858-5395bb72e189")]
    public class Control : IControl
    {
        static readonly Imaging.ImageFormat[] Formats = { Imaging.ImageFormat.Png, Imaging.ImageFormat.Jpeg, Imaging.ImageFormat.Bmp };
        readonly Scene _scene = new Scene();

        public void OnCreateGLContext() {}
        public void OnDestroyGLContext() {}
        public void OnResizeGL(Size p_size) {}
        public void OnPaintGL() {}
        public bool OnGotFocus() { return false; }
        public bool OnLostFocus() { return false; }
        public bool OnMouseEnter() { return false; }
        public bool OnMouseLeave() { return false; }
        public bool OnMouseDown(Modifier p_mod, MouseButton p_but, Pos p_pos) { return false; }
        public bool OnMouseUp(Modifier p_mod, MouseButton p_but, Pos p_pos) { return false; }
        public bool OnMouseMove(Modifier p_mod, Pos p_pos) { return false; }
        public bool OnMouseWheel(Modifier p_mod, Pos p_pos, int p_delta) { return false; }
        public bool OnMouseDoubleClick(Modifier p_mod, MouseButton p_but, Pos p_pos) { return false; }
        public bool OnKeyDown(Modifier p_mod, Key p_key) { return false; }
        public bool OnKeyUp(Modifier p_mod, Key p_key) { return false; }

        public void SetConfiguration(IConfiguration config) {}
        public void SetPainter(IRefresh refresh) {}
        public IScene Scene() { return _scene; }

        public void Export(ImageFormat p_format, string p_string, Size p_size)
        {
            using (var picture = new System.Drawing.Bitmap((int)p_size.width, (int)p_size.height))
                try { picture.Save(p_string, Formats[(int)p_format]); }
                catch (System.Exception e) { throw new COMException(e.Message, e); }
        }

        public bool Update() { throw new System.NotSupportedException(); }
    }
}
