/*
 * Declares the page events sent to the callback set with IWebPage.SetCallbackObject:
 * geometry-change and navigation requests, JavaScript alert and confirm dialogs, and script
 * timeouts. Alert and confirm share WebPageJavaScriptDialogEventArgs.
 */
namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IWebPageCallback
    {
        void OnGeometryChangeRequested(Melmedex.UI.Toolkit.WebBrowser.WebPageGeometryChangeRequestedEventArgs args);
        void OnNavigationRequested(WebPageNavigationRequestedArgs args);
        void OnJavaScriptAlert(Melmedex.UI.Toolkit.WebBrowser.WebPageJavaScriptDialogEventArgs args);
        void OnJavaScriptConfirm(Melmedex.UI.Toolkit.WebBrowser.WebPageJavaScriptDialogEventArgs args);
        void OnJavaScriptTimeout(Melmedex.UI.Toolkit.WebBrowser.WebPageJavaScriptTimeoutEventArgs args);
    }

}
