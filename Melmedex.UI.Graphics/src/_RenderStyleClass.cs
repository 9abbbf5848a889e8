/*
 * Wraps a COM coclass that holds drawing style settings: line, fill and symbol styles, widths and
 * sizes, bar placement, gradient component and colour bands, colours, the sorting component and
 * line interpolation. The class has no managed body. Constructing it asks COM for the object
 * registered under the class GUID, and the runtime forwards each extern method to the matching
 * IRenderStyle member of that object. Every method keeps the native signature, so no call turns a
 * native status into an exception. Only the three colour-list setters report back, through a bool,
 * and nothing here reads a setting back.
 */
namespace Melmedex.UI.Graphics
{

    /// <summary>
    /// ComImport with this GUID makes the runtime create the object through COM instead of
    /// allocating a managed one; if no class is registered under the GUID, construction throws a
    /// COMException before any method runs. ClassInterfaceType.None means no class interface is
    /// generated, so COM sees the object through IRenderStyle, and FCanCreate marks the coclass as
    /// creatable.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.Guid("826d2845-66ad-48b1-bF6E-6af39A4D9dFa"), 
    System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None), 
    System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class _RenderStyleClass : IRenderStyle
    {

        #region IRenderStyle Members

        #region SetLineStyle

        /// <summary>
        /// InternalCall with extern means there is no managed body and the runtime routes the call
        /// to the COM object. PreserveSig takes the signature literally, so with a void return no
        /// status is examined and a rejected style is not reported to the caller. Every method in
        /// this class carries the same pair of options.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetLineStyle([System.Runtime.InteropServices.In]LineStyle p_style);

        #endregion

        #region SetFillStyle

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetFillStyle([System.Runtime.InteropServices.In]FillStyle p_style);

        #endregion

        #region SetSymbolStyle

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetSymbolStyle([System.Runtime.InteropServices.In]SymbolStyle p_style);

        #endregion

        #region SetLineWidth

        /// <summary>
        /// The width travels as an unsigned 32-bit value, so a negative number cannot be expressed.
        /// An unchecked cast from a negative int wraps around, for example -1 becomes 4294967295,
        /// and the native side receives that value as is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetLineWidth([System.Runtime.InteropServices.In]uint p_width);

        #endregion

        #region SetBarWidth

        /// <summary>
        /// The float is passed by value with no range check on the managed side, so NaN, infinity
        /// or negative values reach the native object unchanged; the same holds for SetBarOffset
        /// below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetBarWidth([System.Runtime.InteropServices.In]float p_relativeWidth);

        #endregion

        #region SetSymbolSize

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetSymbolSize([System.Runtime.InteropServices.In]uint p_size);

        #endregion

        #region SetBarOffset

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetBarOffset([System.Runtime.InteropServices.In]float p_relativeOffset);

        #endregion

        #region SetGradientComponent

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetGradientComponent([System.Runtime.InteropServices.In]Comp p_comp);

        #endregion

        #region SetSmoothing

        /// <summary>
        /// MarshalAs I1 sends the flag as a single byte. Without it, COM interop would use its
        /// default, wider bool representation, which would not match a one-byte native parameter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetSmoothing([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]bool p_smooth);

        #endregion

        #region SetNoOfColorBands

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetNoOfColorBands([System.Runtime.InteropServices.In]uint p_bands);

        #endregion

        #region SetBGColor

        /// <summary>
        /// PreserveSig together with the I1 return hands the native one-byte result straight back
        /// as the success flag. The colour list crosses as a COM interface pointer: a managed
        /// IColorList implementation reaches native code through a COM-callable wrapper, and null
        /// is passed as a null pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetBGColor([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IColorList p_bg);

        #endregion

        #region SetFGColor

        /// <summary>
        /// Uses the same marshaling as SetBGColor, an interface pointer in and a one-byte success
        /// flag out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetFGColor([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IColorList p_fg);

        #endregion

        #region SetOutlineColor

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetOutlineColor([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IColorList p_outline);

        #endregion

        #region SetTextColor

        /// <summary>
        /// Both Color values go in by value with no MarshalAs, so the default marshaling of Color
        /// must match the native layout of each parameter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetTextColor([System.Runtime.InteropServices.In]Color p_text, [System.Runtime.InteropServices.In]Color p_textbg);

        #endregion

        #region SetComponentSortAxis

        /// <summary>
        /// Takes the same Comp type as SetGradientComponent, and the native object decides what
        /// each value means for sorting.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetComponentSortAxis([System.Runtime.InteropServices.In]Comp p_comp);

        #endregion

        #region SetShowLinearInterpolationOfLines

        /// <summary>
        /// This is the last IRenderStyle member; as with SetSmoothing, the flag crosses as one
        /// byte.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetShowLinearInterpolationOfLines([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]bool p_extend);

        #endregion

        #endregion
    }
}
