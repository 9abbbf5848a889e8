/*
 * Declares the boundary between managed code and a Qt-backed list view: the callback delegates
 * native code raises and the imports managed code calls. After new_melviren_qt_ListView returns
 * its two handles, every other import takes a pointer p, covering flag get/set pairs, sorting,
 * selection and checked queries, column text, alignment, width and position, and adding or
 * removing item pointers. Callback setters register one managed delegate per event, from selection
 * changes and column reordering to label edits, header clicks and item comparison. Boolean
 * parameters cross as one-byte values through MarshalAs I1, and every delegate and import uses
 * Cdecl.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.QTC;
using static Melmedex.UI.Toolkit.QTC.DisposableObject;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Melmedex.UI.Toolkit.QTC
{
   public partial class ListView
   {
      #region Callback delegates
      /// <summary>
      /// Selection changed event delegate
      /// </summary>
      /// <param name="selectedIndices">Selected indices</param>
      [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
      public delegate void melviren_qt_ListView_selectionChangedEvent(IntPtr selectedIndices);

      /// <summary>
      /// Column reordered event delegate
      /// </summary>
      /// <param name="oldIndex">Old column index</param>
      /// <param name="newIndex">New column index</param>
      [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
      public delegate void melviren_qt_ListView_columnReordered(int oldIndex, int newIndex);

      /// <summary>
      /// Both coordinate pairs arrive as ints, x and y first and globalX and globalY after them,
      /// with reason as a plain int whose values native code sets.
      /// </summary>
      [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
      public delegate void melviren_qt_ListView_contextMenuEvent(int reason, int x, int y, int globalX, int globalY);

      /// <summary>
      /// Shared by the before-edit and after-edit setters. label arrives as a raw pointer for the
      /// handler to read, and cancel is a one-byte bool passed by reference, so a value the handler
      /// writes is seen by native code once the call returns.
      /// </summary>
      [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
      public delegate void melviren_qt_ListView_labelEditEvent(int indexOfItem, IntPtr label, [MarshalAs(UnmanagedType.I1)]ref bool cancel);

      [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
      public delegate void melviren_qt_ListView_columnHeaderClickEvent(int colIndex);

      /// <summary>
      /// itemXid and itemYid name the two items being compared; the handler writes its result into
      /// value by reference, and native code reads it back after the call returns.
      /// </summary>
      [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
      public delegate void melviren_qt_ListView_itemCompareEvent(int itemXid, int itemYid, ref int value);
      #endregion
   }

   public partial class ListView
   {
      /// <summary>
      /// Like the GL control, creation yields two handles: the returned widget and the melvirenCtrl
      /// out value.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr new_melviren_qt_ListView(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
   
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void delete_melviren_qt_ListView(IntPtr p);

      /// <summary>
      /// Sort state is reported by column index only; the order is supplied to
      /// melviren_qt_ListView_sort separately.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern int melviren_qt_ListView_getSortColumn(IntPtr p);

      /// <summary>
      /// The getters in these flag pairs return nothing and report through an out bool marshaled as
      /// one byte, and each matching setter takes the same one-byte form; multi-select, clickable
      /// headers, column reordering, label editing and check boxes all follow this shape.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_getMultiSelect(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setMultiSelect(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_getHeaderClickable(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setHeaderClickable(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

      /// <summary>
      /// Header visibility is the one flag kept per column, so both the getter and the setter take
      /// a col index before the flag.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_getHeaderVisible(IntPtr p, int col, [MarshalAs(UnmanagedType.I1)] out bool enabled);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setHeaderVisible(IntPtr p, int col, [MarshalAs(UnmanagedType.I1)] bool enabled);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_getAllowColumnReorder(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setAllowColumnReorder(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_getLabelEdit(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setLabelEdit(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_getCheckBoxes(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setCheckBoxes(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_ListView_getFocusedItem(IntPtr p);

      /// <summary>
      /// The sorting flag pair reports and takes its value through the one-byte bool parameter,
      /// even though both declarations also return an IntPtr.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_ListView_getSortingEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_ListView_setSortingEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

      /// <summary>
      /// Point is passed by value, so its managed layout must match the structure native code
      /// expects; the item found there comes back as a raw pointer.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_ListView_getItemAt(IntPtr p, Point pt);

      /// <summary>
      /// SortOrder crosses as its underlying integer value, so its managed members must keep the
      /// numeric values native code uses.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_ListView_sort(IntPtr p, int col, SortOrder sortOrder);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_ListView_autoResizeColumn(IntPtr p, int col);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_clearSelection(IntPtr p);

      /// <summary>
      /// Selected indices, selected items, unsorted selected indices and checked indices all come
      /// back as raw pointers whose layout and lifetime native code defines; the _UnsortedIndices
      /// variant is a separate query from getSelectedIndices.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_ListView_getSelectedIndices(IntPtr p);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_ListView_getSelectedItems(IntPtr p);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_ListView_getSelectedIndices_UnsortedIndices(IntPtr p);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_ListView_getCheckedIndices(IntPtr p);

      /// <summary>
      /// Column text comes back as a raw pointer rather than a marshaled string, so the caller
      /// converts it; setColumnText goes the other way with a wide LPWStr.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_ListView_getColumnText(IntPtr p, int column);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setColumnText(IntPtr p, int column, [MarshalAs(UnmanagedType.LPWStr)] string header);

      /// <summary>
      /// Alignment is read back as a plain int but written as QT.HorizontalAlignment, which crosses
      /// as its underlying integer, so the two sides agree only while that enum keeps its numeric
      /// values.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern int melviren_qt_ListView_getColumnTextAlign(IntPtr p, int column);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern int melviren_qt_ListView_setColumnTextAlign(IntPtr p, int column, QT.HorizontalAlignment alignment);

      /// <summary>
      /// Width is reported through an out int and set with a plain int, both for the same column
      /// index.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_getColumnWidth(IntPtr p, int column, out int width);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setColumnWidth(IntPtr p, int column, int width);

      /// <summary>
      /// visIndex is reported separately from column, so a column's index and its visible index are
      /// distinct values that callers should not mix up.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_getColumnVisibleIndex(IntPtr p, int column, out int visIndex);

      /// <summary>
      /// Items are passed as native pointers: addListViewItem adds one without a position, and
      /// addListViewItemAt adds one at index.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_addListViewItem(IntPtr p, IntPtr item);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_addListViewItemAt(IntPtr p, IntPtr item, int index);

      /// <summary>
      /// items is marshaled as a pointer to its first element and count tells native code how many
      /// to read, so three item pointers go with count 3, and count should never exceed
      /// items.Length.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_addRange(IntPtr p, int count, IntPtr[] items);

      /// <summary>
      /// Removal is by index rather than by item pointer.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_removeListViewItem(IntPtr p, int index);

      /// <summary>
      /// The marshaled function pointer does not keep its delegate alive, so each delegate given to
      /// a setter here must stay referenced by managed code for as long as native code may call it.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setSelectionChangedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ListView_selectionChangedEvent del);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setColumnReorderedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ListView_columnReordered del);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setContextMenuEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ListView_contextMenuEvent del);

      /// <summary>
      /// The before-edit and after-edit setters take the same delegate type, so one handler
      /// signature serves both phases.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setBeforeLabelEditEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ListView_labelEditEvent del);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setAfterLabelEditEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ListView_labelEditEvent del);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setColumnHeaderClickEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ListView_columnHeaderClickEvent del);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_ListView_setItemCompareEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ListView_itemCompareEvent del);

      /// <summary>
      /// The marshaler turns the stored native function pointer back into a delegate of this type;
      /// calling it runs whatever function native code currently holds for item comparison.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern melviren_qt_ListView_itemCompareEvent melviren_qt_ListView_getItemCompareEventCallback(IntPtr p);
   }
}
