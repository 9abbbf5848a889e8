/*
 * HTML viewer event receiver that adds OnLinkClicked.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IHtmlViewerCallback : IControlCallback
    {
        void OnLinkClicked(HtmlViewerLinkClickedEventArgs args);
    }
}
