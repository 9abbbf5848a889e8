/*
 * Declares a second creatable COM class with the same member set and marshalling rules as the PCP
 * chart class but a different CLSID, so new activates a different native object. The class has no
 * managed logic; every call is dispatched by the runtime to that object through IChartMultiAxis,
 * IChart or INode. Each member except CreateVariable uses PreserveSig, so native results come back
 * directly instead of as HRESULT-driven exceptions.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Melmedex.UI.Graphics
{
	/// <summary>
	/// Because the class is ComImport and creatable, the Guid here alone selects which native class
	/// is instantiated. No class interface is generated, so members map onto the implemented
	/// interfaces.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("d560eaa6-fec0-46d9-8e5b-220b783bfccb")]
	[ComImport]
	public class _ChartSpiderClass : IChartMultiAxis, IChart, INode
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern HandleT Handle();
		/// <summary>
		/// The bool result is read from one native byte, zero meaning false. Since PreserveSig is
		/// set, a failed deletion is visible only as false.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I1)]
		public virtual extern bool Delete([In] [MarshalAs(UnmanagedType.Interface)] INode p_node);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Touch();
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I1)]
		public virtual extern bool SetLighting([In] [MarshalAs(UnmanagedType.I1)] bool light);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I1)]
		public virtual extern bool SetEnabled([In] [MarshalAs(UnmanagedType.I1)] bool enabled);
		/// <summary>
		/// The colour list is handed over as an interface pointer; success or failure is the
		/// one-byte result, as with the other bool-returning setters.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I1)]
		public virtual extern bool SetBGColor([In] [MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I1)]
		public virtual extern bool SetFGColor([In] [MarshalAs(UnmanagedType.Interface)] IColorList p_fg);
		/// <summary>
		/// Both Color arguments are passed by value, so nothing the native side does to them is
		/// visible to the caller afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetTextColor([In] Color p_text, [In] Color p_shadow);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetLayer([In] int p_layer);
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
		/// CreateVariable is the one member here without PreserveSig. A failing HRESULT from it
		/// raises an exception, and on success the new IVariable comes from the native out
		/// parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IVariable CreateVariable();
		/// <summary>
		/// Both arguments travel as interface pointers. The void PreserveSig signature gives the
		/// caller no success indication.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetRowLabels([In] [MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableInfo p_info, [In] [MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableDataIter p_iter);
		/// <summary>
		/// The axis name is passed as a BSTR; no permitted values are declared here, so the
		/// accepted ones are decided by the native object.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetFirstAxis([In] [MarshalAs(UnmanagedType.BStr)] string p_firstAxis);
	}
}
