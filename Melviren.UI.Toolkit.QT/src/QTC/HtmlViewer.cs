using System;
using System.Runtime.InteropServices;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// P/Invoke entry points for the native HTML viewer; every call after creation takes the handle
    /// returned by new_melviren_qt_HtmlViewer.
    /// </summary>
    public class HtmlViewer
    {
        /// <summary>
        /// Returns the native handle and also writes a second pointer to melvirenCtrl; the deleted
        /// callback must stay referenced by managed code while the native object lives.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_HtmlViewer(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_HtmlViewer(IntPtr p);

        /// <summary>
        /// The bool is marshalled as one byte (I1), so the native side must write exactly one byte.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_HtmlViewer_getOpenLinks(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool value);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_HtmlViewer_setOpenLinks(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool value);

        /// <summary>
        /// Returns a native string pointer that the caller converts itself; it is not marshalled to
        /// a managed string here.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_HtmlViewer_getUrl(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_HtmlViewer_setUrl(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string url);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_HtmlViewer_getHtml(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_HtmlViewer_setHtml(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string html);

        /// <summary>
        /// Read back as int although the setter takes BorderStyle, so callers cast the result.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_HtmlViewer_getBorderStyle(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_HtmlViewer_setBorderStyle(IntPtr p, BorderStyle style);

        /// <summary>
        /// Unmanaged link clicked event 
        /// </summary>
        /// <param name="url"> url clicked</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_HtmlViewer_linkClickedEvent([MarshalAs(UnmanagedType.LPWStr)] string url);

        /// <summary>
        /// The delegate passed here must be kept alive by the caller, or the garbage collector may
        /// free it while native code still calls it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_HtmlViewer_setLinkClickedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_HtmlViewer_linkClickedEvent del);
    }
}
