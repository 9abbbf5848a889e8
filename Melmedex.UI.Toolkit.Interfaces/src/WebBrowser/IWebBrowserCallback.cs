/*
 * Declares the events a browser sends to its registered callback, beyond those of
 * IControlCallback: context menu, new-window creation, link clicks, load start, progress and load
 * finish. Each handler takes one event-args object.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IWebBrowserCallback : IControlCallback
    {
        void OnContextMenu(Melmedex.UI.Toolkit.WebBrowser.ContextMenuEventArgs args);
        void OnCreateWindow(WebBrowserCreateWindowEventArgs args);
        void OnLinkClicked(Melmedex.UI.Toolkit.WebBrowser.WebBrowserLinkClickedEventArgs args);
        void OnLoadFinished(System.EventArgs args);
        void OnLoadStarted(System.EventArgs args);
        void OnProgressChanged(Melmedex.UI.Toolkit.WebBrowser.WebBrowserProgressChangedEventArgs args);
    }
}
