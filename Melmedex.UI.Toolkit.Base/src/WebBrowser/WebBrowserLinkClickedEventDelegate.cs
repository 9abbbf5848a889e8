namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// This delegate is used to indicate that a link was clicked in the web browser.
    /// </summary>
    public delegate void WebBrowserLinkClickedEventDelegate(object sender, WebBrowserLinkClickedEventArgs args);
}
