/*
 * Declares the COM control interface that receives GL context, paint, focus, mouse and keyboard
 * callbacks, and also carries setup calls for configuration, painter, scene access, export and
 * update. It derives from IEventHandler, but a ComImport interface gets no vtable slots from its
 * base. The fifteen event methods are therefore declared again here, in the same order as in
 * IEventHandler, and the setup methods take the slots after them. Reordering, adding or removing
 * any member shifts every later slot and makes calls reach the wrong native function.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Graphics
{

[ComImport, Guid("74842dc6-c4bf-4158-8d2f-834d84cb25a3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public partial interface IControl : Melmedex.UI.Graphics.IEventHandler
{
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ OnCreateGLContext();

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ OnDestroyGLContext();

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ OnResizeGL( [In] Melmedex.UI.Graphics.Size /* Melmedex.UI.Graphics.Size */ p_size );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ OnPaintGL();

  /// <summary>
  /// Bool results are marshalled as one byte through I1, not as the default four-byte BOOL, so the
  /// native side must return a single-byte bool.
  /// </summary>
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnGotFocus();

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnLostFocus();

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnMouseEnter();

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnMouseLeave();

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnMouseDown( [In] Melmedex.UI.Graphics.Modifier /* Melmedex.UI.Graphics.Modifier */ p_mod, [In] Melmedex.UI.Graphics.MouseButton /* Melmedex.UI.Graphics.MouseButton */ p_but, [In] Melmedex.UI.Graphics.Pos /* Melmedex.UI.Graphics.Pos */ p_pos );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnMouseUp( [In] Melmedex.UI.Graphics.Modifier /* Melmedex.UI.Graphics.Modifier */ p_mod, [In] Melmedex.UI.Graphics.MouseButton /* Melmedex.UI.Graphics.MouseButton */ p_but, [In] Melmedex.UI.Graphics.Pos /* Melmedex.UI.Graphics.Pos */ p_pos );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnMouseMove( [In] Melmedex.UI.Graphics.Modifier /* Melmedex.UI.Graphics.Modifier */ p_mod, [In] Melmedex.UI.Graphics.Pos /* Melmedex.UI.Graphics.Pos */ p_pos );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnMouseWheel( [In] Melmedex.UI.Graphics.Modifier /* Melmedex.UI.Graphics.Modifier */ p_mod, [In] Melmedex.UI.Graphics.Pos /* Melmedex.UI.Graphics.Pos */ p_pos, [In] int /* int */ p_delta );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnMouseDoubleClick( [In] Melmedex.UI.Graphics.Modifier /* Melmedex.UI.Graphics.Modifier */ p_mod, [In] Melmedex.UI.Graphics.MouseButton /* Melmedex.UI.Graphics.MouseButton */ p_but, [In] Melmedex.UI.Graphics.Pos /* Melmedex.UI.Graphics.Pos */ p_pos );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnKeyDown( [In] Melmedex.UI.Graphics.Modifier /* Melmedex.UI.Graphics.Modifier */ p_mod, [In] Melmedex.UI.Graphics.Key /* Melmedex.UI.Graphics.Key */ p_key );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnKeyUp( [In] Melmedex.UI.Graphics.Modifier /* Melmedex.UI.Graphics.Modifier */ p_mod, [In] Melmedex.UI.Graphics.Key /* Melmedex.UI.Graphics.Key */ p_key );

  /// <summary>
  /// SetConfiguration and SetPainter lack PreserveSig, so a failing HRESULT from the native side is
  /// raised as an exception rather than dropped.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ SetConfiguration( [In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.IConfiguration /* Melmedex.UI.Graphics.IConfiguration */ config );

  [MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ SetPainter( [In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.IRefresh /* Melmedex.UI.Graphics.IRefresh */ refresh );

  /// <summary>
  /// The IScene comes back as an interface pointer wrapped in a runtime callable wrapper; with
  /// PreserveSig there is no HRESULT to check.
  /// </summary>
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.Interface)]
  Melmedex.UI.Graphics.IScene /* Melmedex.UI.Graphics.IScene */ Scene();

  /// <summary>
  /// Export also lacks PreserveSig, so a failed export throws; p_string crosses as a BSTR, and the
  /// format and size are passed as plain input values.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ Export( [In] Melmedex.UI.Graphics.ImageFormat /* Melmedex.UI.Graphics.ImageFormat */ p_format, [In, MarshalAs(UnmanagedType.BStr)] string p_string, [In] Melmedex.UI.Graphics.Size /* Melmedex.UI.Graphics.Size */ p_size );

  /// <summary>
  /// Update hands back its one-byte bool directly as the native result.
  /// </summary>
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ Update();

}
}
