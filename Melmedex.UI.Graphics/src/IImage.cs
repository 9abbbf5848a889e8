/*
 * Declares the COM interface through which managed code drives a native image node. It repeats the
 * INode members first, then Viewport, then the image setters for file, scaling and blending. The
 * runtime binds each call by its position in the interface's vtable, so the declaration order here
 * must match the native layout exactly. Members marked PreserveSig hand back the native return
 * value directly instead of an HRESULT.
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
/// ComImport with this Guid makes a cast of a runtime callable wrapper to IImage issue
/// QueryInterface for this IID, so changing it makes that cast fail.
/// </summary>
[ComImport]
[Guid("b3e07bc6-27ab-4772-8108-040ea31c7a43")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IImage : INode
{
	/// <summary>
	/// A ComImport interface gets no vtable slots from its base declaration, so the INode members
	/// are declared again here, in INode's order, to fill the first slots.
	/// </summary>
	[return: MarshalAs(UnmanagedType.Interface)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	HandleT Handle();

	/// <summary>
	/// Bool results and arguments use UnmanagedType.I1, a single byte, instead of the default
	/// boolean marshaling, so the native side must use that size.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	void Touch();

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	bool SetLighting([In, MarshalAs(UnmanagedType.I1)] bool light);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	bool SetEnabled([In, MarshalAs(UnmanagedType.I1)] bool enabled);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.IColorList p_bg);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.IColorList p_fg);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	void SetTextColor([In] Melmedex.UI.Graphics.Color p_text, [In] Melmedex.UI.Graphics.Color p_shadow);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	void SetLayer([In] Int32 p_layer);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] String p_id);

	[return: MarshalAs(UnmanagedType.Interface)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	IViewport Viewport();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	void SetFile([In, MarshalAs(UnmanagedType.BStr)] String p_file);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	void SetScaled([In, MarshalAs(UnmanagedType.I1)] Boolean p_scale);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	void SetBlended([In, MarshalAs(UnmanagedType.I1)] Boolean p_blend);}
}
