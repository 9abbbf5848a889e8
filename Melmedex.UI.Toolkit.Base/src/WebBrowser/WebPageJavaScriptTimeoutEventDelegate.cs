namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// This delegate is used to indicate that a JavaScript has reached is maximum
    /// execution time.
    /// </summary>
    public delegate void WebPageJavaScriptTimeoutEventDelegate(object sender, WebPageJavaScriptTimeoutEventArgs args);
}
