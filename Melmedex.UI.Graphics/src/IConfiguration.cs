/*
 * Exposes path and setting strings from native code; each is returned as a BSTR, which the
 * marshaller copies into a managed string and then frees.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Graphics
{

[ComImport, Guid("b388c627-f33e-4f70-ae03-34b37e9ffb5b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public partial interface IConfiguration
{
  /// <summary>
  /// None of these getters uses PreserveSig, so a failing HRESULT is thrown as an exception instead
  /// of yielding a string.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.BStr)]
  string RootPath();

  [MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.BStr)]
  string ImagePath();

  [MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.BStr)]
  string FontPath();

  [MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.BStr)]
  string TempDirPath();

  [MethodImpl(MethodImplOptions.InternalCall)]
  [return: MarshalAs(UnmanagedType.BStr)]
  string DebugOutControlConfig();

}
}
