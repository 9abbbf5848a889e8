namespace Melmedex.UI.Toolkit.QTC
{
    using System;
    using System.Runtime.InteropServices;
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.UI.Toolkit.Interfaces;

    /// <summary>
    /// This class represents of a table layout panel.
    /// </summary>
    public class TableLayoutPanel 
    {
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_TableLayoutPanel(
            out IntPtr melvirenCtrl,
            DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_TableLayoutPanel(IntPtr p);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_getMinimumWidth(IntPtr p, out int width);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_setMinimumWidth(IntPtr p, int width);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_getMinimumHeight(IntPtr p, out int height);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_setMinimumHeight(IntPtr p, int height);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_getMaximumWidth(IntPtr p, out int width);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_setMaximumWidth(IntPtr p, int width);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_getMaximumHeight(IntPtr p, out int height);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_setMaximumHeight(IntPtr p, int height);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_setColumnSizeStyle(IntPtr p, int index, SizeType sizeType, int value);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_setRowSizeStyle(IntPtr p, int index, SizeType sizeType, int value);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_setCell(IntPtr p, IntPtr child, int row, int column);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_setCellWithSpan(IntPtr p, IntPtr child, int row, int column, int rowSpan, int colSpan);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_removeWidget(IntPtr p, IntPtr child);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern BorderStyle melviren_qt_TableLayoutPanel_getBorderStyle(IntPtr p);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TableLayoutPanel_setBorderStyle(IntPtr p, BorderStyle style);
    }
}
