/*
 * Push-button control with text, an image and a programmatic PerformClick. Its events go to an
 * IButtonCallback, which adds OnClick.
 */
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IButton : IControl, System.IDisposable, ITag
    {
        string Text { get; set; }
        void SetCallbackObject(IButtonCallback obj);
        IImage Image { get; set; }
        void PerformClick();
    }
}
