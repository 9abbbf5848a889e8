namespace Melmedex.UI.Toolkit.QTC
{
    using System;
    using System.Runtime.InteropServices;

    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.UI.Toolkit.Base;

    /// <summary>
    /// Static P/Invoke declarations for a native status bar progress bar. The minimum, maximum and
    /// value getters report through out Int32 parameters rather than return values, while the width
    /// and height getters return their value directly, so the two styles must not be swapped when
    /// calling. Keeping minimum at or below maximum is left to the caller, because nothing on this
    /// side checks the order or clamps the value into that range. Visibility is marshalled as a
    /// one-byte bool, unlike the button's default four-byte one. The deletedDel delegate given at
    /// creation must stay referenced while the native object can still call it.
    /// </summary>
    public class StatusBarProgressBar
    {
        #region declarations

        /// <summary>
        /// Creates a StatusBarProgressBar instance.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_StatusBarProgressBar")]
        public static extern IntPtr new_melviren_qt_StatusBarProgressBar(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// Destroys the StatusBarProgressBar instance.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_StatusBarProgressBar")]
        public static extern IntPtr delete_melviren_qt_StatusBarProgressBar(IntPtr p);

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_getMinimum")]
        public static extern void melviren_qt_StatusBarProgressBar_getMinimum(IntPtr p, out Int32 minimum);

        /// <summary>
        /// Sets the minimum value.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_setMinimum")]
        public static extern void melviren_qt_StatusBarProgressBar_setMinimum(IntPtr p, Int32 value);

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_getMaximum")]
        public static extern void melviren_qt_StatusBarProgressBar_getMaximum(IntPtr p, out Int32 maximum);

        /// <summary>
        /// Sets the maximum value.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_setMaximum")]
        public static extern void melviren_qt_StatusBarProgressBar_setMaximum(IntPtr p, Int32 value);

        /// <summary>
        /// Gets the value.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_getValue")]
        public static extern void melviren_qt_StatusBarProgressBar_getValue(IntPtr p, out Int32 value);

        /// <summary>
        /// Sets the value.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_setValue")]
        public static extern void melviren_qt_StatusBarProgressBar_setValue(IntPtr p, Int32 value);

        /// <summary>
        /// Gets the width.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_getWidth")]
        public static extern Int32 melviren_qt_StatusBarProgressBar_getWidth(IntPtr p);

        /// <summary>
        /// Sets the width.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_setWidth")]
        public static extern void melviren_qt_StatusBarProgressBar_setWidth(IntPtr p, Int32 width);

        /// <summary>
        /// Gets the height.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_getHeight")]
        public static extern Int32 melviren_qt_StatusBarProgressBar_getHeight(IntPtr p);

        /// <summary>
        /// Sets the height.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_setHeight")]
        public static extern void melviren_qt_StatusBarProgressBar_setHeight(IntPtr p, Int32 height);

        /// <summary>
        /// Gets the size.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_getSize")]
        public static extern void melviren_qt_StatusBarProgressBar_getSize(IntPtr p, out Size size);

        /// <summary>
        /// Sets the size.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_setSize")]
        public static extern void melviren_qt_StatusBarProgressBar_setSize(IntPtr p, Size size);

        /// <summary>
        /// Gets whether the progress bar is visible.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_getVisible")]
        public static extern void melviren_qt_StatusBarProgressBar_getVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool visible);

        /// <summary>
        /// Sets whether the progress bar is visible.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarProgressBar_setVisible")]
        public static extern void melviren_qt_StatusBarProgressBar_setVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool visible);

        #endregion
    }
}
