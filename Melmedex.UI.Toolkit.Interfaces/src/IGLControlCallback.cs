/*
 * GL control event receiver that adds context creation and destruction, resize with the new Size,
 * and GL painting.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGLControlCallback : IControlCallback
    {
        void OnCreateGLContext();
        void OnDestroyGLContext();
        void OnResizeGL(Size args);
        void OnPaintGL();
    }
}
