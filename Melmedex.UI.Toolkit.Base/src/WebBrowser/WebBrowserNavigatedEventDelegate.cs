namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// This delegate is used to indicate that the web browser has navigated.
    /// </summary>
    public delegate void WebBrowserNavigatedEventDelagate(object sender, WebBrowserNavigatedEventArgs args);
}
