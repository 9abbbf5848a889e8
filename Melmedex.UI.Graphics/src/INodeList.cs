/*
 * Declares the COM interface of a native node container: the INode members first, then Add, Remove
 * and Clear for the nodes it holds. Because dispatch is by vtable slot, the redeclared members
 * keep INode's order, and the three container methods take the slots after them.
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
[Guid("f5cb6dd5-64ec-4be6-b258-a8a8a92645dd")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface INodeList : INode
{
	/// <summary>
	/// Each inherited member is redeclared with new so it gets its own slot at the front of this
	/// interface's vtable. The keyword only hides the INode declaration in C#.
	/// </summary>
	[return: MarshalAs(UnmanagedType.Interface)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new HandleT Handle();

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new void Touch();

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool SetLighting([In, MarshalAs(UnmanagedType.I1)] bool light);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool SetEnabled([In, MarshalAs(UnmanagedType.I1)] bool enabled);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.IColorList p_bg);

	[return: MarshalAs(UnmanagedType.I1)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.IColorList p_fg);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new void SetTextColor([In] Melmedex.UI.Graphics.Color p_text, [In] Melmedex.UI.Graphics.Color p_shadow);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new void SetLayer([In] Int32 p_layer);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	new void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] String p_id);

	/// <summary>
	/// Add, Remove and Clear lack PreserveSig, so the runtime checks the native HRESULT and throws
	/// a failure code as an exception instead of returning it.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	void Add([In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.INode node);

	/// <summary>
	/// Since INodeList itself extends INode, a list can also be passed to Add or Remove as a node.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	void Remove([In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.INode node);

	[MethodImpl(MethodImplOptions.InternalCall)]
	void Clear();}
}
