/*
 * Declares the COM callback interface for GL lifecycle, painting, focus, mouse and keyboard
 * events. Every member uses PreserveSig, so results pass straight back with no HRESULT
 * translation. IControl redeclares these same fifteen methods in this order, so any change here
 * must be mirrored there to keep the vtable slots aligned.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Graphics
{

[ComImport, Guid("9b346c28-af91-47d7-8348-827d91f96168"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public partial interface IEventHandler
{
  /// <summary>
  /// The four GL methods return void, so they report nothing about handling, unlike the bool input
  /// handlers below.
  /// </summary>
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ OnCreateGLContext();

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ OnDestroyGLContext();

  /// <summary>
  /// p_size is an [In] value parameter, so changes the callee makes to it are not seen by the
  /// caller.
  /// </summary>
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ OnResizeGL( [In] Melmedex.UI.Graphics.Size /* Melmedex.UI.Graphics.Size */ p_size );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ OnPaintGL();

  /// <summary>
  /// From here on each handler returns a bool marshalled as one byte through I1; a native four-byte
  /// BOOL would be misread.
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

  /// <summary>
  /// The down, up and double-click handlers take modifier, button and position, while OnMouseMove
  /// takes no button and OnMouseWheel adds a signed delta.
  /// </summary>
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

  /// <summary>
  /// The key handlers pass the modifier and the key but no position.
  /// </summary>
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnKeyDown( [In] Melmedex.UI.Graphics.Modifier /* Melmedex.UI.Graphics.Modifier */ p_mod, [In] Melmedex.UI.Graphics.Key /* Melmedex.UI.Graphics.Key */ p_key );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ OnKeyUp( [In] Melmedex.UI.Graphics.Modifier /* Melmedex.UI.Graphics.Modifier */ p_mod, [In] Melmedex.UI.Graphics.Key /* Melmedex.UI.Graphics.Key */ p_key );

}
}
