namespace Melmedex.UI.Toolkit.QTC
{
    using System;
    using System.Runtime.InteropServices;

    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.UI.Toolkit.Base;

    /// <summary>
    /// Static P/Invoke declarations for a native status bar label. Like the button, the delete call
    /// returns an IntPtr that nothing shown uses. Colours are passed as four ints in a, r, g, b
    /// order, and the Size struct is passed by value, so its field layout must match what the
    /// native side expects. The font and text getters return raw native pointers that the caller
    /// has to read and convert. Text is passed in as UTF-16. The deletedDel delegate given at
    /// creation must be kept referenced for as long as the native label exists. There is no
    /// visibility entry for labels in this binding.
    /// </summary>
    public class StatusBarLabel
    {
        #region declarations

        /// <summary>
        /// Creates a StatusBarLabel instance.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_StatusBarLabel")]
        public static extern IntPtr new_melviren_qt_StatusBarLabel(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// Destroys the StatusBarLabel instance.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_StatusBarLabel")]
        public static extern IntPtr delete_melviren_qt_StatusBarLabel(IntPtr p);

        /// <summary>
        /// Gets the font.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_getQFont")]
        public static extern IntPtr melviren_qt_StatusBarLabel_getQFont(IntPtr p);

        /// <summary>
        /// Sets the font.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_setFont")]
        public static extern void melviren_qt_StatusBarLabel_setFont(IntPtr p, IntPtr font);

        /// <summary>
        /// Gets the background color.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_getBackColor")]
        public static extern void melviren_qt_StatusBarLabel_getBackColor(IntPtr p, out int a, out int r, out int g, out int b);

        /// <summary>
        /// Sets the background color.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_setBackColor")]
        public static extern void melviren_qt_StatusBarLabel_setBackColor(IntPtr p, int a, int r, int g, int b);

        /// <summary>
        /// Gets the foreground color.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_getForeColor")]
        public static extern void melviren_qt_StatusBarLabel_getForeColor(IntPtr p, out int a, out int r, out int g, out int b);

        /// <summary>
        /// Sets the foreground color.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_setForeColor")]
        public static extern void melviren_qt_StatusBarLabel_setForeColor(IntPtr p, int a, int r, int g, int b);

        /// <summary>
        /// Gets the width.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_getWidth")]
        public static extern Int32 melviren_qt_StatusBarLabel_getWidth(IntPtr p);

        /// <summary>
        /// Sets the width.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_setWidth")]
        public static extern void melviren_qt_StatusBarLabel_setWidth(IntPtr p, Int32 width);

        /// <summary>
        /// Gets the height.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_getHeight")]
        public static extern Int32 melviren_qt_StatusBarLabel_getHeight(IntPtr p);

        /// <summary>
        /// Sets the height.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_setHeight")]
        public static extern void melviren_qt_StatusBarLabel_setHeight(IntPtr p, Int32 height);

        /// <summary>
        /// Gets the size.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_getSize")]
        public static extern void melviren_qt_StatusBarLabel_getSize(IntPtr p, out Size size);

        /// <summary>
        /// Sets the size.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_setSize")]
        public static extern void melviren_qt_StatusBarLabel_setSize(IntPtr p, Size size);

        /// <summary>
        /// Gets the text.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_getText")]
        public static extern IntPtr melviren_qt_StatusBarLabel_getText(IntPtr p);

        /// <summary>
        /// Sets the text.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_setText")]
        public static extern void melviren_qt_StatusBarLabel_setText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string title);

        /// <summary>
        /// Sets the image.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarLabel_setImage")]
        public static extern void melviren_qt_StatusBarLabel_setImage(IntPtr p, IntPtr image);

        #endregion
    }
}
