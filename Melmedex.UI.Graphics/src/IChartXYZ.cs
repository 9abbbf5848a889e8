namespace Melmedex.UI.Graphics
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("1be32e49-4253-42dd-9eeb-333d3638226e")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IChartXYZ : IChart, INode
    {
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        HandleT Handle();

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);

        /// <summary>
        /// Touch takes and returns nothing, so the managed call cannot learn whether the native
        /// side acted on it.
        /// </summary>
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

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetTextColor([In] Color p_text, [In] Color p_shadow);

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

        /// <summary>
        /// The unit system goes across as a COM interface pointer, so the native object receives
        /// the same underlying object rather than a copy.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetUnitSystem([In, MarshalAs(UnmanagedType.Interface)] Melviren.Units.IUnits p_unitSystem);

        /// <summary>
        /// The flag is marshaled as a single byte, zero for false.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetDisplayInPreferredUnits([In, MarshalAs(UnmanagedType.I1)] bool p_preferredUnits);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IVariable CreateVariable();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAxisContinuous CreateContinuousAxis([In] Comp p_direction);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAxisDiscrete CreateDiscreteAxis([In] Comp p_direction);

        /// <summary>
        /// Like the other factories here, failure surfaces as an exception. On success the runtime
        /// wraps the returned pointer in a callable wrapper typed as IVariableXYZ.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IVariableXYZ CreateVariableXYZ();
    }
}
