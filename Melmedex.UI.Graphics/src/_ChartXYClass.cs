/*
 * Declares a creatable COM class for XY charts; new activates the native object named by the Guid
 * attribute, and the runtime dispatches every member through IChartXY, IChart or INode. The shared
 * chart members use PreserveSig and return native values directly. The XY-specific members, from
 * CreateVariable through SetDraw3D, omit PreserveSig, so a failing HRESULT from any of them
 * becomes an exception. A typical use creates axes and a variable first, then links the variable
 * to an x and a y axis, since the linking call takes all three objects.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Melmedex.UI.Graphics
{
	/// <summary>
	/// As a ComImport class with FCanCreate and no class interface, it is constructed directly and
	/// reached through the interfaces it lists.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("c97e9f42-f1d4-450d-b286-d1a36db6308a")]
	[ComImport]
	public class _ChartXYClass : IChartXY, IChart, INode
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern HandleT Handle();
		/// <summary>
		/// The I1 marshalling reads one native byte as the bool. With PreserveSig there is no
		/// HRESULT, so a failure appears only as false.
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
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I1)]
		public virtual extern bool SetBGColor([In] [MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I1)]
		public virtual extern bool SetFGColor([In] [MarshalAs(UnmanagedType.Interface)] IColorList p_fg);
		/// <summary>
		/// Text and shadow colours are copied in as value arguments, and nothing flows back to the
		/// caller.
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
		/// From here on, members lack PreserveSig. The native methods are treated as
		/// HRESULT-returning: failure throws, and any managed return value is taken from the
		/// trailing out parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IVariable CreateVariable();
		/// <summary>
		/// The Comp argument is passed by value. A continuous axis object is returned through the
		/// out parameter, or an exception is raised on a failing HRESULT.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IAxisContinuous CreateContinuousAxis([In] Comp p_direction);
		/// <summary>
		/// This is the discrete counterpart of CreateContinuousAxis, with the same parameter and
		/// the same error behaviour.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IAxisDiscrete CreateDiscreteAxis([In] Comp p_direction);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IVariableXY CreateVariableXY();
		/// <summary>
		/// The x axis is the second argument and the y axis the third, both typed only as IAxis, so
		/// swapping them still compiles. A failing HRESULT throws rather than returning a status.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void LinkVariableToAxes([In] [MarshalAs(UnmanagedType.Interface)] IVariableBase p_var, [In] [MarshalAs(UnmanagedType.Interface)] IAxis p_xAxis, [In] [MarshalAs(UnmanagedType.Interface)] IAxis p_yAxis);
		/// <summary>
		/// The flag crosses as one byte like the PreserveSig setters. Because PreserveSig is
		/// absent, a native failure raises an exception instead of being ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetDraw3D([In] [MarshalAs(UnmanagedType.I1)] bool p_3d);
	}
}
