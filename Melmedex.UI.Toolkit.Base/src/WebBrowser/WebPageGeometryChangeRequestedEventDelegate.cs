namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// This delegate is used to indicate that the web page requests a change of its geometry.
    /// </summary>
    public delegate void WebPageGeometryChangeRequestedEventDelegate(object sender, WebPageGeometryChangeRequestedEventArgs args);
}
