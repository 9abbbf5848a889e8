/*
 * Declares the COM contract for a native object that is set up like IVariable but takes its data
 * as two separate streams, one for X and one for Y. Each stream is an IVariableInfo paired with an
 * IVariableDataIter. An IUnknown-based interface does not inherit vtable slots from IVariableBase
 * or INode, so every base member is declared again here with new, in the base's order, before the
 * two data setters. Methods run as PreserveSig InternalCalls: the native slot is called directly,
 * raw results are returned, and the void setters give the caller no status.
 */
namespace Melmedex.UI.Graphics {
    using Melviren.TabularData;
    using Melmedex.UI;
    using Melmedex.UI.Graphics;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Casting a wrapper to IVariableXY sends this IID to QueryInterface; an object that supports
    /// only IVariable fails this cast even though the shared members are the same.
    /// </summary>
    [ComImport, Guid("3190c5b4-6d2d-440f-9016-7bb8f0c1d48d"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVariableXY : IVariableBase, INode {
        /// <summary>
        /// The opening ten slots repeat the node members in the same order used by ITriad,
        /// IVariable and IVariableBase; any change in order misroutes every later call.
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
        /// These members, through SetOrder, copy IVariableBase's own list in its exact order, so
        /// this vtable prefix matches the one in IVariable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetTitle([In, MarshalAs(UnmanagedType.BStr)] string title);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        new void SetLegend([In, MarshalAs(UnmanagedType.I1)] bool p_show);
        /// <summary>
        /// The render style comes back as a wrapped native interface pointer, or as null if the
        /// native side returns none.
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
        /// SetVariableDataX takes the slot after SetOrder, the same position that SetVariableData
        /// holds in IVariable; the two are reached only through their own interface casts.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void SetVariableDataX([In, MarshalAs(UnmanagedType.Interface)] IVariableInfo p_info, [In, MarshalAs(UnmanagedType.Interface)] IVariableDataIter p_iter);
        /// <summary>
        /// SetVariableDataY has the same parameter shape as SetVariableDataX and takes the next
        /// slot, so swapping these two declarations would send X data to the Y entry and Y data to
        /// the X entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void SetVariableDataY([In, MarshalAs(UnmanagedType.Interface)] IVariableInfo p_info, [In, MarshalAs(UnmanagedType.Interface)] IVariableDataIter p_iter);
    }
}
