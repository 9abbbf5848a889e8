/*
 * Declares native entry points for a web page wrapper. They cover creation around a QWebPage
 * pointer, deletion, lookups of the browser, the main frame and the frame at a point, an object
 * cache flag, and five callback registrations. The callbacks fire on geometry change requests,
 * navigation requests, JavaScript alert and confirm dialogs, and script timeouts. Callbacks are
 * Cdecl delegates, and their ref bool parameters let managed handlers write answers back to the
 * native caller.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// WebPage class
    /// </summary>
    public class WebPage
    {
        // WebPage
        /// <summary>
        /// Gets the new_melviren_qt_WebPageFromQWebPage
        /// </summary>
        /// <param name="pQWebPage">P Qweb page</param>
        /// <param name="deletedDel">The deleted del</param>
        /// <returns>The intptr</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_WebPageFromQWebPage(IntPtr pQWebPage, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// Defines the delete_melviren_qt_WebPage
        /// </summary>
        /// <param name="p">The p</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_WebPage(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebPage_getWebBrowser(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebPage_getMainQWebFrame(IntPtr p);

        /// <summary>
        /// The flag is returned directly as one byte (I1), so the native function must return a
        /// one-byte value and not a four-byte BOOL.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool melviren_qt_WebPage_getObjectCacheEnabled(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebPage_setObjectCacheEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebPage_getQWebFrameAtPoint(IntPtr p, Toolkit.Drawing.Point pt);

        /// <summary>
        /// Receives the requested Rectangle by value on each call, so its layout must match the
        /// native struct.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_WebPage_geometryChangeRequestedEvent(Toolkit.Drawing.Rectangle bounds);
        /// <summary>
        /// FunctionPtr hands over a native function pointer, but the marshaler does not keep the
        /// delegate alive. Keep a reference for as long as the page can raise this or any other
        /// callback registered here.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebPage_setGeometryChangeRequestedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_WebPage_geometryChangeRequestedEvent del);

        /// <summary>
        /// The url arrives as UTF-16 and is copied into a managed string. Cancel is a one-byte ref,
        /// so a value set inside the handler is written back to native code when the callback
        /// returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_WebPage_navigationRequestedEvent(IntPtr pQWebFrame, [MarshalAs(UnmanagedType.LPWStr)] string url, int type, [MarshalAs(UnmanagedType.I1)] ref bool cancel);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebPage_setNavigationRequestedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_WebPage_navigationRequestedEvent del);

        /// <summary>
        /// Both the alert and confirm registrations use this delegate shape. Result and handled are
        /// one-byte refs that the handler writes back to native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_WebPage_javaScriptDialogEvent([MarshalAs(UnmanagedType.LPWStr)] string msg, [MarshalAs(UnmanagedType.I1)] ref bool result, [MarshalAs(UnmanagedType.I1)] ref bool handled);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebPage_setJavaScriptAlertCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_WebPage_javaScriptDialogEvent del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebPage_setJavaScriptConfirmCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_WebPage_javaScriptDialogEvent del);

        /// <summary>
        /// Cancel is the only parameter. It is a one-byte ref whose value after the handler returns
        /// is what native code sees.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_WebPage_javaScriptTimeoutEvent([MarshalAs(UnmanagedType.I1)] ref bool cancel);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebPage_setJavaScriptTimeoutCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_WebPage_javaScriptTimeoutEvent del);
    }
}
