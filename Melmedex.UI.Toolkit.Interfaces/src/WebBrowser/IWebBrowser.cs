/*
 * Declares the embedded browser control. Callers register an IWebBrowserCallback, load content
 * through Navigate, Html or Url, move through history, and reach the loaded document through
 * WebPage and MainFrame. Data objects and web sockets come as collections.
 */
namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IWebBrowser : IControl, System.IDisposable, ITag
    {
        void SetCallbackObject(IWebBrowserCallback obj);
        void GoBack();
        void GoForward();
        void GoHome();
        void ClearHistory();
        void Navigate(System.String url, System.String targetFrameName);
        void Navigate(System.Uri url, System.String targetFrameName);
        void Navigate(System.String url);
        void Navigate(System.Uri url);
        void Print();
        void Reload();
        void Stop();
        bool FindText(System.String subString, Melmedex.UI.Toolkit.WebBrowser.WebPageFindFlags options);
        /// <summary>
        /// GenerateMenuItem fills its four out parameters with the label, icon, visibility and
        /// enabled state for one action, so a menu entry can be built before TriggerPageAction runs
        /// that action.
        /// </summary>
        void GenerateMenuItem(Melmedex.UI.Toolkit.WebBrowser.WebAction action, out System.String text, out Melmedex.UI.Toolkit.Interfaces.Drawing.IImage image, out bool visible, out bool enabled);
        void TriggerPageAction(Melmedex.UI.Toolkit.WebBrowser.WebAction action);
        IDataObjectCollection GetDataObjectCollection();
        IWebSocketCollection GetWebSocketCollection();

        System.Single ZoomFactor { get; set; }
        bool CanGoBack { get; }
        bool CanGoForward { get; }
        bool PreventNavigation { get; set; }
        System.String Html { get; set; }
        bool UseMelvirenEventTracker { get; set; }
        IWebPage WebPage { get; }
        System.Uri Url { get; set; }
        IWebFrame MainFrame { get; }
    }
}
