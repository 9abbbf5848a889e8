/*
 * Declares the native calls behind a dialog window: creation with a deletion callback, paired
 * getters and setters for text, geometry, opacity, style, state and title-bar buttons, showing
 * with or without a parent, and registration of managed callbacks for shown, closing, closed,
 * activated and deactivated events. Every call after creation takes the IntPtr from
 * new_melviren_qt_Dialog as its first argument. The event delegates are marshaled as plain
 * function pointers, so the managed side must keep each delegate instance referenced for as long
 * as the native dialog can call it.
 */
using System;
using System.Runtime.InteropServices;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{

/// <summary>
/// P/Invoke surface for native dialogs. Properties, showing, closing and window events are all
/// keyed by the handle returned from new_melviren_qt_Dialog.
/// </summary>
public class Dialog
{

   /// <summary>
   /// Returns the dialog handle and also writes a second handle into melvirenCtrl. deletedDel
   /// becomes a native-callable function pointer that receives an object pointer, so it too must
   /// stay referenced while the native object exists.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr new_melviren_qt_Dialog(out IntPtr melvirenCtrl,
       DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

   [DllImport("Melviren.QT.dll")]
   public static extern void delete_melviren_qt_Dialog(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_Dialog_getText(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string text);

   [DllImport("Melviren.QT.dll")]
   public static extern int melviren_qt_Dialog_getWidth(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setWidth(IntPtr p, int width);

   [DllImport("Melviren.QT.dll")]
   public static extern int melviren_qt_Dialog_getHeight(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setHeight(IntPtr p, int height);

   /// <summary>
   /// Size and Rectangle travel by value, and the getters fill them through out parameters, so
   /// their managed layout must match the native struct field for field.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_getSize(IntPtr p, out Size size);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setSize(IntPtr p, Size size);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_getBounds(IntPtr p, out Rectangle bounds);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setBounds(IntPtr p, Rectangle bounds);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_getClientSize(IntPtr p, out Size size);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setClientSize(IntPtr p, Size size);

   /// <summary>
   /// Opacity is exchanged as a double through an out parameter rather than a return value, and no
   /// range is enforced on the managed side of this declaration.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_getOpacity(IntPtr p, out double opacity);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setOpacity(IntPtr p, double opacity);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setIcon(IntPtr p, IntPtr pIcon);

   /// <summary>
   /// Style travels as a plain int, so any flag combination the caller builds is passed through
   /// unchanged.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern int melviren_qt_Dialog_getStyle(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setStyle(IntPtr p, int style);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_getTopMost(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool topMost);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setTopMost(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool topMost);

   /// <summary>
   /// WindowState is marshaled as its underlying integer value, so the enum's numbering must agree
   /// with the native one.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern WindowState melviren_qt_Dialog_getWindowState(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setWindowState(IntPtr p, WindowState state);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_getMinimizeBoxEnabled(
       IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setMinimizeBoxEnabled(
       IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_getMaximizeBoxEnabled(
       IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setMaximizeBoxEnabled(
       IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_getHelpButtonEnabled(
       IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setHelpButtonEnabled(
       IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setParent(IntPtr p, IntPtr parent);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_show(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_showWithParent(IntPtr p, IntPtr parent);

   /// <summary>
   /// Returns the native dialog code as a QtDialogCode, unlike show, which returns nothing.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern Melmedex.UI.Toolkit.QT.QtDialogCode melviren_qt_Dialog_showDialog(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern Melmedex.UI.Toolkit.QT.QtDialogCode melviren_qt_Dialog_showDialogWithParent(IntPtr p, IntPtr parent);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_closeDialog(IntPtr p);

   /// <summary>
   /// Callbacks are declared Cdecl, so native code must call them with the C calling convention; a
   /// mismatch corrupts the stack on platforms where conventions differ.
   /// </summary>
   [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
   public delegate void melviren_qt_Dialog_shownEvent();

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setShownEventCallback(IntPtr p,
       [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_Dialog_shownEvent del);

   /// <summary>
   /// cancel is passed by reference as one byte, so a handler that sets it to true writes that
   /// value back to the native caller; isSpontaneous is a one-byte input flag.
   /// </summary>
   [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
   public delegate void melviren_qt_Dialog_closingEvent(
       [MarshalAs(UnmanagedType.I1)] bool isSpontaneous, [MarshalAs(UnmanagedType.I1)] ref bool cancel);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setClosingEventCallback(IntPtr p,
       [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_Dialog_closingEvent del);

   /// <summary>
   /// result arrives as a plain int, not as a QtDialogCode.
   /// </summary>
   [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
   public delegate void melviren_qt_Dialog_closedEvent(int result);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setClosedEventCallback(IntPtr p,
       [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_Dialog_closedEvent del);

   [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
   public delegate void melviren_qt_Dialog_activated();

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setActivatedCallback(IntPtr p,
       [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_Dialog_activated del);

   [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
   public delegate void melviren_qt_Dialog_deactivated();

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_setDeactivatedCallback(IntPtr p,
       [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_Dialog_deactivated del);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Dialog_addToolBar(IntPtr p, IntPtr pToolBar);

}

}
