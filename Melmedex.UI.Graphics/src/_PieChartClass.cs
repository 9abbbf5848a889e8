/*
 * Wraps a native COM pie chart node: creating _PieChartClass activates the class registered under
 * its GUID, and every extern member forwards to the native object through IChartPie, IChart or
 * INode. Besides the shared node members it takes a title, a unit system, row label data and a
 * percentage flag, and it hands out its style and new variables. Unit and tabular data objects
 * from the Melviren namespaces pass across as COM interface pointers.
 */
namespace Melmedex.UI.Graphics
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [ComImport, TypeLibType(2), ClassInterface(ClassInterfaceType.None), Guid("F7A66554-34CF-48D1-9833-7028D5181619")]
    public class _PieChartClass : IChartPie, IChart, INode
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern HandleT Handle();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void Touch();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetLighting([In, MarshalAs(UnmanagedType.I1)] bool light);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetEnabled([In, MarshalAs(UnmanagedType.I1)] bool enabled);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_fg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetTextColor([In] Color p_text, [In] Color p_shadow);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetLayer([In] int p_layer);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] string p_id);
        /// <summary>
        /// The title crosses as a BSTR that the marshaler allocates for the call and releases after
        /// it returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetTitle([MarshalAs(UnmanagedType.BStr), In] string p_title);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IViewport Viewport();
        /// <summary>
        /// The returned interface pointer comes back wrapped in a runtime callable wrapper, or as
        /// null if the native side returns a null pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IRenderStyle Style();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetUnitSystem([In, MarshalAs(UnmanagedType.Interface)] Melviren.Units.IUnits p_unitSystem);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetDisplayInPreferredUnits([MarshalAs(UnmanagedType.I1), In] bool p_preferredUnits);
        /// <summary>
        /// Unlike its neighbours, this method lacks PreserveSig. The native method returns an
        /// HRESULT and hands the IVariable back through an out parameter, and a failing HRESULT
        /// throws a COMException instead of yielding null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IVariable CreateVariable();
        /// <summary>
        /// The variable description and its data iterator both pass as interface pointers, so
        /// managed implementations reach the native chart through COM callable wrappers.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetRowLabels([MarshalAs(UnmanagedType.Interface), In] Melviren.TabularData.IVariableInfo p_info, [MarshalAs(UnmanagedType.Interface), In] Melviren.TabularData.IVariableDataIter p_iter);
        /// <summary>
        /// One-byte bool in, matching the other flag setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetShowPercentages([In, MarshalAs(UnmanagedType.I1)] bool p_show);
    }
}
