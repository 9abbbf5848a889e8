/*
 * Declares native entry points for an embedded web browser and for the hit-test results and page
 * elements it returns as raw handles. Creating the browser returns two native pointers and
 * registers a deletion delegate, after which navigation, history, zoom, find, page actions, HTML
 * and home-page calls all go through the browser handle. Browser events reach managed code through
 * Cdecl callbacks registered with the set…Callback functions. Hit-test and element handles come
 * back as IntPtr values and have their deletion delegate attached later through their own
 * setDeletedDel function, not at creation. Strings go in as UTF-16 LPWStr and come back as
 * unconverted IntPtr.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.WebBrowser;

namespace Melmedex.UI.Toolkit.QTC
{
    #region HitTestResult
    /// <summary>
    /// No function here creates a hit-test result, so its handle comes from another call, and
    /// setDeletedDel attaches the deletion delegate afterwards.
    /// </summary>
    public class HitTestResult
    {
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_WebHitTestResult(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebHitTestResult_setDeletedDel(IntPtr p, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebHitTestResult_element(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebHitTestResult_linkElement(IntPtr p);

        /// <summary>
        /// Two results come back from one call: the rectangle through the out parameter and a
        /// separate pointer as the return value.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebHitTestResult_getBoundingRectangle(IntPtr p, out Rectangle bounds);
    }
    #endregion

    #region WebBrowser
    /// <summary>
    /// Every call after creation takes the browser handle from new_melviren_qt_WebBrowser as p, and
    /// setDeletedDel can replace the deletion delegate given at creation.
    /// </summary>
    public class WebBrowser
    {
        /// <summary>
        /// Returns the browser handle and also writes a second native control pointer to
        /// melvirenCtrl. Both come from a single native call.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_WebBrowser(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_WebBrowser(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_getBackColor(IntPtr p, out int a, out int r, out int g, out int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_setBackColor(IntPtr p, int a, int r, int g, int b);

        /// <summary>
        /// Unlike the hit-test and element versions, which return void, this one returns a pointer.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebBrowser_setDeletedDel(IntPtr p, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// These boolean queries write their answer through a one-byte out parameter instead of
        /// returning it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_canGoBack(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_canGoForward(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_getPreventNavigation(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_setPreventNavigation(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool b);

        /// <summary>
        /// Each LPWStr argument is passed as a null-terminated UTF-16 buffer that is valid only for
        /// the duration of the call.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_navigate(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string url);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_navigateToFrame(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string url, [MarshalAs(UnmanagedType.LPWStr)] string targetFrameName);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_goBack(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_goForward(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_goHome(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_clearHistory(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_print(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_reload(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_stop(IntPtr p);

        /// <summary>
        /// Search options go across as a plain integer, and whether the text was found comes back
        /// through res.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_findText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string subString, int options, [MarshalAs(UnmanagedType.I1)] out bool res);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_setZoomFactor(IntPtr p, float value);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_getZoomFactor(IntPtr p, out float value);

        /// <summary>
        /// WebAction is passed as its underlying integer, so its member values must match the
        /// native numbering. For that action, the native side writes out a text pointer, an image
        /// pointer and the visible and enabled flags.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_generateMenuItem(IntPtr p, WebAction action, out IntPtr pText, out IntPtr pQImage, [MarshalAs(UnmanagedType.I1)] out bool visible, [MarshalAs(UnmanagedType.I1)] out bool enabled);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_triggerPageAction(IntPtr p, WebAction action);

        /// <summary>
        /// Strings returned as IntPtr are neither converted nor freed by the marshaler, which it
        /// would attempt with a string return type. Converting them, and settling who releases the
        /// memory, falls to the caller.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebBrowser_getHomePage(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebBrowser_getUrl(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebBrowser_getQWebPage(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_setHomePage(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string url);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebBrowser_getHtml(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_setHtml(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string html);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_setUseMelvirenEventTracker(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_getUseMelvirenEventTracker(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool value);

        /// <summary>
        /// Data objects and web sockets are registered and removed in pairs by raw pointer, so the
        /// same pointer that was added must be the one passed to the matching remove call.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_addDataObject(IntPtr p, IntPtr pDataObject);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_removeDataObject(IntPtr p, IntPtr pDataObject);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_addWebSocket(IntPtr p, IntPtr pWebSocket);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_removeWebSocket(IntPtr p, IntPtr pWebSocket);

        /// <summary>
        /// The progress value arrives as a plain integer, and like every callback below it uses
        /// Cdecl and must stay referenced while it is registered.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_WebBrowser_progressChangedEvent(int value);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_setProgressChangedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_WebBrowser_progressChangedEvent del);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_WebBrowser_loadFinishedEvent();
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_setLoadFinishedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_WebBrowser_loadFinishedEvent del);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_WebBrowser_loadStartedEvent();
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_setLoadStartedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_WebBrowser_loadStartedEvent del);

        /// <summary>
        /// The handled flag is passed by reference, so a value the callback writes to it is copied
        /// back to the native caller when the callback returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_WebBrowser_linkClickedEvent([MarshalAs(UnmanagedType.LPWStr)] string url, [MarshalAs(UnmanagedType.I1)] ref bool handled);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_setLinkClickedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_WebBrowser_linkClickedEvent del);

        /// <summary>
        /// The browser pointer is passed by reference, so the callback can write a handle back to
        /// the native caller. The window kind arrives as a raw integer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_WebBrowser_createWindowEvent(ref IntPtr pBrowser, int type);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_setCreateWindowCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_WebBrowser_createWindowEvent del);

        /// <summary>
        /// The reason and modifier-key enums cross as their underlying integers, and both points
        /// are copied by value. Setting cancel is copied back to the native caller the same way as
        /// the link-click handled flag.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_WebBrowser_contextMenuEvent(ContextMenuEventReason reason, Point globalPt, Point clientPt, QT.Keys modifierKeys, [MarshalAs(UnmanagedType.I1)] ref bool cancel);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebBrowser_setContextMenuCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_WebBrowser_contextMenuEvent del);

    }
    #endregion

    #region WebElement
    /// <summary>
    /// Element handles come from hit-test results, from searches, or from the tree-walking calls
    /// below, and setDeletedDel attaches their deletion delegate after they are received.
    /// </summary>
    public class WebElement
    {
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_WebElement(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebElement_setDeletedDel(IntPtr p, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_getName(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_getInnerText(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebElement_setInnerText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string value);

        /// <summary>
        /// Like the hit-test rectangle call, this writes the bounds through the out parameter and
        /// also returns a separate pointer.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_getBounds(IntPtr p, out Rectangle bounds);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebElement_getFocused(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool focused);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_document(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_getQWebFrame(IntPtr p);

        /// <summary>
        /// Each tree step returns a new raw element handle, so walking the document is a chain of
        /// these calls, each starting from the previous result.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_parent(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_firstChild(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_lastChild(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_nextSibling(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_previousSibling(IntPtr p);

        /// <summary>
        /// All attribute names come back as one pointer, and its layout is not expressed in this
        /// signature.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_getAttributeNames(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_getAttribute(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string name);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebElement_setAttribute(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string value);

        /// <summary>
        /// find and findFirst take the same selector query string, and the difference in what each
        /// returns is visible only in their names and their single IntPtr result.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_find(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string selectorQuery);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_findFirst(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string selectorQuery);

        /// <summary>
        /// The script result is not returned, since the call gives nothing back.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebElement_executeJavaScript(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string script);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebElement_getInnerXml(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebElement_focus(IntPtr p);

        /// <summary>
        /// Rendering takes a raw graphics pointer and a rectangle copied by value, in the same form
        /// the status bar paint callback receives them.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebElement_render(IntPtr p, IntPtr pGraphics, Rectangle rect);
    }
    #endregion
}
