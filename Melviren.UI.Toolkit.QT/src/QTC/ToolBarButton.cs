/*
 * Exposes a native toolbar button through Melviren.QT.dll: its text, bounds, image, font, enabled,
 * visible, checkable and checked state, style and tooltip. Clicks come back through a registered
 * Cdecl delegate. Getters return booleans through one-byte out parameters and strings as raw
 * pointers, while setters send strings as UTF-16.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// P/Invoke declarations for the native toolbar button; every call after construction takes the
    /// handle returned by new_melviren_qt_ToolBarButton as its first argument.
    /// </summary>
    public class ToolBarButton
    {
        /// <summary>
        /// The click delegate carries no arguments, so a handler serving several buttons must
        /// capture which button it belongs to. Keep the delegate referenced while the native button
        /// can still fire it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ToolBarButton_clickEvent();
        /// <summary>
        /// Unlike MainWindow and UserControl, construction returns only one pointer. deletedDel
        /// must stay referenced while native code may invoke it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_ToolBarButton(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_ToolBarButton(IntPtr p);
        /// <summary>
        /// The text and tooltip getters return raw pointers, which the marshaler neither converts
        /// nor frees.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ToolBarButton_getText(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_setText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)]string title);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_getBounds(IntPtr p, out Rectangle bounds);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_setBounds(IntPtr p, Rectangle bounds);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_setImage(IntPtr p, IntPtr image);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_getEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)]out bool enabled);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_setEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)]bool enabled);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_getVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)]out bool visible);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_setVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)]bool visible);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_getCheckable(IntPtr p, [MarshalAs(UnmanagedType.I1)]out bool checkable);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_setCheckable(IntPtr p, [MarshalAs(UnmanagedType.I1)]bool checkable);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_getChecked(IntPtr p, [MarshalAs(UnmanagedType.I1)]out bool check);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_setChecked(IntPtr p, [MarshalAs(UnmanagedType.I1)]bool check);
        /// <summary>
        /// The style is an untyped int passed straight through.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_setButtonStyle(IntPtr p, int style);
        /// <summary>
        /// Font and image are passed as pointers to other native objects, not as managed values.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_setFont(IntPtr p, IntPtr font);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_setClickEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_ToolBarButton_clickEvent del);
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ToolBarButton_getToolTipText(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBarButton_setToolTipText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)]string value);
    }
}
