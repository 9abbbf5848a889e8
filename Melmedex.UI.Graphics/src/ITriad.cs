/*
 * Declares the COM contract for a native object that can report a handle, delete another node,
 * refresh itself and take lighting, enable, colour, layer and identifier settings. Every method is
 * an InternalCall with PreserveSig, so the runtime calls the native vtable slot directly and
 * returns its raw value rather than converting an HRESULT into an exception.
 */
namespace Melmedex.UI.Graphics {
    using Melviren.TabularData;
    using Melmedex.UI;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The Guid is the interface ID sent to QueryInterface when a managed reference is cast to
    /// ITriad; if it does not match the native IID, the cast fails with InvalidCastException.
    /// </summary>
    [ComImport, Guid("2e58f3e7-647b-4aad-acea-34cacb013d6f"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITriad : INode {
        /// <summary>
        /// The order of declarations sets the vtable slots after IUnknown's three, so reordering,
        /// inserting or removing a member sends calls to the wrong native function.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        HandleT Handle();
        /// <summary>
        /// bool results and arguments here are marshalled as one byte (I1), not as the default
        /// four-byte Win32 BOOL, so the native side must use a one-byte boolean.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);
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
    }
}
