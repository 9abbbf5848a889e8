/*
 * Declares a managed proxy for a COM class identified by the GUID on the type. Constructing it
 * with new has the runtime create the COM object, and every member is an extern runtime call
 * forwarded to that object, so the class holds no managed state. One instance serves as IChartXYZ,
 * IChart and INode at once. The setters and getters keep the native return through PreserveSig.
 * CreateVariable, the axis factories and CreateVariableXYZ lack it, so a failure in those surfaces
 * as an exception rather than a returned value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using LormeLix;


namespace Melmedex.UI.Graphics
{
    /// <summary>
    /// ComImport with FCanCreate lets new create the object directly, and ClassInterfaceType.None
    /// means no class interface is generated, so COM sees only the listed interfaces.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("73e30e98-e3d0-4e06-b77b-2d8470aec9d1")]
    [ClassInterface(ClassInterfaceType.None)]
    public class _ChartXYZClass : IChartXYZ, IChart, INode
    {
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern HandleT Handle();
        /// <summary>
        /// The bool result is marshaled as a single byte (I1) rather than a four-byte Win32 BOOL,
        /// so the native side must return a one-byte bool.
        /// </summary>
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Touch();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetLighting([In, MarshalAs(UnmanagedType.I1)] bool light);
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetEnabled([In, MarshalAs(UnmanagedType.I1)] bool enabled);
        /// <summary>
        /// Background and foreground take a whole IColorList interface pointer, unlike
        /// SetTextColor, which passes two Color values by value.
        /// </summary>
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_fg);
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetTextColor([In] Color p_text, [In] Color p_shadow);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern void SetLayer([In] int p_layer);
        /// <summary>
        /// Identifier and title strings are marshaled as BSTRs, so the runtime allocates a BSTR
        /// copy for the call, and null crosses as a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] string p_id);
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetTitle([In, MarshalAs(UnmanagedType.BStr)] string p_title);
        /// <summary>
        /// Viewport and Style return interface pointers that the runtime wraps, returned directly
        /// because of PreserveSig.
        /// </summary>
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IViewport Viewport();
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IRenderStyle Style();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern void SetUnitSystem([In, MarshalAs(UnmanagedType.Interface)] Melviren.Units.IUnits p_unitSystem);
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetDisplayInPreferredUnits([In, MarshalAs(UnmanagedType.I1)] bool p_preferredUnits);
        /// <summary>
        /// Without PreserveSig, the native method returns an HRESULT with the new object as its
        /// retval, and a failing HRESULT is thrown as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IVariable CreateVariable();
        /// <summary>
        /// The direction is a Comp passed by value, and continuous and discrete axes come from
        /// separate factories with distinct return interfaces.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IAxisContinuous CreateContinuousAxis([In] Comp p_direction);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IAxisDiscrete CreateDiscreteAxis([In] Comp p_direction);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IVariableXYZ CreateVariableXYZ();
    }
}
