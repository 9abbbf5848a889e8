/*
 * Wraps a creatable COM class for a variable node that takes X and Y data separately. It exposes
 * the same INode and IVariableBase members as _VariableClass, but SetVariableDataX and
 * SetVariableDataY take the place of a single SetVariableData. Creating it with new makes COM
 * instantiate the class registered under the Guid, and every call is forwarded to that object, so
 * the managed wrapper holds no state. Style() returns an IRenderStyle for line, fill and symbol
 * settings.
 */
namespace Melmedex.UI.Graphics
{
    using Melviren.TabularData;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The order of these attributes has no effect; without a class interface, callers use
    /// IVariableXY, IVariableBase or INode.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), Guid("023a58fd-7671-4f64-b502-4800231fa292")]
    public class _VariableXYClass : IVariableXY, IVariableBase, INode
    {
        /// <summary>
        /// The returned COM interface pointer is wrapped by the runtime as a managed HandleT.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern HandleT Handle();
        /// <summary>
        /// The node to remove is passed as an INode interface pointer, and the result comes back as
        /// a one-byte bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool Delete([MarshalAs(UnmanagedType.Interface), In] INode p_node);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void Touch();
        /// <summary>
        /// The bool parameter and result are both marshalled as a single byte, so the MarshalAs
        /// attributes must match the native one-byte bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetLighting([MarshalAs(UnmanagedType.I1), In] bool light);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetEnabled([In, MarshalAs(UnmanagedType.I1)] bool enabled);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_fg);
        /// <summary>
        /// Two Color values are passed by value, text first and shadow second.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetTextColor([In] Color p_text, [In] Color p_shadow);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetLayer([In] int p_layer);
        /// <summary>
        /// The identifier is marshalled as a BSTR and copied in one direction only.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetIdentifier([MarshalAs(UnmanagedType.BStr), In] string p_id);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetTitle([MarshalAs(UnmanagedType.BStr), In] string title);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetLegend([In, MarshalAs(UnmanagedType.I1)] bool p_show);
        /// <summary>
        /// Returns the IRenderStyle interface pointer wrapped by the runtime.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IRenderStyle Style();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetVariableStyle([In] VariableStyle p_style);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetAutoBounds([In, MarshalAs(UnmanagedType.I1)] bool p_auto);
        /// <summary>
        /// The min and max Vector3 values are passed by value, and the automatic-bounds switch is a
        /// separate call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetBounds([In] Vector3 p_min, [In] Vector3 p_max);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetEnableFilterBounds([MarshalAs(UnmanagedType.I1), In] bool p_auto);
        /// <summary>
        /// Filter bounds use the same Vector3 pair shape as SetBounds and are switched on or off
        /// through SetEnableFilterBounds.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetFilterBounds([In] Vector3 p_min, [In] Vector3 p_max);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetOrder([In] int p_order);
        /// <summary>
        /// The X data arrives as an info object plus an iterator, both passed as COM interface
        /// pointers, and no result is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetVariableDataX([MarshalAs(UnmanagedType.Interface), In] IVariableInfo p_info, [In, MarshalAs(UnmanagedType.Interface)] IVariableDataIter p_iter);
        /// <summary>
        /// The Y data arrives in the same info-and-iterator form as X, through its own call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetVariableDataY([In, MarshalAs(UnmanagedType.Interface)] IVariableInfo p_info, [MarshalAs(UnmanagedType.Interface), In] IVariableDataIter p_iter);
    }
}
