/*
 * Declares the native entry points for a status bar item whose state and drawing live in
 * Melviren.QT.dll, along with the callback shapes that library uses to report mouse input and
 * paint requests back to managed code. The item is created first, and the handle that comes back
 * is passed to every size, font, color, spring, invalidate and callback-registration call. Managed
 * code holds no state here, since everything is stored on the native side behind that handle. Each
 * callback is wired up separately through its own setter once the handle exists.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// Static P/Invoke entry points for a custom-drawn status bar item. Every call after
    /// construction takes the native handle returned by new_melviren_qt_StatusBarUserItem as p.
    /// </summary>
    public class StatusBarUserItem
    {
        /// <summary>
        /// The deletion delegate is turned into a native function pointer that stays valid only
        /// while the delegate object is reachable, so the caller must keep a reference to it for as
        /// long as the native item might call it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_StatusBarUserItem(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr delete_melviren_qt_StatusBarUserItem(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_StatusBarUserItem_getWidth(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setWidth(IntPtr p, int value);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_StatusBarUserItem_getHeight(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setHeight(IntPtr p, int height);

        /// <summary>
        /// Size is copied by its field layout in both directions, so its managed layout must match
        /// what the native function reads and writes.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_getSize(IntPtr p, out Size size);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setSize(IntPtr p, Size size);

        /// <summary>
        /// The font leaves as a raw pointer and comes back in as a raw pointer, so managed code
        /// only passes it along and never owns it through these two calls.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_StatusBarUserItem_getQFont(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setFont(IntPtr p, IntPtr font);

        /// <summary>
        /// The color is split into four integers in alpha, red, green, blue order, and the setter
        /// takes them in the same order.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_getBackColor(IntPtr p, out int a, out int r, out int g, out int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setBackColor(IntPtr p, int a, int r, int g, int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_getForeColor(IntPtr p, out int a, out int r, out int g, out int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setForeColor(IntPtr p, int a, int r, int g, int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_invalidate(IntPtr p);

        /// <summary>
        /// With I1 the bool is marshaled as a single byte, zero for false and nonzero for true,
        /// instead of the default four-byte BOOL.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_getSpring(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool spring);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setSpring(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool spring);

        /// <summary>
        /// All callback delegates in this class use Cdecl, and each one registered through a setter
        /// must stay referenced while the native item can still invoke it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_StatusBarUserItem_mouseEnter();

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setMouseEnterCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_StatusBarUserItem_mouseEnter del);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_StatusBarUserItem_mouseLeave();

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setMouseLeaveCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_StatusBarUserItem_mouseLeave del);

        /// <summary>
        /// Button and modifiers arrive as raw integers, so mapping them to managed enums is left to
        /// whoever handles the callback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_StatusBarUserItem_mouseDown(int button, int x, int y, int globalX, int globalY, int modifiers);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setMouseDownCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_StatusBarUserItem_mouseDown del);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_StatusBarUserItem_mouseUp(int button, int x, int y, int globalX, int globalY, int modifiers);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setMouseUpCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_StatusBarUserItem_mouseUp del);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_StatusBarUserItem_mouseMove(int button, int x, int y, int globalX, int globalY, int modifiers);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setMouseMoveCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_StatusBarUserItem_mouseMove del);

        /// <summary>
        /// Unlike down, up and move, the first argument here is named delta, while the remaining
        /// five follow the same order as those callbacks.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_StatusBarUserItem_mouseDoubleClick(int delta, int x, int y, int globalX, int globalY, int modifiers);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setMouseDoubleClickCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_StatusBarUserItem_mouseDoubleClick del);

        /// <summary>
        /// The graphics object arrives as a raw pointer, and the Rectangle is copied by value, so
        /// its layout must match the native one.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_StatusBarUserItem_paint(IntPtr pGraphics, Rectangle bounds);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_StatusBarUserItem_setPaintCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_StatusBarUserItem_paint del);
    }
}
