using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Melviren.Windows;
using Melviren.TabularData;
using Melviren.Units;
using Melviren.Graphics;

namespace Melmedex.UI.Graphics
{
    /// <summary>
    /// Interface implemented in COM to create, update or delete a chart node and to manage
    /// the associated view.
    /// </summary>
    [Guid("0D081D3B-0B10-4e50-AAC4-1A8F090B2996")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IChart : INode     
    {
        /// <summary>
        /// IChart redeclares the INode members first so its own members get the correct vtable
        /// slots. Callers of this Handle must handle a null result once the chart is deleted.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Returns the handle for a chart node. Has a Getter and no Setter.
        /// </summary>
        /// <remarks>
        /// If the IChart object has been deleted, it will return a null IHandle
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new HandleT Handle();

        /// <summary>
        /// Returns a one-byte bool; with PreserveSig a failure arrives as false, not as an
        /// exception.
        /// </summary>
        [PreserveSig]
        /// <summary>
        ///. Deletes the input nodes from the chart
        /// </summary>
        /// <param name="p_node">The node to delete.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);

        /// <summary>
        /// Setters on the chart take effect visually only after a rebuild, which this call
        /// schedules for the next paint.
        /// </summary>
        [PreserveSig]
        /// <summary>
        ///. Marks a chart for rebuilding during the next paint cycle by forcing a rebuild.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void Touch();

        /// <summary>
        /// One-byte bool marshalling on both the argument and the result.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the chart lighting.
        /// </summary>
        /// <param name="light">The chart lighting as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetLighting([In, MarshalAs(UnmanagedType.I1)] bool light);

        /// <summary>
        /// Result returned directly.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the chart state.
        /// </summary>
        /// <param name="enabled">The chart state as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetEnabled([In, MarshalAs(UnmanagedType.I1)] bool enabled);

        /// <summary>
        /// The color list is passed as an interface reference.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the chart background color.
        /// </summary>
        /// <param name="p_bg">The chart background color as a IColorList object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);

        /// <summary>
        /// Same contract as SetBGColor.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the chart 'forground' color.
        /// </summary>
        /// <param name="p_fg">The chart 'forground' color as a IColorList object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_fg);

        /// <summary>
        /// Colors are passed by value with alpha.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the chart text color and transparency.
        /// </summary>
        /// <param name="p_text">The chart text color and transparency as a Color object.</param>
        /// <param name="p_shadow">The chart text shadow color and transparency as a Color object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetTextColor([In] Color p_text, [In] Color p_shadow);

        /// <summary>
        /// Layer is an unchecked int.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the chart layer.
        /// </summary>
        /// <param name="p_layer">The chart layer as an integer value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetLayer([In] int p_layer);

        /// <summary>
        /// Identifier is marshalled as a BSTR.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the chart identifier.
        /// </summary>
        /// <param name="p_id">The chart identifier as a string value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] string p_id);

        /// <summary>
        /// Last repeated INode slot; the chart-specific members start after this. Unlike IAxis,
        /// there are no auto-scale or grid slots here, so the layouts differ after SetTitle.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the chart title.
        /// </summary>
        /// <param name="p_title">The chart title as a string value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetTitle([In, MarshalAs(UnmanagedType.BStr)] string p_title);

        /// <summary>
        /// Can return null, so callers must check it before use, for example after the chart is
        /// deleted.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Get the IViewport associated to the current chart node.
        /// </summary>
        /// <remarks>
        /// Null if there is no viewport created, e.g. IChart has been deleted
        /// </remarks>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return:MarshalAs(UnmanagedType.Interface)]
        IViewport Viewport();

        /// <summary>
        /// Creates the style on first use, so repeated calls do not require an earlier setup step.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Get the IRenderStyle object for the current chart node. It will 
        /// automatically create one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IRenderStyle Style();

        /// <summary>
        /// The unit system is passed as an interface reference; together with
        /// SetDisplayInPreferredUnits it decides how values are shown.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the units system.
        /// </summary>
        /// <param name="p_unitSystem">The units system as an IUnits object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, 
                     MethodCodeType = MethodCodeType.Runtime)]    
        void SetUnitSystem([In, MarshalAs(UnmanagedType.Interface)] IUnits p_unitSystem);

        /// <summary>
        /// Preferred-unit display depends on the unit system given to SetUnitSystem.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets display in preferred units.
        /// </summary>
        /// <param name="p_preferredUnits">Preferred units as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, 
                     MethodCodeType = MethodCodeType.Runtime)]    
        void SetDisplayInPreferredUnits([In, MarshalAs(UnmanagedType.I1)] bool p_preferredUnits);

        /// <summary>
        /// Unlike every other member, this has no PreserveSig, so a failing HRESULT from native
        /// code is thrown as a COMException instead of returning null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IVariable CreateVariable();
    }
}
