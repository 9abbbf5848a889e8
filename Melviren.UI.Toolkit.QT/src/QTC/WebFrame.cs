/*
 * Declares native entry points for a web frame wrapper. They create a wrapper around an existing
 * QWebFrame pointer and delete it, read the frame's name, bounds, content size, parent, children
 * and document element, get and set scroll bar positions and limits, run selector queries and hit
 * tests, and execute script. Every function after the constructor takes the wrapper handle p
 * first, and object results come back as raw IntPtr values for the caller to interpret.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// WebFrame class
    /// </summary>
    public class WebFrame
    {
        // WebFrame

        /// <summary>
        /// Gets the new_melviren_qt_WebFrameFromQWebFrame
        /// </summary>
        /// <param name="pQWebFrame">P QWeb frame</param>
        /// <param name="del">The del</param>
        /// <returns>The intptr</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_WebFrameFromQWebFrame(IntPtr pQWebFrame, DisposableObject.melviren_qt_DisposableObject_deleted del);

        /// <summary>
        /// Defines the delete_melviren_qt_WebFrame
        /// </summary>
        /// <param name="p">The p</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_WebFrame(IntPtr p);

        /// <summary>
        /// The name comes back as a raw pointer, not a string, and must be converted by the caller.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebFrame_getName(IntPtr p);

        /// <summary>
        /// Native code fills the out Rectangle in place, so Toolkit.Drawing.Rectangle must have the
        /// same field layout as the native struct it writes.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebFrame_getBounds(IntPtr p, out Toolkit.Drawing.Rectangle bounds);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebFrame_getParentQWebFrame(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebFrame_getChildQWebFrames(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebFrame_documentElement(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebFrame_getContentSize(IntPtr p, out Toolkit.Drawing.Size size);

        /// <summary>
        /// Scroll positions and maximums are 32-bit ints, and the managed side does no clamping
        /// before a set call.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_WebFrame_getHorizontalScrollBarValue(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebFrame_setHorizontalScrollBarValue(IntPtr p, Int32 value);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_WebFrame_getVerticalScrollBarValue(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebFrame_setVerticalScrollBarValue(IntPtr p, Int32 value);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_WebFrame_getHorizontalScrollBarMaximumValue(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_WebFrame_getVerticalScrollBarMaximumValue(IntPtr p);

        /// <summary>
        /// As with the bounds getter, these out Rectangles rely on the managed struct layout
        /// matching the native one.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebFrame_getHorizontalScrollBarBounds(IntPtr p, out Toolkit.Drawing.Rectangle bounds);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebFrame_getVerticalScrollBarBounds(IntPtr p, out Toolkit.Drawing.Rectangle bounds);

        /// <summary>
        /// The selector query is marshaled as UTF-16 and is valid only for the call. The result is
        /// a raw pointer.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebFrame_findAllElements(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string selectorQuery);

        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr melviren_qt_WebFrame_findFirstElement(System.IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string selectorQuery);

        /// <summary>
        /// The Point is passed by value, so its layout must match the native parameter type.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr melviren_qt_WebFrame_doHitTest(System.IntPtr p, Toolkit.Drawing.Point pt);

        /// <summary>
        /// The script is passed as UTF-16 and nothing is returned, so any value the script produces
        /// does not come back through this call.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebFrame_executeJavaScript(System.IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string script);
    }
}
