using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// Native layout engine. Unlike the widgets, its constructor has no melvirenCtrl out parameter.
    /// </summary>
    public class LayoutEngine
    {
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_LayoutEngine(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// Declared to return IntPtr although the other delete functions return void.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr delete_melviren_qt_LayoutEngine(IntPtr p);

        /// <summary>
        /// native layout event
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_LayoutEngine_layoutEvent();

        /// <summary>
        /// The layout delegate must stay referenced for as long as the native engine may raise it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_LayoutEngine_setLayoutEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_LayoutEngine_layoutEvent del);
    }
}
