/*
 * Exposes a native object through COM that takes node settings, then title, legend, render style,
 * variable style, bounds, filter bounds and order, and finally its data as an IVariableInfo paired
 * with an IVariableDataIter. An IUnknown-based interface does not bring its base interfaces'
 * members into its own vtable. For that reason every member of IVariableBase is declared again
 * here with new, in the same sequence, and SetVariableData is added at the end. Calls go straight
 * to native slots under PreserveSig, so results come back as raw values and void methods report no
 * status.
 */
namespace Melmedex.UI.Graphics {
    using Melviren.TabularData;
    using Melmedex.UI;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Casting a runtime callable wrapper to IVariable runs QueryInterface with this IID; a native
    /// object that lacks this interface makes the cast throw InvalidCastException.
    /// </summary>
    [ComImport, Guid("a93454dc-7216-4516-a336-bd1f5ead088e"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVariable : IVariableBase, INode {
        /// <summary>
        /// The first ten slots restate the node members in the same order as ITriad and
        /// IVariableBase; moving any of them shifts every later slot and misroutes calls.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new HandleT Handle();
        [return: MarshalAs(UnmanagedType.I1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void Touch();
        [return: MarshalAs(UnmanagedType.I1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new bool SetLighting([In, MarshalAs(UnmanagedType.I1)] bool light);
        [return: MarshalAs(UnmanagedType.I1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new bool SetEnabled([In, MarshalAs(UnmanagedType.I1)] bool enabled);
        [return: MarshalAs(UnmanagedType.I1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
        [return: MarshalAs(UnmanagedType.I1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_fg);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetTextColor([In] Color p_text, [In] Color p_shadow);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetLayer([In] int p_layer);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] string p_id);
        /// <summary>
        /// From here through SetOrder the members mirror IVariableBase's own declarations and must
        /// keep that exact order and signature to line up with the native vtable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetTitle([In, MarshalAs(UnmanagedType.BStr)] string title);
        /// <summary>
        /// The flag crosses as a single byte (I1), matching the other boolean parameters on this
        /// interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetLegend([In, MarshalAs(UnmanagedType.I1)] bool p_show);
        /// <summary>
        /// The returned interface pointer is wrapped in a runtime callable wrapper; a null native
        /// pointer arrives as null, so callers should check before use.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new IRenderStyle Style();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetVariableStyle([In] VariableStyle p_style);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetAutoBounds([In, MarshalAs(UnmanagedType.I1)] bool p_auto);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetBounds([In] Vector3 p_min, [In] Vector3 p_max);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetEnableFilterBounds([In, MarshalAs(UnmanagedType.I1)] bool p_auto);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetFilterBounds([In] Vector3 p_min, [In] Vector3 p_max);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetOrder([In] int p_order);
        /// <summary>
        /// This is the only member added beyond IVariableBase, and it sits in the slot right after
        /// SetOrder. Because it is void under PreserveSig, the caller gets no status back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void SetVariableData([In, MarshalAs(UnmanagedType.Interface)] IVariableInfo p_info, [In, MarshalAs(UnmanagedType.Interface)] IVariableDataIter p_iter);
    }
}
