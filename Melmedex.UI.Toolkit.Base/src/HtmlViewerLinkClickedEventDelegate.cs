using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Handler signature for events that pass a HtmlViewerLinkClickedEventArgs.
    /// </summary>
    [Published]
    public delegate void HtmlViewerLinkClickedEventDelegate(object sender, HtmlViewerLinkClickedEventArgs args);
}
