/*
 * Declares a COM debugging sink with four read-only flags and calls that trace spans and write
 * output, error, log, assertion and not-implemented messages as BSTR strings. No member uses
 * PreserveSig, so any failing HRESULT, including one from a property getter, is raised as an
 * exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Graphics
{

[ComImport, Guid("31c0f371-8b48-4b87-80a0-35c42cdee7f1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public partial interface IDebugger
{
  /// <summary>
  /// Each getter takes its own vtable slot in declaration order, and its bool is marshalled as one
  /// byte.
  /// </summary>
  bool IsTraceEnabled
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    get;
  }

  bool IsOutEnabled
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    get;
  }

  bool IsErrEnabled
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    get;
  }

  bool IsLogEnabled
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    get;
  }

  /// <summary>
  /// The handle written out here is a pointer-sized nint that managed code treats as opaque;
  /// TraceEnd takes a value of the same type.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ TraceBegin( [In, MarshalAs(UnmanagedType.BStr)] string p_str, out nint p_handle );

  [MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ TraceEnd( nint p_handle );

  [MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ DebugOut( [In, MarshalAs(UnmanagedType.BStr)] string p_str );

  [MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ DebugErr( [In, MarshalAs(UnmanagedType.BStr)] string p_str );

  [MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ DebugLog( [In, MarshalAs(UnmanagedType.BStr)] string p_str );

  [MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ DebugAssert( [In, MarshalAs(UnmanagedType.BStr)] string p_str );

  [MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ DebugNotImp( [In, MarshalAs(UnmanagedType.BStr)] string p_str );

}
}
