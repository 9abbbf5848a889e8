/*
 * Declares P/Invoke entry points into Melviren.QT.dll for a native grid: cell text, read-only flag
 * and id, item lookup by row and column, column and row collections with count, add and clear,
 * header visibility, and a cell-changed callback. The classes hold only static extern methods.
 * Callers pass a native handle as the first argument, and handles come from
 * new_melviren_qt_GridControl, getItem or the Add functions. Strings go in as UTF-16 pointers, and
 * text comes back as a raw IntPtr that the caller must convert. Booleans cross as single bytes
 * through out or value parameters rather than as return values.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// GridCell class
    /// </summary>
    public class GridCell
    {
        /// <summary>
        /// Returns a pointer to native text rather than a string, so the caller has to convert it
        /// with a Marshal.PtrToString call that matches the native encoding.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_GridCell_get_Text(System.IntPtr p);

        /// <summary>
        /// LPWStr marshals the string as a null-terminated UTF-16 buffer that is valid only for the
        /// duration of the call, so native code must copy the text if it keeps it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridCell_put_Text(System.IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string text);

        /// <summary>
        /// U1 makes the out value a single byte, where 0 reads as false and any nonzero byte as
        /// true. The default bool marshaling is a four-byte Win32 BOOL, which would not match a
        /// one-byte native value.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridCell_get_ReadOnly(System.IntPtr p, [MarshalAs(UnmanagedType.U1)] out bool readOnly);

        /// <summary>
        /// Sends true as 1 and false as 0 in one byte, matching the layout the getter reads.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridCell_put_ReadOnly(System.IntPtr p, [MarshalAs(UnmanagedType.U1)] bool readOnly);

        /// <summary>
        /// The id crosses as a plain 32-bit int in both directions, and the managed side does no
        /// range check.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_GridCell_get_Id(System.IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridCell_put_Id(System.IntPtr p, int id);
    }

    /// <summary>
    /// GridControl class
    /// </summary>
    public class GridControl
    {
        /// <summary>
        /// Row and column go to native code as 32-bit ints with no bounds check here, so any range
        /// checking happens natively. The result is a raw handle.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr melviren_qt_GridControl_getItem(System.IntPtr p, Int32 row, Int32 column);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_GridControl_GridColumnCollection_Count(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr melviren_qt_GridControl_GridColumnCollection_Add(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridControl_GridColumnCollection_clearColumns(IntPtr p);

        /// <summary>
        /// Gets the new_melviren_qt_GridControl
        /// </summary>
        /// <param name="melvirenCtrl">The melvirenCtrl</param>
        /// <param name="deletedDel">The deleted del</param>
        /// <returns>The intptr</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr new_melviren_qt_GridControl(out System.IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// Defines the delete_melviren_qt_GridControl
        /// </summary>
        /// <param name="p">The p</param>
        /// <returns>The intptr</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr delete_melviren_qt_GridControl(System.IntPtr p);

        /// <summary>
        /// Each visibility getter and setter pair uses the same one-byte U1 layout, so both must
        /// keep the attribute or the values will misread.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridControl_get_RowHeadersVisible(IntPtr p, [MarshalAs(UnmanagedType.U1)] out bool visible);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridControl_put_RowHeadersVisible(IntPtr p, [MarshalAs(UnmanagedType.U1)] bool visible);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridControl_get_ColumnHeadersVisible(IntPtr p, [MarshalAs(UnmanagedType.U1)] out bool visible);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridControl_put_ColumnHeadersVisible(IntPtr p, [MarshalAs(UnmanagedType.U1)] bool visible);

        /// <summary>
        /// Cdecl tells the marshaler how native code will invoke this delegate. This is separate
        /// from the DllImport default, which is StdCall on Windows x86.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_GridControl_gridCellItemChanged(int rowIndex, int columnIndex);
        /// <summary>
        /// The marshaler builds a function pointer from the delegate but does not keep the delegate
        /// alive. The caller must hold a reference for as long as native code can raise the
        /// callback; otherwise the garbage collector may reclaim it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridControl_setGridCellItemChangedCallback(IntPtr p, melviren_qt_GridControl_gridCellItemChanged del);

        /// <summary>
        /// These three functions mirror the column collection functions above, acting on the rows
        /// of grid handle p.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_GridControl_GridRowCollection_Count(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr melviren_qt_GridControl_GridRowCollection_Add(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridControl_GridRowCollection_clearRows(IntPtr p);
    }

    /// <summary>
    /// GridColumn class
    /// </summary>
    public class GridColumn
    {
        /// <summary>
        /// Defines the delete_melviren_qt_GridColumn
        /// </summary>
        /// <param name="p">The p</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_GridColumn(System.IntPtr p);

        /// <summary>
        /// Gets the melviren_qt_GridColumn_get_Text
        /// </summary>
        /// <param name="p">The p</param>
        /// <returns>The intptr</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr melviren_qt_GridColumn_get_Text(System.IntPtr p);

        /// <summary>
        /// Defines the melviren_qt_GridColumn_put_Text
        /// </summary>
        /// <param name="p">The p</param>
        /// <param name="text">The text</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridColumn_put_Text(System.IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string text);
    }

    /// <summary>
    /// GridRow class
    /// </summary>
    public class GridRow
    {
        /// <summary>
        /// Defines the delete_melviren_qt_GridRow
        /// </summary>
        /// <param name="p">The p</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_GridRow(System.IntPtr p);

        /// <summary>
        /// Gets the melviren_qt_GridRow_get_Text
        /// </summary>
        /// <param name="p">The p</param>
        /// <returns>The intptr</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr melviren_qt_GridRow_get_Text(System.IntPtr p);

        /// <summary>
        /// Defines the melviren_qt_GridRow_put_Text
        /// </summary>
        /// <param name="p">The p</param>
        /// <param name="text">The text</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_GridRow_put_Text(System.IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string text);
    }
}
