/*
 * Declares a COM interface for a correlation matrix chart. Its members set lighting, enabling,
 * colors, layer, identifier, title and units, return its viewport and style, create variables and
 * set a correlation range. As with any ComImport interface, IChart and INode add no slots here, so
 * the vtable is exactly the members below in their written order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Graphics
{

[ComImport, Guid("c09204fd-b00f-4d5b-8eef-cb5581070d86"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public partial interface ICorrelationMatrix : Melmedex.UI.Graphics.IChart, Melmedex.UI.Graphics.INode
{
  /// <summary>
  /// The returned HandleT crosses as a COM interface pointer, so managed code receives a wrapper,
  /// not a raw value.
  /// </summary>
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.Interface)]
  Melmedex.UI.Graphics.HandleT Handle();

  /// <summary>
  /// Delete takes another INode by interface pointer and reports the outcome as a one-byte bool
  /// rather than through an HRESULT.
  /// </summary>
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ Delete( [In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.INode p_node );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ Touch();

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ SetLighting( [In, MarshalAs(UnmanagedType.I1)] bool light );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ SetEnabled( [In, MarshalAs(UnmanagedType.I1)] bool enabled );

  /// <summary>
  /// The background and foreground colors are set from a whole IColorList, while SetTextColor below
  /// takes two single Color values.
  /// </summary>
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ SetBGColor( [In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.IColorList p_bg );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.I1)]
  bool /* bool */ SetFGColor( [In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.IColorList p_fg );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ SetTextColor( [In] Melmedex.UI.Graphics.Color /* Melmedex.UI.Graphics.Color */ p_text, [In] Melmedex.UI.Graphics.Color /* Melmedex.UI.Graphics.Color */ p_shadow );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ SetLayer( [In] int /* int */ p_layer );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ SetIdentifier( [In, MarshalAs(UnmanagedType.BStr)] string p_id );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ SetTitle( [In, MarshalAs(UnmanagedType.BStr)] string p_title );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.Interface)]
  Melmedex.UI.Graphics.IViewport Viewport();

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.Interface)]
  Melmedex.UI.Graphics.IRenderStyle Style();

  /// <summary>
  /// The unit system is passed as a COM interface from the Melviren.Units assembly.
  /// </summary>
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ SetUnitSystem( [In, MarshalAs(UnmanagedType.Interface)] Melviren.Units.IUnits p_unitSystem );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ SetDisplayInPreferredUnits( [In, MarshalAs(UnmanagedType.I1)] bool /* bool */ p_preferredUnits );

  /// <summary>
  /// CreateVariable is the only member here without PreserveSig, so a failing HRESULT throws and
  /// the IVariable is the native return value.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.Interface)]
  Melmedex.UI.Graphics.IVariable CreateVariable();

  /// <summary>
  /// The list is passed as a bare interface pointer and the call returns nothing, so the native
  /// side alone decides what happens with an unsuitable list.
  /// </summary>
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ SetCorrelationRange( [In, MarshalAs(UnmanagedType.Interface)] Melviren.ComponentSystem.IListCpp p_list );

}
}
