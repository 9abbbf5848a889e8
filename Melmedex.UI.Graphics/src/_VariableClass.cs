/*
 * Declares a managed wrapper for a creatable COM class that stands for a plotted variable node.
 * Creating an instance with new asks COM to create the class registered under the Guid attribute,
 * and the runtime forwards every method call to that native object through the interfaces listed
 * on the class. The wrapper holds no managed state, so all settings live in the COM object.
 * Style() returns a separate IRenderStyle object for appearance settings, and SetVariableData
 * hands over the data as an info object plus an iterator.
 */
namespace Melmedex.UI.Graphics
{
    using Melviren.TabularData;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so callers reach these members
    /// only through IVariable, IVariableBase and INode, and FCanCreate marks the class as one that
    /// can be instantiated directly.
    /// </summary>
    [ComImport, Guid("4ce91acc-173d-4afe-899f-9ab53eeefc8c"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class _VariableClass : IVariable, IVariableBase, INode
    {
        /// <summary>
        /// The result is a COM interface pointer that the runtime wraps in a managed HandleT
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern HandleT Handle();
        /// <summary>
        /// The bool result and the bool parameter are each marshalled as a single byte (I1), so a
        /// native four-byte BOOL would be misread; keep the MarshalAs attributes matched to the
        /// native signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool Delete([MarshalAs(UnmanagedType.Interface), In] INode p_node);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void Touch();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetLighting([In, MarshalAs(UnmanagedType.I1)] bool light);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetEnabled([MarshalAs(UnmanagedType.I1), In] bool enabled);
        /// <summary>
        /// The color list crosses as a COM interface pointer, and the one-byte bool result is the
        /// native side's answer, which this wrapper passes on unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetFGColor([MarshalAs(UnmanagedType.Interface), In] IColorList p_fg);
        /// <summary>
        /// Both Color values are passed by value and in this order, text first and then shadow.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetTextColor([In] Color p_text, [In] Color p_shadow);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetLayer([In] int p_layer);
        /// <summary>
        /// The string is marshalled as a BSTR, and [In] means it is copied to native code only,
        /// with nothing copied back.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetIdentifier([MarshalAs(UnmanagedType.BStr), In] string p_id);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetTitle([MarshalAs(UnmanagedType.BStr), In] string title);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetLegend([MarshalAs(UnmanagedType.I1), In] bool p_show);
        /// <summary>
        /// Returns the IRenderStyle interface, whose setters are declared on the render style class
        /// in this document.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IRenderStyle Style();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetVariableStyle([In] VariableStyle p_style);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetAutoBounds([MarshalAs(UnmanagedType.I1), In] bool p_auto);
        /// <summary>
        /// The two Vector3 corners are passed by value, while whether automatic bounds are used is
        /// set separately through SetAutoBounds.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetBounds([In] Vector3 p_min, [In] Vector3 p_max);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetEnableFilterBounds([MarshalAs(UnmanagedType.I1), In] bool p_auto);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetFilterBounds([In] Vector3 p_min, [In] Vector3 p_max);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetOrder([In] int p_order);
        /// <summary>
        /// Both arguments cross as COM interface pointers, and the method returns void, so no
        /// success flag comes back, unlike SetBGColor or SetLighting.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetVariableData([MarshalAs(UnmanagedType.Interface), In] IVariableInfo p_info, [MarshalAs(UnmanagedType.Interface), In] IVariableDataIter p_iter);
    }
}
