/*
 * Pop-up menu that can be shown with no position, at a Point, or at x and y. It is disposed
 * through its own Dispose method.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IContextMenu : IMenu, IMenuEntity, ITag
    {
        void SetCallbackObject(IContextMenuCallback obj);

        void Show();

        void Show(Point point);

        void Show(int x, int y);

        void Dispose();
    }
}
