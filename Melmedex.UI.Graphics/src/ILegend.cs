/*
 * Declares the COM interface of a native legend node, laid out as INode's members, then Viewport,
 * then the legend's style and subject setters. Calls dispatch by vtable position, so the order of
 * declarations is part of the contract with the native side and must not change.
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
/// The Guid is the IID requested when a wrapper is cast to ILegend.
/// </summary>
[ComImport]
[Guid("1c4f9048-6d6d-4963-b33e-8c5baf40f3ba")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ILegend : INode
{
	/// <summary>
	/// The INode members are repeated first and in the same order because a ComImport interface
	/// gets no slots from its base declaration.
	/// </summary>
	[return: MarshalAs(UnmanagedType.Interface)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	HandleT Handle();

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

	/// <summary>
	/// LegendStyle is passed by value, so the native side receives the enum's underlying integer.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	void SetStyle([In] Melmedex.UI.Graphics.LegendStyle style);

	/// <summary>
	/// The node goes across as a COM interface pointer, so any INode wrapper can be passed here,
	/// including an IImage or another ILegend.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	void SetSubject([In, MarshalAs(UnmanagedType.Interface)] Melmedex.UI.Graphics.INode node);}
}
