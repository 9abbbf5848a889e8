/*
 * Gives managed code the native entry points of an OpenGL-capable Qt widget in Melviren.QT.dll and
 * the signatures of the four callbacks that widget raises. A caller creates the control, registers
 * delegates for initialise, uninitialise, resize and paint, drives drawing through the context,
 * swap and update calls, and releases the native object with delete_melviren_qt_GLControl. Imports
 * and delegates alike use Cdecl, and each delegate signature has to match the native callback type
 * exactly.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using static Melmedex.UI.Toolkit.QTC.DisposableObject;
using Melmedex.UI.Toolkit.Base;
using Microsoft.Win32.SafeHandles;

namespace Melmedex.UI.Toolkit.QTC
{
   public partial class GLControl
   {
      #region Callback delegates
      /// <summary>
      /// Native code invokes this with no arguments. The delegate instance passed to
      /// SetOnInitializeGLCallback must stay referenced by managed code for as long as native code
      /// may call it, because the marshaled function pointer does not keep the delegate alive; the
      /// same holds for the other three callbacks.
      /// </summary>
      [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
      public delegate void melviren_qt_GLControl_InitializeGL();

      [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
      public delegate void melviren_qt_GLControl_UninitializeGL();

      [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
      public delegate void melviren_qt_GLControl_PaintGL();

      [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
      public delegate void melviren_qt_GLControl_ResizeGL(int width, int height);
      #endregion
   }

   public partial class GLControl
   {
      /// <summary>
      /// Returns the native widget and also writes a second handle, melvirenCtrl, through the out
      /// parameter; the context, buffer and UpdateGL calls take that second handle, while the
      /// callback setters take a glControl pointer.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr new_melviren_qt_GLControl(IntPtr qglformat, out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void delete_melviren_qt_GLControl(IntPtr p);

      /// <summary>
      /// The format comes back as a raw pointer and is looked up through the melvirenCtrl handle,
      /// not the widget pointer.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_GLControl_GetGLFormat(IntPtr melvirenCtrl);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLControl_UpdateGL(IntPtr melvirenCtrl);

      /// <summary>
      /// GL calls made from managed code reach this control's context after MakeContextCurrent, and
      /// ClearCurrentContext below detaches it again.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLControl_MakeContextCurrent(IntPtr melvirenCtrl);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLControl_ClearCurrentContext(IntPtr melvirenCtrl);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLControl_SwapBuffers(IntPtr melvirenCtrl);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLControl_SetOnInitializeGLCallback(IntPtr glControl, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_GLControl_InitializeGL _func);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLControl_SetOnUninitializeGLCallback(IntPtr glControl, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_GLControl_UninitializeGL _func);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLControl_SetOnResizeGLCallback(IntPtr glControl, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_GLControl_ResizeGL _func);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLControl_SetOnPaintGLCallback(IntPtr glControl, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_GLControl_PaintGL _func);
   }
}
