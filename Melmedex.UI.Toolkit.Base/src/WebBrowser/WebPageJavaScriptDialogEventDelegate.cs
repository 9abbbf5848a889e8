namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// This delegate is used to handle JavaScript alert and confirm messages.
    /// This corresponds to javaScriptAlert and javaScriptConfirm signals in WebPage.
    /// </summary>
    public delegate void WebPageJavaScriptDialogEventDelegate(object sender, WebPageJavaScriptDialogEventArgs args);
}
