namespace Melmedex.UI.Toolkit.QTC
{
    using System;
    using System.Runtime.InteropServices;
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.UI.Toolkit.Interfaces;

    /// <summary>
    /// Represents a Tab page.
    /// </summary>
    public class Tab
    {
     
        /// <summary>
        ///  This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_Tab(out IntPtr melvirenCtrl,
            DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        /// <summary>
        ///  This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_Tab(IntPtr p);

        /// <summary>
        ///  This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Tab_setControl(IntPtr p, IntPtr child);
        /// <summary>
        ///  This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Tab_setText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string title);
        /// <summary>
        ///  This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_Tab_getText(IntPtr p);
        /// <summary>
        ///  This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Tab_setImage(IntPtr p, IntPtr image);
        /// <summary>
        ///  This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_Tab_getParent(IntPtr p);
        /// <summary>
        ///  This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Tab_setParent(IntPtr p, IntPtr parent);
        }
}
