/*
 * Declares a creatable COM class with no managed method bodies; the runtime forwards each call to
 * the native object whose CLSID is in the Guid attribute. Constructing it with new activates that
 * native object, and later calls reach it through the IChartMultiAxis, IChart and INode interfaces
 * the class implements. Booleans cross the boundary as single bytes, strings as BSTRs and objects
 * as COM interface pointers. All members but CreateVariable keep their native signature via
 * PreserveSig, and this decides whether a native failure comes back as a return value or as an
 * exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Melmedex.UI.Graphics
{
	/// <summary>
	/// ComImport with FCanCreate lets managed code instantiate the class directly.
	/// ClassInterfaceType.None exposes no extra class interface, so each member call is routed to
	/// the matching member of an implemented interface.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("6ee16086-a963-49dd-af73-f68983985ce3")]
	[ComImport]
	public class _ChartPCPClass : IChartMultiAxis, IChart, INode
	{
		/// <summary>
		/// The returned interface pointer is wrapped as HandleT, and a null pointer from the native
		/// side arrives as null.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern HandleT Handle();
		/// <summary>
		/// With PreserveSig and an I1 return, the native function's own byte is the result: zero is
		/// false and any other value is true. No HRESULT is read, so a failure shows only as false
		/// and never as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I1)]
		public virtual extern bool Delete([In] [MarshalAs(UnmanagedType.Interface)] INode p_node);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Touch();
		/// <summary>
		/// SetLighting, SetEnabled, SetBGColor and SetFGColor follow the same one-byte result rule
		/// as Delete.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I1)]
		public virtual extern bool SetLighting([In] [MarshalAs(UnmanagedType.I1)] bool light);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I1)]
		public virtual extern bool SetEnabled([In] [MarshalAs(UnmanagedType.I1)] bool enabled);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I1)]
		public virtual extern bool SetBGColor([In] [MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I1)]
		public virtual extern bool SetFGColor([In] [MarshalAs(UnmanagedType.Interface)] IColorList p_fg);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetTextColor([In] Color p_text, [In] Color p_shadow);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetLayer([In] int p_layer);
		/// <summary>
		/// The identifier is marshalled as a BSTR for the duration of the call, and a null string
		/// reaches the native side as a null BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetIdentifier([In] [MarshalAs(UnmanagedType.BStr)] string p_id);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetTitle([In] [MarshalAs(UnmanagedType.BStr)] string p_title);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IViewport Viewport();
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IRenderStyle Style();
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetUnitSystem([In] [MarshalAs(UnmanagedType.Interface)] Melviren.Units.IUnits p_unitSystem);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetDisplayInPreferredUnits([In] [MarshalAs(UnmanagedType.I1)] bool p_preferredUnits);
		/// <summary>
		/// CreateVariable is declared without PreserveSig, so the native method is treated as
		/// returning an HRESULT. A failing HRESULT is thrown as an exception, and the IVariable is
		/// taken from the trailing out parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IVariable CreateVariable();
		/// <summary>
		/// Both tabular-data objects cross as interface pointers. With PreserveSig and a void
		/// return, nothing here reports whether the native side accepted them.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetRowLabels([In] [MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableInfo p_info, [In] [MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableDataIter p_iter);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetFirstAxis([In] [MarshalAs(UnmanagedType.BStr)] string p_firstAxis);
	}
}
