namespace Melmedex.UI.Graphics
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("1bbceb97-22e6-4b56-b9d3-7e95434f29b1")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IChartXY : IChart, INode
    {
        /// <summary>
        /// Interface marshaling hands back a runtime callable wrapper for the native handle object,
        /// or null for a null pointer.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        HandleT Handle();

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

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetUnitSystem([In, MarshalAs(UnmanagedType.Interface)] Melviren.Units.IUnits p_unitSystem);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetDisplayInPreferredUnits([In, MarshalAs(UnmanagedType.I1)] bool p_preferredUnits);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IVariable CreateVariable();

        /// <summary>
        /// p_direction is passed by value exactly as given, and the returned axis comes back
        /// through the HRESULT's out parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAxisContinuous CreateContinuousAxis([In] Comp p_direction);

        /// <summary>
        /// The discrete factory has the same signature shape as the continuous one, so swapping
        /// their order here would silently call the other factory.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAxisDiscrete CreateDiscreteAxis([In] Comp p_direction);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IVariableXY CreateVariableXY();

        /// <summary>
        /// All three arguments go over as interface pointers. Because the call has no PreserveSig,
        /// a failure HRESULT from the native link throws, so there is no return value to test.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LinkVariableToAxes([In, MarshalAs(UnmanagedType.Interface)] IVariableBase p_var, [In, MarshalAs(UnmanagedType.Interface)] IAxis p_xAxis, [In, MarshalAs(UnmanagedType.Interface)] IAxis p_yAxis);

        /// <summary>
        /// The flag crosses as one byte and, like the other non-PreserveSig members, reports
        /// failure only by exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDraw3D([In, MarshalAs(UnmanagedType.I1)] bool p_3d);
    }
}
