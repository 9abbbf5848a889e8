/*
 * Declares the COM vtable through which managed code drives a native scene: reading its handle,
 * deleting nodes, creating node and chart objects, and setting the background, viewpoint, model
 * view, controller and number format. Each member is a slot in declaration order after IUnknown's
 * three. Reordering, inserting or removing a member shifts every later slot, so calls land on the
 * wrong native method. Members marked PreserveSig hand back the native return value as is. For the
 * others, the runtime checks the returned HRESULT and throws on failure.
 */
namespace Melmedex.UI.Graphics
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The scene a control shows, in the slot order of _SceneClass.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IScene
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        HandleT Handle();
        /// <summary>
        /// The bool crosses as a single byte (I1), not as the four-byte Win32 BOOL. With
        /// PreserveSig, a false result is the only way failure is reported.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_handle);
        /// <summary>
        /// This Dispose is a native vtable slot. IScene does not derive from IDisposable, so a
        /// using block will not call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Dispose();
        /// <summary>
        /// The Create members lack PreserveSig, so a failing HRESULT from the native side surfaces
        /// as an exception rather than as a return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IImage CreateImage();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITeapot CreateTeapot();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IShadowPlane CreateShadowPlane();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITriad CreateTriad();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChartPie CreatePieChart();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChartXY CreateChartXY();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChartXYZ CreateChartXYZ();
        /// <summary>
        /// CreateChartSpider and CreateChartPCP both return IChartMultiAxis. They are still
        /// separate slots, so their order matters like that of any other member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChartMultiAxis CreateChartSpider();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChartMultiAxis CreateChartPCP();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ICorrelationMatrix CreateCorrelationMatrix();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ILegend CreateLegend();
        /// <summary>
        /// SetBackground has no PreserveSig, so a failing HRESULT throws, unlike the bool-returning
        /// setters that follow it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetBackground([In]Color p_color);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetViewpoint([In]Viewpoint p_viepoint);
        /// <summary>
        /// The model view string is marshalled as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetModelView([In, MarshalAs(UnmanagedType.BStr)]string p_modelView);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetController([In, MarshalAs(UnmanagedType.Interface)]ISceneController p_controller);
        /// <summary>
        /// The managed side makes no check on p_sigFigures, so any int, including zero or a
        /// negative one, is passed on.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetNumberFormat([In]char p_decimalSep, [In]int p_sigFigures);
    }
}
