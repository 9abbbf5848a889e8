/*
 * Wraps a creatable COM class that implements IRenderStyle, the type returned by Style() on the
 * variable wrappers in this document. Each setter is forwarded by the runtime to the native
 * object, which keeps all of the state, so the managed class holds nothing of its own. Most
 * setters return nothing, while the three color-list setters return a one-byte bool from the
 * native side.
 */
namespace Melmedex.UI.Graphics
{
    using Melviren.TabularData;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid names the COM class that new creates, and with no class interface the members are
    /// reachable only through IRenderStyle.
    /// </summary>
    [ComImport, Guid("5bec8778-6d14-4305-ad1d-27fa39547c40"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class _VariableRenderStyleClass : IRenderStyle
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetLineStyle([In] LineStyle p_style);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetFillStyle([In] FillStyle p_style);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetSymbolStyle([In] SymbolStyle p_style);
        /// <summary>
        /// Line width and symbol size are unsigned 32-bit values, so a negative int needs an
        /// explicit cast, whereas bar width and offset take floats.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetLineWidth([In] uint p_width);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetBarWidth([In] float p_relativeWidth);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetSymbolSize([In] uint p_size);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetBarOffset([In] float p_relativeOffset);
        /// <summary>
        /// Comp is passed by value here, and the same type selects the axis in
        /// SetComponentSortAxis.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetGradientComponent([In] Comp p_comp);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetSmoothing([In, MarshalAs(UnmanagedType.I1)] bool p_smooth);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetNoOfColorBands([In] uint p_bands);
        /// <summary>
        /// Each color-list setter returns a bool marshalled as one byte (I1), and the list itself
        /// crosses as a COM interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetBGColor([MarshalAs(UnmanagedType.Interface), In] IColorList p_bg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetFGColor([MarshalAs(UnmanagedType.Interface), In] IColorList p_fg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool SetOutlineColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_outline);
        /// <summary>
        /// The second Color is named for the text background here, while the variable wrappers'
        /// SetTextColor names its second argument shadow.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetTextColor([In] Color p_text, [In] Color p_textbg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetComponentSortAxis([In] Comp p_comp);
        /// <summary>
        /// The bool is marshalled as one byte, matching SetSmoothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetShowLinearInterpolationOfLines([In, MarshalAs(UnmanagedType.I1)] bool p_extend);
    }
}
