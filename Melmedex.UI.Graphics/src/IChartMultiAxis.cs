/*
 * Gives .NET code a typed view of a native multi-axis chart object reached through COM, with the
 * runtime generating the wrapper that forwards each call. Calls are dispatched by vtable slot in
 * the order the members are written, so adding, removing or reordering a member shifts every later
 * slot and sends calls to the wrong native method. Most members carry PreserveSig and hand back
 * the native result unchanged. CreateVariable alone lets the runtime turn a failure HRESULT into
 * an exception.
 */
namespace Melmedex.UI.Graphics
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The runtime passes this GUID to QueryInterface when a native object is cast to the
    /// interface; if the object does not answer to it, the cast throws InvalidCastException.
    /// </summary>
    [Guid("2ce6636e-aa55-4837-9a74-e69d6994310b")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IChartMultiAxis : IChart, INode
    {
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        HandleT Handle();

        /// <summary>
        /// I1 marshals the result as a single byte, so a native one-byte bool reads correctly: zero
        /// is false and any other value is true.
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

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetTextColor([In] Color p_text, [In] Color p_shadow);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetLayer([In] int p_layer);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] string p_id);

        /// <summary>
        /// BStr copies the managed string into a new BSTR for the duration of the call, and a null
        /// string arrives as a null BSTR.
        /// </summary>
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
        /// With no PreserveSig, the native slot is read as returning an HRESULT with the variable
        /// in a trailing out parameter, so a failure throws rather than yielding null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IVariable CreateVariable();

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetRowLabels([In, MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableInfo p_info, [In, MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableDataIter p_iter);

        /// <summary>
        /// The call returns nothing, so the caller cannot learn whether the axis name was accepted.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void SetFirstAxis([In, MarshalAs(UnmanagedType.BStr)] string p_firstAxis);
    }
}
