/*
 * A COM list of colors, reached through IUnknown, that managed code fills with Add and reads back
 * by index.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Graphics
{

[ComImport, Guid("2e35491e-5a72-4541-8c7d-69fde5452251"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public partial interface IColorList
{
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  void /* void */ Add( [In] Melmedex.UI.Graphics.Color /* Melmedex.UI.Graphics.Color */ color );

  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  uint /* unsigned int */ Size();

  /// <summary>
  /// p_idx is unsigned like the count from Size, so a negative index cannot be passed.
  /// </summary>
  [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
  Melmedex.UI.Graphics.Color /* Melmedex.UI.Graphics.Color */ Item( [In] uint /* unsigned int */ p_idx );

}
}
