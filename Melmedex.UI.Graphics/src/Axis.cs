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
    /// Interface implemented in COM to create and delete an axis 
    /// and to set the axis options.
    /// </summary>
    [Guid("998271FF-4CF7-460c-845D-FD6B880CDE3E")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAxis : INode
    {
        /// <summary>
        /// Members of a ComImport interface map to native vtable slots in declaration order, so
        /// this redeclared Handle must stay first and the block must not be reordered, or every
        /// call would land on the wrong native method.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Returns the handle for an axis. Has a Getter and no Setter.
        /// </summary>
        /// <returns>Returns an HandleT object.</returns>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new HandleT Handle();

        /// <summary>
        /// Redeclared with new because .NET COM interop does not place base-interface members into
        /// this interface's vtable; IAxis must list the INode members itself, in the same order,
        /// ahead of its own.
        /// </summary>
        [PreserveSig]
        /// <summary>
        ///. Deletes the input nodes from the axis
        /// </summary>
        /// <param name="p_node">The node to delete.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);

        /// <summary>
        /// Touch takes no arguments and returns nothing, so a caller gets no signal that the
        /// rebuild was scheduled; state changes made through the setters need this call to be seen
        /// on the next paint.
        /// </summary>
        [PreserveSig]
        /// <summary>
        ///. Marks an axis for rebuilding during the next paint cycle by forcing a rebuild.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void Touch();

        /// <summary>
        /// The I1 marshalling on both the argument and the return makes each bool a single byte,
        /// matching a native one-byte bool rather than the four-byte default; dropping it would
        /// misread the result.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the axis lighting.
        /// </summary>
        /// <param name="light">The axis lighting as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetLighting([In, MarshalAs(UnmanagedType.I1)] bool light);

        /// <summary>
        /// PreserveSig hands back the native return value as is, so a false result here is not
        /// raised as an exception and callers must check it themselves.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the axis state.
        /// </summary>
        /// <param name="enabled">The axis state as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetEnabled([In, MarshalAs(UnmanagedType.I1)] bool enabled);

        /// <summary>
        /// The color list is passed as a COM interface pointer, so the native side receives a
        /// reference to the caller's object rather than a snapshot of its colors.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the axis background color.
        /// </summary>
        /// <param name="p_bg">The axis background color as a IColorList object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);

        /// <summary>
        /// Same contract as SetBGColor: the bool result reports success and is only returned, never
        /// thrown.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the axis 'forground' color.
        /// </summary>
        /// <param name="p_fg">The axis 'forground' color as a IColorList object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_fg);

        /// <summary>
        /// Both colors are passed by value as System.Drawing.Color structures, so their alpha
        /// channel carries the transparency.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the axis text color and transparency.
        /// </summary>
        /// <param name="p_text">The axis text color and transparency as a Color object.</param>
        /// <param name="p_shadow">The axis text shadow color and transparency as a Color object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetTextColor([In] Color p_text, [In] Color p_shadow);

        /// <summary>
        /// The layer is a plain 32-bit int with no range check on this side; any validation happens
        /// natively.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the axis layer.
        /// </summary>
        /// <param name="p_layer">The axis layer as an integer value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetLayer([In] int p_layer);

        /// <summary>
        /// Strings cross as BSTRs allocated by the marshaller, so a null string reaches native code
        /// as a null BSTR.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the axis identifier.
        /// </summary>
        /// <param name="p_id">The axis identifier as a string value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] string p_id);

        /// <summary>
        /// Title uses the same BSTR marshalling as the identifier; the void return means a rejected
        /// title gives no feedback.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the axis title.
        /// </summary>
        /// <param name="p_title">The axis title as a string value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetTitle([In, MarshalAs(UnmanagedType.BStr)] string p_title);

        /// <summary>
        /// Auto-scale and an explicit range are set independently; this interface alone does not
        /// say which one wins when both are set.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the axis auto-scale setting.
        /// </summary>
        /// <param name="p_scale">The axis scale as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetAutoScale([In, MarshalAs(UnmanagedType.I1)] bool p_scale);

        /// <summary>
        /// Last slot shared by all axis kinds; IAxisContinuous and IAxisDiscrete repeat the members
        /// up to here before adding their own.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the axis Show-Grid setting.
        /// </summary>
        /// <param name="p_grid">The axis Show-Grid as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetShowGrid([In, MarshalAs(UnmanagedType.I1)] bool p_grid);
    }

    /// <summary>
    /// Interface implemented in COM to create and delete a continuous axis 
    /// and to set the axis options.
    /// </summary>
    [Guid("EFA5BF97-72BB-4d43-A412-A3F221719C95")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAxisContinuous : IAxis
    {
        /// <summary>
        /// IAxisContinuous must repeat every IAxis member, including the INode ones, in exactly the
        /// IAxis order so its own additions land in the right vtable slots after them.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Returns the handle for a continuous axis.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new HandleT Handle();

        /// <summary>
        /// Delete keeps the same slot position and signature as in IAxis; changing either would
        /// shift every later slot.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Deletes the input node from the continuous axis.
        /// </summary>
        /// <param name="p_node">The node to delete.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);

        /// <summary>
        /// Repeated only for vtable layout; the behavior matches IAxis.Touch.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Marks the continuous axis for rebuilding during the next paint cycle.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void Touch();

        /// <summary>
        /// One-byte bool marshalling is kept identical to the base declaration so the slot
        /// signature matches.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the continuous axis lighting.
        /// </summary>
        /// <param name="light">The lighting as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetLighting([In, MarshalAs(UnmanagedType.I1)] bool light);

        /// <summary>
        /// Result is returned directly because of PreserveSig and is not converted to an exception.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the continuous axis state.
        /// </summary>
        /// <param name="enabled">The state as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetEnabled([In, MarshalAs(UnmanagedType.I1)] bool enabled);

        /// <summary>
        /// Order of the color setters must match IAxis exactly: background before foreground.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the continuous axis background color.
        /// </summary>
        /// <param name="p_bg">The background color as a IColorList object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);

        /// <summary>
        /// Same bool-return contract as SetBGColor.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the continuous axis foreground color.
        /// </summary>
        /// <param name="p_fg">The foreground color as a IColorList object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_fg);

        /// <summary>
        /// Colors go by value, including alpha for transparency.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the continuous axis text color and transparency.
        /// </summary>
        /// <param name="p_text">The text color as a Color object.</param>
        /// <param name="p_shadow">The text shadow color as a Color object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetTextColor([In] Color p_text, [In] Color p_shadow);

        /// <summary>
        /// Layer slot position must match IAxis.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the continuous axis layer.
        /// </summary>
        /// <param name="p_layer">The layer as an integer value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetLayer([In] int p_layer);

        /// <summary>
        /// Identifier is marshalled as a BSTR, as in the base.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the continuous axis identifier.
        /// </summary>
        /// <param name="p_id">The identifier as a string value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] string p_id);

        /// <summary>
        /// Title is marshalled as a BSTR, as in the base.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the continuous axis title.
        /// </summary>
        /// <param name="p_title">The title as a string value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetTitle([In, MarshalAs(UnmanagedType.BStr)] string p_title);

        /// <summary>
        /// Auto-scale slot precedes Show-Grid, as in IAxis.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the continuous axis auto-scale setting.
        /// </summary>
        /// <param name="p_scale">The auto-scale as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetAutoScale([In, MarshalAs(UnmanagedType.I1)] bool p_scale);

        /// <summary>
        /// Final repeated base slot; the members specific to continuous axes start after it.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the continuous axis Show-Grid setting.
        /// </summary>
        /// <param name="p_grid">The Show-Grid as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetShowGrid([In, MarshalAs(UnmanagedType.I1)] bool p_grid);

        /// <summary>
        /// First slot of the continuous axis. The limits are doubles, unlike the uint range of
        /// IAxisDiscrete; this side does not check that p_min is below p_max.
        /// </summary>
        [PreserveSig]
        /// <summary>
        ///. Sets the data range for a continuous axis. 
        /// </summary>
        /// <param name="p_min">The minimum limit of the axis.</param>
        /// <param name="p_max">The maximum limit of the axis.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetRange([In] double p_min, [In] double p_max);

        /// <summary>
        /// Usability is a separate flag from SetEnabled and occupies its own slot; both take
        /// one-byte bools.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the continuous axis usability.
        /// </summary>
        /// <param name="p_usability">The usability as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetUsability([In, MarshalAs(UnmanagedType.I1)] bool p_usability);

        /// <summary>
        /// The member name keeps its spelling because it is part of the declared interface;
        /// renaming does not affect the vtable slot, but reordering does. Logarithmic scaling
        /// cannot map zero or negative values, so ranges set with SetRange should suit that.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the axis as a logarithmic axis.
        /// </summary>
        /// <param name="p_logrithmic">Boolean value to set the axis as a logarithmic axis.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetLogrithmic([In, MarshalAs(UnmanagedType.I1)] bool p_logrithmic);
    }

    /// <summary>
    /// Interface implemented in COM to create and delete a discrete axis 
    /// and to set the axis options.
    /// </summary>
    [Guid("9C3D75FA-2BD4-45a0-A97E-F1CB4F437B9C")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAxisDiscrete : IAxis
    {
        /// <summary>
        /// IAxisDiscrete repeats the full IAxis sequence just as IAxisContinuous does, so both
        /// derived interfaces share the same leading slot layout.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Returns the handle for a discrete axis.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new HandleT Handle();

        /// <summary>
        /// Same signature and position as IAxis.Delete.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Deletes the input node from the discrete axis.
        /// </summary>
        /// <param name="p_node">The node to delete.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool Delete([In, MarshalAs(UnmanagedType.Interface)] INode p_node);

        /// <summary>
        /// Repeated only for vtable layout.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Marks the discrete axis for rebuilding during the next paint cycle.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void Touch();

        /// <summary>
        /// One-byte bool is used for both the argument and the result.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the discrete axis lighting.
        /// </summary>
        /// <param name="light">The lighting as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetLighting([In, MarshalAs(UnmanagedType.I1)] bool light);

        /// <summary>
        /// Result is returned directly, not thrown.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the discrete axis state.
        /// </summary>
        /// <param name="enabled">The state as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetEnabled([In, MarshalAs(UnmanagedType.I1)] bool enabled);

        /// <summary>
        /// Background is declared before foreground, as in the base.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the discrete axis background color.
        /// </summary>
        /// <param name="p_bg">The background color as a IColorList object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);

        /// <summary>
        /// Same contract as SetBGColor.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the discrete axis foreground color.
        /// </summary>
        /// <param name="p_fg">The foreground color as a IColorList object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I1)]
        new bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_fg);

        /// <summary>
        /// Both colors are passed by value with alpha.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the discrete axis text color and transparency.
        /// </summary>
        /// <param name="p_text">The text color as a Color object.</param>
        /// <param name="p_shadow">The text shadow color as a Color object.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetTextColor([In] Color p_text, [In] Color p_shadow);

        /// <summary>
        /// Layer slot, as in the base.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the discrete axis layer.
        /// </summary>
        /// <param name="p_layer">The layer as an integer value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetLayer([In] int p_layer);

        /// <summary>
        /// Identifier is marshalled as a BSTR.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the discrete axis identifier.
        /// </summary>
        /// <param name="p_id">The identifier as a string value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetIdentifier([In, MarshalAs(UnmanagedType.BStr)] string p_id);

        /// <summary>
        /// Title is marshalled as a BSTR.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the discrete axis title.
        /// </summary>
        /// <param name="p_title">The title as a string value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetTitle([In, MarshalAs(UnmanagedType.BStr)] string p_title);

        /// <summary>
        /// Auto-scale slot, as in the base.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the discrete axis auto-scale setting.
        /// </summary>
        /// <param name="p_scale">The auto-scale as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetAutoScale([In, MarshalAs(UnmanagedType.I1)] bool p_scale);

        /// <summary>
        /// Final repeated base slot; the discrete members follow.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the discrete axis Show-Grid setting.
        /// </summary>
        /// <param name="p_grid">The Show-Grid as a boolean value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        new void SetShowGrid([In, MarshalAs(UnmanagedType.I1)] bool p_grid);

        /// <summary>
        /// First discrete-only slot. It takes the variable description and a data iterator as COM
        /// interfaces, so labels come from the data rather than a string list; it must stay ahead
        /// of SetRange.
        /// </summary>
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetLabels([In, MarshalAs(UnmanagedType.Interface)] IVariableInfo p_info,
                    [In, MarshalAs(UnmanagedType.Interface)] IVariableDataIter p_iter);

        /// <summary>
        /// The limits are unsigned ints, so negative indices cannot be expressed, and a C# caller
        /// casting a negative int would wrap to a large value, for example -1 becoming 4294967295.
        /// </summary>
        [PreserveSig]
        /// <summary>
        ///. Sets the data range for a discrete axis. 
        /// </summary>
        /// <param name="p_min">The minimum limit of the axis.</param>
        /// <param name="p_max">The maximum limit of the axis.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetRange([In] uint p_min, [In] uint p_max);

        /// <summary>
        /// Label offset is a 32-bit float, not a double; the marshalled width must match the native
        /// parameter.
        /// </summary>
        [PreserveSig]
        /// <summary>
        /// Sets the axis label offset.
        /// </summary>
        /// <param name="p_offset">The axis label offset as a float value.</param>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetLabelOffset([In] float p_offset);
    }
}
