namespace Melmedex.UI.Graphics
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("04d0a139-7314-40ec-8020-77dcfbbeda12")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IChartPie : IChart, INode
    {
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        HandleT Handle();

        /// <summary>
        /// PreserveSig keeps the native one-byte result as the return value, so the caller must
        /// check for false itself; no exception is raised.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void Touch();

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetLighting([In, MarshalAs(UnmanagedType.I1)] bool light);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetEnabled([In, MarshalAs(UnmanagedType.I1)] bool enabled);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_fg);

        /// <summary>
        /// Both colours go across by value, and [In] means nothing the native side writes into them
        /// is copied back.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetTextColor([In] Color p_text, [In] Color p_shadow);

        /// <summary>
        /// The layer is passed as a 32-bit signed integer, with no range check on the managed side.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetLayer([In] int p_layer);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] string p_id);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetTitle([In, MarshalAs(UnmanagedType.BStr)] string p_title);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IViewport Viewport();

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IRenderStyle Style();

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetUnitSystem([In, MarshalAs(UnmanagedType.Interface)] Melviren.Units.IUnits p_unitSystem);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetDisplayInPreferredUnits([In, MarshalAs(UnmanagedType.I1)] bool p_preferredUnits);

        /// <summary>
        /// This member lacks PreserveSig, so a failing HRESULT from the native factory throws
        /// instead of returning null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IVariable CreateVariable();

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetRowLabels([In, MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableInfo p_info, [In, MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableDataIter p_iter);

        /// <summary>
        /// I1 sends true as a one-byte non-zero value and false as zero.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetShowPercentages([In, MarshalAs(UnmanagedType.I1)] bool p_show);
    }
}
