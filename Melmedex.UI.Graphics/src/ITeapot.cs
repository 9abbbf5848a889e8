/*
 * Declares the COM vtable of a teapot node, which exposes only the common node operations: its
 * handle, deleting a node, touching, lighting, enabling, background and foreground color lists,
 * text and shadow colors, layer and identifier. They are redeclared here because COM interop reads
 * a derived interface's own declarations as its vtable. Changing their order breaks every call
 * into the native object.
 */
namespace Melmedex.UI.Graphics
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The teapot node; its slots are those of INode, repeated as _TeapotClass lays them out.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITeapot : INode
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        HandleT Handle();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Delete([In, MarshalAs(UnmanagedType.Interface)]INode p_node);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Touch();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetLighting([In, MarshalAs(UnmanagedType.I1)]bool light);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetEnabled([In, MarshalAs(UnmanagedType.I1)]bool enabled);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)]IColorList p_bg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)]IColorList p_fg);
        /// <summary>
        /// Text and shadow colors are single Color values passed by value, unlike the IColorList
        /// pointers taken by SetBGColor and SetFGColor.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetTextColor([In]Color p_text, [In]Color p_shadow);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetLayer([In]int p_layer);
        /// <summary>
        /// The identifier crosses as a BSTR. Every member here uses PreserveSig, so none of them
        /// throws on a failing HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)]string p_id);
    }
}
