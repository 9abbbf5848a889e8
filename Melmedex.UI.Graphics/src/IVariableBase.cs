/*
 * Defines the common COM contract behind IVariable and IVariableXY: the node members, followed by
 * setters for title, legend, variable style, automatic and explicit bounds, filter bounds and
 * order, plus a getter for the render style. Both derived interfaces repeat this list in the same
 * order and then add their own data methods, so the layout here is the shared prefix of their
 * vtables. A change to this sequence must be made in all three declarations, or the derived
 * interfaces will call the wrong native slots.
 */
namespace Melmedex.UI.Graphics {
    using Melviren.TabularData;
    using Melmedex.UI;
    using Melmedex.UI.Graphics;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// This IID is what QueryInterface receives when a wrapper is cast to IVariableBase, so it must
    /// match the interface the native object implements.
    /// </summary>
    [ComImport, Guid("fe474766-e25e-4c18-9023-e954290e906e"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVariableBase : INode {
        /// <summary>
        /// The node members are redeclared with new because an IUnknown-based interface does not
        /// bring in its base's slots; listing them first puts them at the start of this vtable.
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
        /// The title is marshalled as a BSTR that the marshaller allocates for the duration of the
        /// call; a null string reaches native code as a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void SetTitle([In, MarshalAs(UnmanagedType.BStr)] string title);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void SetLegend([In, MarshalAs(UnmanagedType.I1)] bool p_show);
        /// <summary>
        /// Returns a native interface pointer wrapped for managed use; a null result from native
        /// code comes back as null.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        IRenderStyle Style();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void SetVariableStyle([In] VariableStyle p_style);
        /// <summary>
        /// Boolean arguments on this interface, including this one, are marshalled as one byte
        /// (I1), not as a four-byte BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void SetAutoBounds([In, MarshalAs(UnmanagedType.I1)] bool p_auto);
        /// <summary>
        /// Two Vector3 structs are passed in, with the minimum first and the maximum second;
        /// swapping the arguments reverses which corner the native side receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void SetBounds([In] Vector3 p_min, [In] Vector3 p_max);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void SetEnableFilterBounds([In, MarshalAs(UnmanagedType.I1)] bool p_auto);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void SetFilterBounds([In] Vector3 p_min, [In] Vector3 p_max);
        /// <summary>
        /// This is the last slot declared by IVariableBase; IVariable and IVariableXY place their
        /// own methods directly after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void SetOrder([In] int p_order);
    }
}
