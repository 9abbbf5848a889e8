/*
 * Binds managed callers to a native COM legend node, created through the class GUID below; every
 * extern method forwards straight to the native object through ILegend or INode. The node members
 * use the same marshaling as the image and pie chart wrappers, and only SetStyle and SetSubject
 * are specific to this class.
 */
namespace Melmedex.UI.Graphics
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Activation finds the native class by this GUID alone; the managed class name plays no part
    /// in it.
    /// </summary>
    [ComImport, TypeLibType(2), ClassInterface(ClassInterfaceType.None), Guid("A2101DA8-B0AF-4EF6-9F27-F7254DADE395")]
    public class _LegendClass : ILegend, INode
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern HandleT Handle();
        /// <summary>
        /// The node crosses as a COM interface pointer. A wrapped native node passes its own
        /// pointer, while a purely managed INode is exposed through a COM callable wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool Delete([MarshalAs(UnmanagedType.Interface), In] INode p_node);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void Touch();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetLighting([MarshalAs(UnmanagedType.I1), In] bool light);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetEnabled([MarshalAs(UnmanagedType.I1), In] bool enabled);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetFGColor([MarshalAs(UnmanagedType.Interface), In] IColorList p_fg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetTextColor([In] Color p_text, [In] Color p_shadow);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetLayer([In] int p_layer);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] string p_id);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IViewport Viewport();
        /// <summary>
        /// The style goes over by value in the input direction only; nothing is written back to the
        /// argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetStyle([In] LegendStyle style);
        /// <summary>
        /// Same interface-pointer marshaling as Delete; passing null sends a null pointer to the
        /// native side.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetSubject([In, MarshalAs(UnmanagedType.Interface)] INode node);
    }
}
