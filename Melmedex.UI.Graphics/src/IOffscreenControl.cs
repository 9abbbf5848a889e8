/*
 * Declares the COM interface of a native off-screen rendering control. It repeats the GL context,
 * resize, paint, focus, mouse and key callbacks it inherits through IControl and IEventHandler. It
 * then adds members to set a configuration and a painter, reach its scene, create and destroy a
 * context, make it current, update, save and export images. Calls are bound by vtable slot, so the
 * declaration order must match the native layout. Members with PreserveSig return the native value
 * directly, and the rest raise an exception on a failing HRESULT.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using Melmedex.Utilities;
using Melmedex.TabularData.Interop;
using Melmedex.Units;
using Melmedex.ComponentSystem.Interop;

namespace Melmedex.UI.Graphics
{
/// <summary>
/// The Guid is the IID queried when a wrapper is cast to IOffscreenControl.
/// </summary>
[ComImport]
[Guid("59b43183-c9ed-4f4d-9c7c-746f5f1ec589")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IOffscreenControl : IControl, IEventHandler
{
	/// <summary>
	/// The inherited callbacks are redeclared with new so they take the leading vtable slots in
	/// this order. Their C# base declarations add no slots here.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new void OnCreateGLContext();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new void OnDestroyGLContext();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new void OnResizeGL([In] Melmedex.UI.Graphics.Size p_size);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new void OnPaintGL();

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool OnGotFocus();

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool OnLostFocus();

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool OnMouseEnter();

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool OnMouseLeave();

	/// <summary>
	/// Modifier, button and position are passed by value, and each event handler returns a one-byte
	/// bool straight from native code.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool OnMouseDown([In] Melmedex.UI.Graphics.Modifier p_mod, [In] Melmedex.UI.Graphics.MouseButton p_but, [In] Melmedex.UI.Graphics.Pos p_pos);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool OnMouseUp([In] Melmedex.UI.Graphics.Modifier p_mod, [In] Melmedex.UI.Graphics.MouseButton p_but, [In] Melmedex.UI.Graphics.Pos p_pos);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool OnMouseMove([In] Melmedex.UI.Graphics.Modifier p_mod, [In] Melmedex.UI.Graphics.Pos p_pos);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool OnMouseWheel([In] Melmedex.UI.Graphics.Modifier p_mod, [In] Melmedex.UI.Graphics.Pos p_pos, [In] Int32 p_delta);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool OnMouseDoubleClick([In] Melmedex.UI.Graphics.Modifier p_mod, [In] Melmedex.UI.Graphics.MouseButton p_but, [In] Melmedex.UI.Graphics.Pos p_pos);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool OnKeyDown([In] Melmedex.UI.Graphics.Modifier p_mod, [In] Melmedex.UI.Graphics.Key p_key);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool OnKeyUp([In] Melmedex.UI.Graphics.Modifier p_mod, [In] Melmedex.UI.Graphics.Key p_key);

	/// <summary>
	/// SetConfiguration, SetPainter and Export have no PreserveSig, so a failing HRESULT surfaces
	/// as an exception. Save, Update and the context calls report failure only through their bool
	/// result.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]

	void SetConfiguration([In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.IConfiguration config);

	/// <summary>
	/// The IRefresh is marshaled as a COM interface pointer, so native code can call back into its
	/// Refresh method.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetPainter([In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.IRefresh refresh);

	[return: MarshalAs(UnmanagedType.Interface)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	IScene Scene();

	/// <summary>
	/// Export takes a format, a BSTR string and a Size by value. Unlike Save it returns nothing, so
	/// any failure arrives as an exception.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	void Export([In] Melmedex.UI.Graphics.ImageFormat p_format, [In, MarshalAs(UnmanagedType.BStr)] String p_string, [In] Melmedex.UI.Graphics.Size p_size);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	bool Update();

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	bool CreateContext([In] Size p_size);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	bool DestroyContext();

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	bool Save([In, MarshalAs(UnmanagedType.BStr)] String p_file, [In] Melmedex.UI.Graphics.ImageFormat p_format);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	bool MakeCurrent();

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	bool DoneCurrent();}
}
