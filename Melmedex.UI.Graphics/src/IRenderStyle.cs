/*
 * Declares a COM interface derived from IUnknown whose members are called through the native
 * vtable in declaration order, so each method must keep its slot. Its setters cover the line,
 * fill, symbol, bar, gradient, colour, smoothing and sort settings of one style.
 */
namespace Melmedex.UI.Graphics
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Render style of a chart or variable node, in the slot order of _RenderStyleClass.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRenderStyle
    {
        /// <summary>
        /// PreserveSig keeps each signature as written, so no HRESULT is added or turned into an
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetLineStyle([In]LineStyle p_style);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetFillStyle([In]FillStyle p_style);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetSymbolStyle([In]SymbolStyle p_style);
        /// <summary>
        /// Widths and sizes are unsigned integers, while the bar width and offset are floats.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetLineWidth([In]uint p_width);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetBarWidth([In]float p_relativeWidth);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetSymbolSize([In]uint p_size);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetBarOffset([In]float p_relativeOffset);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetGradientComponent([In]Comp p_comp);
        /// <summary>
        /// I1 marshals the bool as a single byte rather than the four-byte Win32 BOOL default.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetSmoothing([In, MarshalAs(UnmanagedType.I1)]bool p_smooth);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetNoOfColorBands([In]uint p_bands);
        /// <summary>
        /// The result comes back as a one-byte bool, and the colour list crosses as a COM interface
        /// pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetBGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetFGColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_fg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool SetOutlineColor([In, MarshalAs(UnmanagedType.Interface)] IColorList p_outline);
        /// <summary>
        /// The text colour and the text background colour both pass by value in one call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetTextColor([In]Color p_text, [In]Color p_textbg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetComponentSortAxis([In]Comp p_comp);
        /// <summary>
        /// As with SetSmoothing, the flag crosses as a single byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetShowLinearInterpolationOfLines([In, MarshalAs(UnmanagedType.I1)]bool p_extend);
    }
}
