/*
 * Declares the native calls for a control that owns a render surface and hosts child controls. A
 * caller creates it with a deletion callback, adds or removes children by handle, and asks for the
 * control at a given point. It also registers four callbacks of the delegate types declared in
 * GraphicsControlEvents, and gets or sets the control's cursor.
 */
using System;
using System.Runtime.InteropServices;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{

public class GraphicsControl
{

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr new_melviren_qt_GraphicsControl(
       out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr delete_melviren_qt_GraphicsControl(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_GraphicsControl_getRenderSurfaceHandle(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_GraphicsControl_setNoGraphicsOnPaint(
       IntPtr p, [MarshalAs(UnmanagedType.I1)] bool noGraphicsOnPaint);

   /// <summary>
   /// The Point is passed by value, and a native handle comes back as the result.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_GraphicsControl_getControlAtPoint(IntPtr p, Point pt);

   /// <summary>
   /// The flag is sent as one byte (I1), so the native side must read a one-byte bool.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_GraphicsControl_addChild(IntPtr p, IntPtr pCtrl,
       [MarshalAs(UnmanagedType.I1)] bool screenEventsRegardlessOfTransparency);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_GraphicsControl_removeChild(IntPtr p, IntPtr pCtrl);

   /// <summary>
   /// These callbacks are plain function pointers, so each delegate must stay referenced on the
   /// managed side while the control lives; otherwise the native call reaches a collected delegate.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_GraphicsControl_setRegisterControlEventCallback(
       IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] GraphicsControlEvents.RegisterControl del);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_GraphicsControl_setUnregisterControlEventCallback(
       IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] GraphicsControlEvents.UnregisterControl del);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_GraphicsControl_setRefreshControlImageEventCallback(
       IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] GraphicsControlEvents.RefreshControlImage del);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_GraphicsControl_setRefreshZOrderEventCallback(
       IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] GraphicsControlEvents.RefreshZOrder del);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_GraphicsControl_getCursorAsQCursor(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_GraphicsControl_setCursor(IntPtr p, IntPtr cursor);

}

}
