namespace Melmedex.UI.Toolkit.QTC
{
    using System;
    using System.Runtime.InteropServices;

    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.UI.Toolkit.Base;

    /// <summary>
    /// Static P/Invoke declarations for a native list view item; every call after the first takes
    /// the handle returned by new_melviren_qt_ListViewItem as p. The deletedDel delegate is handed
    /// to native code, so the caller must keep a reference to it alive for as long as the native
    /// item can call it, or the garbage collector may collect it and the call would land on a freed
    /// thunk. Booleans in this class are marshalled as one byte (I1) because the native side uses a
    /// one-byte bool; dropping the MarshalAs would read and write four bytes instead. Colours
    /// travel as four separate ints in a, r, g, b order, so opaque red is passed as 255, 255, 0, 0.
    /// Strings go in as UTF-16 (LPWStr), while text and font getters return a raw IntPtr that the
    /// caller must convert itself. Column indexes pick the subitem, and nothing here checks that
    /// range before the call.
    /// </summary>
    public class ListViewItem
    {
        #region declarations

        /// <summary>
        /// Create a ListViewItem instance.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_ListViewItem")]
        public static extern IntPtr new_melviren_qt_ListViewItem(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// Destroy the ListViewItem instance.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_ListViewItem")]
        public static extern void delete_melviren_qt_ListViewItem(IntPtr p);

        /// <summary>
        /// Get the the integer ID associated with the item.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_getID")]
        public static extern int melviren_qt_ListViewItem_getID(IntPtr p);

        /// <summary>
        /// Set the integer ID associated with the item.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_setID")]
        public static extern void melviren_qt_ListViewItem_setID(IntPtr p, int id);

        /// <summary>
        /// Get the font for the subitem.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_getSubItemFont")]
        public static extern IntPtr melviren_qt_ListViewItem_getSubItemFont(IntPtr p, int colIndex, [MarshalAs(UnmanagedType.R4)] out float size, [MarshalAs(UnmanagedType.I1)] out bool bold, [MarshalAs(UnmanagedType.I1)] out bool italic, [MarshalAs(UnmanagedType.I1)] out bool strikeout, [MarshalAs(UnmanagedType.I1)] out bool underline);

        /// <summary>
        /// Set the font for the subitem.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_setSubItemFont")]
        public static extern void melviren_qt_ListViewItem_setSubItemFont(IntPtr p, IntPtr pFont, int colIndex);

        /// <summary>
        /// Get the text of the item.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_getSubItemText")]
        public static extern IntPtr melviren_qt_ListViewItem_getSubItemText(IntPtr p, int column);

        /// <summary>
        /// Set the text of the item.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_setSubItemText")]
        public static extern void melviren_qt_ListViewItem_setSubItemText(IntPtr p, int column, [MarshalAs(UnmanagedType.LPWStr)] string title);

        /// <summary>
        /// Get the foreground color of the subitem.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_getSubItemForeColor")]
        public static extern void melviren_qt_ListViewItem_getSubItemForeColor(IntPtr p, int column, out int a, out int r, out int g, out int b);

        /// <summary>
        /// Set the foreground color of the subitem.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_setSubItemForeColor")]
        public static extern void melviren_qt_ListViewItem_setSubItemForeColor(IntPtr p, int column, int a, int r, int g, int b);

        /// <summary>
        /// Get the background color of the subitem.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_getSubItemBackColor")]
        public static extern void melviren_qt_ListViewItem_getSubItemBackColor(IntPtr p, int column, out int a, out int r, out int g, out int b);

        /// <summary>
        /// Set the background color of the subitem.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_setSubItemBackColor")]
        public static extern void melviren_qt_ListViewItem_setSubItemBackColor(IntPtr p, int column, int a, int r, int g, int b);

        /// <summary>
        /// Set the image to be displayed in the foreground of the item.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_setImage")]
        public static extern void melviren_qt_ListViewItem_setImage(IntPtr p, IntPtr image);

        /// <summary>
        /// Get whether the item is selected.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_getSelected")]
        public static extern void melviren_qt_ListViewItem_getSelected(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool selected);

        /// <summary>
        /// Set whether the item is selected.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_setSelected")]
        public static extern void melviren_qt_ListViewItem_setSelected(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool selected);

        /// <summary>
        /// Get whether the checkbox of the item is checked.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_getChecked")]
        public static extern void melviren_qt_ListViewItem_getChecked(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool isChecked);

        /// <summary>
        /// Set whether the checkbox of the item is checked.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_setChecked")]
        public static extern void melviren_qt_ListViewItem_setChecked(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool isChecked);

        /// <summary>
        /// Activates editing of the item and repaints it.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_beginEdit")]
        public static extern void melviren_qt_ListViewItem_beginEdit(IntPtr p);

        /// <summary>
        /// Scrolls the list view if necessary to ensure that the item is visible.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_ListViewItem_ensureVisible")]
        public static extern void melviren_qt_ListViewItem_ensureVisible(IntPtr p);

        #endregion
    }
}
