/*
 * Exposes a creatable COM class to managed code. Every member is an extern stub whose body the
 * runtime supplies by forwarding the call to the native object named by the class Guid. Node calls
 * (handle, delete, touch), appearance setters, bounds and filter bounds, and the three per-axis
 * data bindings all go to that same native instance, so state shared between them lives on the
 * native side. Callers reach these members through the four listed interfaces.
 */
namespace Melmedex.UI.Graphics
{
    /// <summary>
    /// ComImport together with TypeLibTypeFlags.FCanCreate lets `new _VariableXYZClass()` create
    /// the native object from the Guid below. ClassInterfaceType.None means no class interface is
    /// produced, so only the implemented interfaces describe what can be called.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("8033cad0-e756-4cd4-b036-ba4846dc5ec1")]
    public class _VariableXYZClass : Melmedex.UI.Graphics.IVariableXYZ, Melmedex.UI.Graphics.IVariableXY, Melmedex.UI.Graphics.IVariableBase, Melmedex.UI.Graphics.INode
    {
        /// <summary>
        /// PreserveSig keeps each native signature exactly as declared, so the runtime does not
        /// turn a failing result into an exception; InternalCall marks the body as supplied by the
        /// runtime's COM dispatch. Handle returns an interface pointer that is marshaled into
        /// HandleT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern HandleT Handle();

        /// <summary>
        /// UnmanagedType.I1 marshals the bool result as a single byte rather than the four-byte
        /// Win32 BOOL default. p_node crosses the boundary as a COM interface pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool Delete([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] INode p_node);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Touch();

        /// <summary>
        /// Both the light flag going in and the result coming back are one-byte booleans, the same
        /// layout used by every bool parameter and result in this class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetLighting([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool light);

        /// <summary>
        /// The enabled setter follows the same shape: a one-byte flag in and a one-byte success
        /// value back, which the caller has to check itself because PreserveSig raises no
        /// exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetEnabled([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool enabled);

        /// <summary>
        /// Background and foreground colours take IColorList interface pointers, while SetTextColor
        /// below takes plain Color values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetBGColor([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IColorList p_bg);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetFGColor([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IColorList p_fg);

        /// <summary>
        /// Text and shadow colours are passed as two Color arguments in that order; the void return
        /// gives the caller no result to check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetTextColor([System.Runtime.InteropServices.In] Color p_text, [System.Runtime.InteropServices.In] Color p_shadow);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetLayer([System.Runtime.InteropServices.In] int p_layer);

        /// <summary>
        /// Strings are marshaled as BSTR, so a null string arrives on the native side as a null
        /// BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetIdentifier([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string p_id);

        /// <summary>
        /// The title uses the same BSTR marshaling as the identifier.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetTitle([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string title);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetLegend([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool p_show);

        /// <summary>
        /// Style is the one getter here besides Handle: it returns a render-style object as an
        /// interface pointer instead of taking one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern IRenderStyle Style();

        /// <summary>
        /// The VariableStyle value is passed as declared, with default marshaling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetVariableStyle([System.Runtime.InteropServices.In] VariableStyle p_style);

        /// <summary>
        /// The automatic-bounds flag is a one-byte boolean; nothing in this class ties it to
        /// SetBounds, so any interplay is decided natively.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetAutoBounds([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool p_auto);

        /// <summary>
        /// Bounds come as two Vector3 corners, minimum first, then maximum. Both parameters have
        /// the same type, so swapping them still compiles and only the native side can notice.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetBounds([System.Runtime.InteropServices.In] Vector3 p_min, [System.Runtime.InteropServices.In] Vector3 p_max);

        /// <summary>
        /// This flag reuses the parameter name p_auto from SetAutoBounds but switches the filter
        /// bounds that the next method sets.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetEnableFilterBounds([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool p_auto);

        /// <summary>
        /// The filter bounds use the same minimum-then-maximum order as SetBounds, with the same
        /// risk of swapped arguments going unnoticed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetFilterBounds([System.Runtime.InteropServices.In] Vector3 p_min, [System.Runtime.InteropServices.In] Vector3 p_max);

        /// <summary>
        /// The order is a plain int, passed in unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetOrder([System.Runtime.InteropServices.In] int p_order);

        /// <summary>
        /// Each axis binding takes a pair from Melviren.TabularData, variable info and then a data
        /// iterator, both as interface pointers. The X, Y and Z setters have identical signatures,
        /// so binding data to the wrong axis is not caught at compile time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetVariableDataX([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Melviren.TabularData.IVariableInfo p_info, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Melviren.TabularData.IVariableDataIter p_iter);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetVariableDataY([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Melviren.TabularData.IVariableInfo p_info, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Melviren.TabularData.IVariableDataIter p_iter);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetVariableDataZ([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Melviren.TabularData.IVariableInfo p_info, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Melviren.TabularData.IVariableDataIter p_iter);

        /// <summary>
        /// The tessellation switch is one more one-byte flag with no result returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetTesselate([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool p_tesselate);
    }
}
