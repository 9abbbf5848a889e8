/*
 * Declares a native custom control. Construction yields a wrapper handle plus a second pointer,
 * and later calls take the handle first. Two Cdecl callbacks let managed code answer
 * preferred-size requests and react to mnemonics.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    public class UserControl
    {
        /// <summary>
        /// Width and height arrive by reference, so the handler reads the values passed in, and any
        /// it assigns are written back to the native caller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_UserControl_preferredSizeRequestedEvent(ref int width, ref int height);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_UserControl_mnemonicTriggeredEvent();
        /// <summary>
        /// Returns two pointers: the wrapper handle and, through melvirenCtrl, a second native
        /// pointer; they are separate values and must not be swapped.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_UserControl(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        /// <summary>
        /// This delete returns a pointer, unlike the MainWindow one, which returns nothing.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr delete_melviren_qt_UserControl(IntPtr p);
        /// <summary>
        /// The tab-key flag uses a one-byte bool in both directions.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_UserControl_getIsTabAnInputKey(IntPtr p, [MarshalAs(UnmanagedType.I1)]out bool isTabAnInputKey);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_UserControl_setIsTabAnInputKey(IntPtr p, [MarshalAs(UnmanagedType.I1)]bool isTabAnInputKey);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_UserControl_setLayout(IntPtr p, IntPtr pLayoutEngine);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_UserControl_setMnemonic(IntPtr p, char charCode);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_UserControl_setPreferredSizeRequestedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_UserControl_preferredSizeRequestedEvent del);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_UserControl_setMnemonicTriggeredEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_UserControl_mnemonicTriggeredEvent del);
    }
}
