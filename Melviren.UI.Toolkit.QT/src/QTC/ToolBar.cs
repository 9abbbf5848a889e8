namespace Melmedex.UI.Toolkit.QTC
{
    using System;
    using System.Runtime.InteropServices;
    using Melmedex.UI.Toolkit.Interfaces;
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.UI.Toolkit.Drawing;

    /// <summary>
    /// Represets a toolbar.
    /// </summary>
    public class ToolBar 
    {
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_ToolBar(out IntPtr melvirenCtrl,
                                        DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_ToolBar(IntPtr p);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBar_addButton(IntPtr p, IntPtr pButton);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBar_addComboBox(IntPtr p, IntPtr pComboBox);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBar_addDropDownButton(IntPtr p, IntPtr pDropDownButton);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBar_addControl(IntPtr p, IntPtr pMelvirenCtrl);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBar_addSeparator(IntPtr p, IntPtr pSeparator);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBar_insertButton(IntPtr p, int index, IntPtr pButton);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ToolBar_insertComboBox(IntPtr p, int index, IntPtr pComboBox);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBar_insertDropDownButton(IntPtr p, int index, IntPtr pDropDownButton);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBar_insertSeparator(IntPtr p, int index, IntPtr pSeparator);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBar_removeItemAt(IntPtr p, int index);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ToolBar_setItemVisibility(IntPtr p, int index, [MarshalAs(UnmanagedType.I1)] bool value);
    }
}
