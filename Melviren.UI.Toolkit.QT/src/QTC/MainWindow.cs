/*
 * Declares the native entry points and callback signatures for a top-level window in
 * Melviren.QT.dll. A caller creates the window with new_melviren_qt_MainWindow and keeps the
 * returned handle. That handle goes first to every other instance call and finally to
 * delete_melviren_qt_MainWindow. Events flow the other way: delegates of the nested Cdecl types
 * are registered through the set...Callback functions and invoked from native code. The class
 * holds no state of its own; everything lives behind the handle.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{
    public class MainWindow
    {
        /// <summary>
        /// Every callback delegate here is Cdecl, so the caller pops the arguments. A delegate
        /// passed to a set...Callback function must stay referenced from managed code while native
        /// code may call it, because the marshaled function pointer does not keep the delegate
        /// alive.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_MainWindow_activated();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_MainWindow_deactivated();
        /// <summary>
        /// The cancel flag is passed by reference as a one-byte bool, so whatever the handler
        /// assigns is written back for the native side to read after the call returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_MainWindow_close([MarshalAs(UnmanagedType.I1)]ref bool cancel);
        /// <summary>
        /// Six doubles and an int arrive by value in this order and reach the handler unconverted.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_MainWindow_3DMotionEvent(double tx, double ty, double tz, double rx, double ry, double rz, int period);
        /// <summary>
        /// One signature serves both the press and the release registrations below, so a handler
        /// cannot tell which one fired unless separate delegate instances are registered.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_MainWindow_3DButtonEvent(int keyCode);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_MainWindow_3DCommandEvent(int command);
        /// <summary>
        /// Returns two native pointers, like UserControl; melvirenCtrl is the second one.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_MainWindow(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_MainWindow(IntPtr p);
        /// <summary>
        /// The X11 handle is declared as a 32-bit unsigned value while the Win32 handle is
        /// pointer-sized, so the two getters are not interchangeable.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern uint melviren_qt_MainWindow_getX11Handle(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_MainWindow_getWin32Handle(IntPtr p);
        /// <summary>
        /// The return is marshaled as a one-byte bool with U1 rather than the default four-byte
        /// boolean.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool melviren_qt_MainWindow_Connect_3DDevice(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_Disconnect_3DDevice(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool melviren_qt_MainWindow_IsConnected_3DDevice(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_Grab_3DDevice(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_Release_3DDevice(IntPtr p);
        /// <summary>
        /// The title comes back as a raw pointer, so the marshaler neither converts nor frees it
        /// and the caller does the conversion. setTitle, by contrast, sends a UTF-16 string through
        /// LPWStr.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_MainWindow_getTitle(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setTitle(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)]string title);
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_MainWindow_getWidth(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setWidth(IntPtr p, int width);
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_MainWindow_getHeight(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setHeight(IntPtr p, int height);
        /// <summary>
        /// Size and Rectangle cross the boundary by value or as out structs, so their field layout
        /// must match what the native functions read and write.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_getSize(IntPtr p, out Size size);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setSize(IntPtr p, Size size);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_getBounds(IntPtr p, out Rectangle bounds);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setBounds(IntPtr p, Rectangle bounds);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_getClientSize(IntPtr p, out Size size);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setClientSize(IntPtr p, Size size);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setIcon(IntPtr p, IntPtr pIcon);
        /// <summary>
        /// Style is a plain int, while window state uses the WindowState enum, so style values pass
        /// through with no type checking.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_MainWindow_getStyle(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setStyle(IntPtr p, int style);
        /// <summary>
        /// Boolean properties use one-byte bools in both directions, and the getters return through
        /// an out parameter instead of a return value.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_getTopMost(IntPtr p, [MarshalAs(UnmanagedType.I1)]out bool topMost);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setTopMost(IntPtr p, [MarshalAs(UnmanagedType.I1)]bool topMost);
        [DllImport("Melviren.QT.dll")]
        public static extern WindowState melviren_qt_MainWindow_getWindowState(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setWindowState(IntPtr p, WindowState state);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_getHideWhenMinimized(IntPtr p, [MarshalAs(UnmanagedType.I1)]out bool hideWhenMinimized);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setHideWhenMinimized(IntPtr p, [MarshalAs(UnmanagedType.I1)]bool hideWhenMinimized);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_addChild(IntPtr p, IntPtr child);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_addMenuBar(IntPtr p, IntPtr pMenuBar);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_addToolBar(IntPtr p, IntPtr pToolBar);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_addStatusBar(IntPtr p, IntPtr pStatusBar);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_bringToFront(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_JiggleWindowSize(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setActivatedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_MainWindow_activated del);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setDeactivatedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_MainWindow_deactivated del);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_setCloseCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_MainWindow_close del);
        /// <summary>
        /// The press and release registrations both take the shared button delegate type, while
        /// motion and command each have their own signature.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_set3DMotionEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_MainWindow_3DMotionEvent del);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_set3DButtonPressEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_MainWindow_3DButtonEvent del);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_set3DButtonReleaseEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_MainWindow_3DButtonEvent del);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_set3DCommandEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_MainWindow_3DCommandEvent del);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MainWindow_closeWindow(IntPtr p);
    }
}
