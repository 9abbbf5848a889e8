/*
 * Wraps a COM correlation matrix chart: new creates the COM object from the class GUID, and every
 * member is an extern runtime call, with no managed state kept here. It carries the same IChart
 * and INode members as _ChartXYZClass. It adds SetCorrelationRange, which passes an IListCpp
 * interface pointer. Every member except CreateVariable uses PreserveSig, so native results come
 * back directly instead of being checked as HRESULTs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using LormeLix;
using Melviren.ComponentSystem;

namespace Melmedex.UI.Graphics
{
    /// <summary>
    /// With ClassInterfaceType.None, COM sees only ICorrelationMatrix, IChart and INode.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("3fd7503d-726e-4ec9-9eab-cc62193a1ced")]
    [ClassInterface(ClassInterfaceType.None)]
    public class _CorrelationMatrixClass : ICorrelationMatrix, IChart, INode
    {
        /// <summary>
        /// Handle's HandleT result is marshaled as a COM interface pointer and returned directly.
        /// </summary>
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern HandleT Handle();
        /// <summary>
        /// Delete takes the node as an interface pointer, and its bool travels as one byte (I1).
        /// </summary>
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool Delete([In,MarshalAs(UnmanagedType.Interface)] INode p_node);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [PreserveSig]
        public virtual extern void Touch();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetLighting([In][MarshalAs(UnmanagedType.I1)] bool light);
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetEnabled([In][MarshalAs(UnmanagedType.I1)] bool enabled);
        /// <summary>
        /// Background and foreground are IColorList interface pointers, while SetTextColor takes
        /// two Color values by value.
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
        /// Identifier and title are marshaled as BSTRs, and a null string crosses as a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] string p_id);
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetTitle([In, MarshalAs(UnmanagedType.BStr)] string p_title);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return:MarshalAs(UnmanagedType.Interface)]
        public virtual extern IViewport Viewport();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IRenderStyle Style();
        /// <summary>
        /// The unit system is a Melviren.Units.IUnits interface pointer; the preferred-units flag
        /// that follows is a one-byte bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern void SetUnitSystem([In, MarshalAs(UnmanagedType.Interface)] Melviren.Units.IUnits p_unitSystem);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern void SetDisplayInPreferredUnits([In, MarshalAs(UnmanagedType.I1)] bool p_preferredUnits);
        /// <summary>
        /// CreateVariable omits PreserveSig, so a failing HRESULT is thrown and the new IVariable
        /// comes from the retval.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IVariable CreateVariable();
        /// <summary>
        /// With PreserveSig and a void return, no HRESULT from this call is checked by the runtime.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern void SetCorrelationRange([In, MarshalAs(UnmanagedType.Interface)] IListCpp p_list);
    }
}
