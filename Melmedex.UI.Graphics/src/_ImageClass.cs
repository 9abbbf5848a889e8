/*
 * Binds managed callers to a native COM image node: constructing _ImageClass activates the COM
 * object registered under the class GUID, and each extern method forwards directly to that object
 * through IImage or INode with no managed logic in between. Arguments and results are converted
 * only by the marshaling attributes, so each attribute has to match the native signature it stands
 * for.
 */
namespace Melmedex.UI.Graphics
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    /// <summary>
    /// The GUID is the class identifier used for COM activation when this class is created with
    /// new; if no class is registered under it, construction fails with a COMException.
    /// </summary>
    [ComImport, TypeLibType(2), ClassInterface(ClassInterfaceType.None), Guid("FD1C3D17-9698-4DCB-8B11-4F0BBB780E62")]
    public class _ImageClass : IImage, INode
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern HandleT Handle();
        /// <summary>
        /// I1 marshals the bool as one byte instead of the four-byte default. PreserveSig makes
        /// that byte the native return value itself, so no HRESULT is inspected and a false result
        /// raises no exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void Touch();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetLighting([MarshalAs(UnmanagedType.I1), In] bool light);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetEnabled([MarshalAs(UnmanagedType.I1), In] bool enabled);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_fg);
        /// <summary>
        /// Void under PreserveSig, so the call reports no status back to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetTextColor([In] Color p_text, [In] Color p_shadow);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetLayer([In] int p_layer);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] string p_id);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IViewport Viewport();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetFile([In, MarshalAs(UnmanagedType.BStr)] string p_file);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetScaled([MarshalAs(UnmanagedType.I1), In] bool p_scale);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetBlended([MarshalAs(UnmanagedType.I1), In] bool p_blend);
    }
}
