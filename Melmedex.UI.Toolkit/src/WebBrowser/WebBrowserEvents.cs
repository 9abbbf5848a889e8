namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// Event handler delegate type for when the web browser requests a new window.
    /// </summary>
    public delegate void WebBrowserCreateWindowEventDelegate(object sender, WebBrowserCreateWindowEventArgs args);

    /// <summary>
    /// Event handler delegate type for when a navigation to a web page is requested.
    /// </summary>
    public delegate void WebPageNavigationRequestedDelagate(object sender, WebPageNavigationRequestedArgs args);
}
