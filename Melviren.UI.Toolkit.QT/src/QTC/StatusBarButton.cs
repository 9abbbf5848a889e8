namespace Melmedex.UI.Toolkit.QTC
{
    using System;
    using System.Runtime.InteropServices;

    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.UI.Toolkit.Base;

    /// <summary>
    /// Static P/Invoke declarations for a native status bar button. Unlike ListViewItem, the bool
    /// parameters and returns here carry no MarshalAs attribute, so they use the default four-byte
    /// Win32 BOOL marshalling, and any change to that must match the native signatures exactly. The
    /// delete call returns an IntPtr, and nothing shown uses that value. Colours are four ints in
    /// a, r, g, b order, and getSize and setSize pass the toolkit Size struct by value, so its
    /// field layout must match the native struct. getQFont and getText return raw native pointers
    /// that the caller must interpret and convert itself. Text goes in as UTF-16.
    /// </summary>
    public class StatusBarButton
    {
        #region declarations

        /// <summary>
        /// Creates a StatusBarButton instance.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_StatusBarButton")]
        public static extern IntPtr new_melviren_qt_StatusBarButton(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// Destroys the StatusBarButton instance.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_StatusBarButton")]
        public static extern IntPtr delete_melviren_qt_StatusBarButton(IntPtr p);

        /// <summary>
        /// Gets whether the StatusBarButton is checked.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_getChecked")]
        public static extern bool melviren_qt_StatusBarButton_getChecked(IntPtr p);

        /// <summary>
        /// Sets whether the StatusBarButton is checked.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_setChecked")]
        public static extern void melviren_qt_StatusBarButton_setChecked(IntPtr p, bool isChecked);

        /// <summary>
        /// Gets whether the StatusBarButton is enabled.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_getEnabled")]
        public static extern bool melviren_qt_StatusBarButton_getEnabled(IntPtr p);

        /// <summary>
        /// Sets whether the StatusBarButton is enabled.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_setEnabled")]
        public static extern void melviren_qt_StatusBarButton_setEnabled(IntPtr p, bool enable);

        /// <summary>
        /// Gets the font.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_getQFont")]
        public static extern IntPtr melviren_qt_StatusBarButton_getQFont(IntPtr p);

        /// <summary>
        /// Sets the font.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_setFont")]
        public static extern void melviren_qt_StatusBarButton_setFont(IntPtr p, IntPtr font);

        /// <summary>
        /// Gets the background color.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_getBackColor")]
        public static extern void melviren_qt_StatusBarButton_getBackColor(IntPtr p, out int a, out int r, out int g, out int b);

        /// <summary>
        /// Sets the background color.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_setBackColor")]
        public static extern void melviren_qt_StatusBarButton_setBackColor(IntPtr p, int a, int r, int g, int b);

        /// <summary>
        /// Gets the foreground color.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_getForeColor")]
        public static extern void melviren_qt_StatusBarButton_getForeColor(IntPtr p, out int a, out int r, out int g, out int b);

        /// <summary>
        /// Sets the foreground color.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_setForeColor")]
        public static extern void melviren_qt_StatusBarButton_setForeColor(IntPtr p, int a, int r, int g, int b);

        /// <summary>
        /// Gets the width.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_getWidth")]
        public static extern Int32 melviren_qt_StatusBarButton_getWidth(IntPtr p);

        /// <summary>
        /// Sets the width.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_setWidth")]
        public static extern void melviren_qt_StatusBarButton_setWidth(IntPtr p, Int32 width);

        /// <summary>
        /// Gets the height.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_getHeight")]
        public static extern Int32 melviren_qt_StatusBarButton_getHeight(IntPtr p);

        /// <summary>
        /// Sets the height.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_setHeight")]
        public static extern void melviren_qt_StatusBarButton_setHeight(IntPtr p, Int32 height);

        /// <summary>
        /// Gets the size.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_getSize")]
        public static extern void melviren_qt_StatusBarButton_getSize(IntPtr p, out Size size);

        /// <summary>
        /// Sets the size.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_setSize")]
        public static extern void melviren_qt_StatusBarButton_setSize(IntPtr p, Size size);

        /// <summary>
        /// Gets the text.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_getText")]
        public static extern IntPtr melviren_qt_StatusBarButton_getText(IntPtr p);

        /// <summary>
        /// Sets the text.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_setText")]
        public static extern void melviren_qt_StatusBarButton_setText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string title);

        /// <summary>
        /// Sets the image.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_setImage")]
        public static extern void melviren_qt_StatusBarButton_setImage(IntPtr p, IntPtr image);

        /// <summary>
        /// Gets whether the button is visible.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_getVisible")]
        public static extern bool melviren_qt_StatusBarButton_getVisible(IntPtr p);

        /// <summary>
        /// Sets whether the button is visible.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_setVisible")]
        public static extern void melviren_qt_StatusBarButton_setVisible(IntPtr p, bool visible);

        #region events

        /// <summary>
        /// Click event functypedef
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_StatusBarButton_clickEvent();

        /// <summary>
        /// Passes a function pointer for Click event.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBarButton_setClickEventCallback")]
        public static extern void melviren_qt_StatusBarButton_setClickEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] StatusBarButton.melviren_qt_StatusBarButton_clickEvent del);
        #endregion
        #endregion
    }
}
