namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// This delegate is used to indicate a change in the loading progress of the web browser.
    /// </summary>
    public delegate void WebBrowserProgressChangedEventDelegate(object sender, WebBrowserProgressChangedEventArgs args);

}
