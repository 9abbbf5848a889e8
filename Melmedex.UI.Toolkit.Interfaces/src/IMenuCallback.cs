/*
 * Menu event receiver for opening, opened and closed, each with plain EventArgs. It does not
 * extend IControlCallback.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IMenuCallback
    {
        void OnOpening(EventArgs args);
        void OnOpened(EventArgs args);
        void OnClosed(EventArgs args);
    }
}
