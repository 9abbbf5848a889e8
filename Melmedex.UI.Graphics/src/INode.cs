/*
 * Defines the base COM interface shared by scene nodes: a handle, deletion, a touch call, and
 * setters for lighting, enabled state, colours, layer and identifier. IImage, ILegend and
 * INodeList repeat these ten members at the start of their own declarations in this order, so a
 * change here must be mirrored in each of them.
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
[ComImport]
[Guid("093e7c1e-161c-4648-8471-77702af4a605")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface INode
{
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	HandleT Handle();

	/// <summary>
	/// Bool results use UnmanagedType.I1, a single byte, rather than the default boolean
	/// marshaling, so the native method must return that size.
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

	/// <summary>
	/// The identifier is marshaled as a BSTR, so a null string reaches native code as a null BSTR.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] String p_id);}
}
