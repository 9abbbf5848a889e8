/*
 * Declares a native drop-down toolbar button, a variant of the plain toolbar button that can
 * attach a menu through addMenu. It has no setBounds and no checkable or checked state; bounds can
 * only be read. Construction returns a handle that every later call takes first, and clicks arrive
 * through a registered argument-less Cdecl delegate.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{
    public class ToolBarDropDownButton
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ToolBarDropDownButton_clickEvent();
        /// <summary>
        /// The marshaled pointer to deletedDel does not keep the delegate alive, so it must stay
        /// referenced while native code may call it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_ToolBarDropDownButton(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_ToolBarDropDownButton(IntPtr p);
        /// <summary>
        /// Returns a raw pointer, and the caller does the string conversion.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ToolBarDropDownButton_getText(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarDropDownButton_setText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)]string title);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarDropDownButton_getBounds(IntPtr p, out Rectangle bounds);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarDropDownButton_setImage(IntPtr p, IntPtr image);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarDropDownButton_getEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)]out bool enabled);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarDropDownButton_setEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)]bool enabled);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarDropDownButton_getVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)]out bool visible);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarDropDownButton_setVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)]bool visible);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarDropDownButton_setButtonStyle(IntPtr p, int style);
        /// <summary>
        /// Takes a native menu pointer as-is, with no managed wrapper involved.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarDropDownButton_addMenu(IntPtr p, IntPtr pMenu);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarDropDownButton_setFont(IntPtr p, IntPtr font);
        /// <summary>
        /// This click delegate type is distinct from the plain button's even though both take no
        /// arguments, so one delegate instance cannot be passed to both registration calls.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarDropDownButton_setClickEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_ToolBarDropDownButton_clickEvent del);
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ToolBarDropDownButton_getToolTipText(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarDropDownButton_setToolTipText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)]string value);
    }
}
