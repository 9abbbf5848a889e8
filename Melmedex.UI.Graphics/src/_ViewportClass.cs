/*
 * Exposes a creatable COM viewport class to managed code. Each extern member forwards through
 * IViewport to the native object named by the Guid, passing size, margins, alignment,
 * relative-position and identifier settings.
 */
namespace Melmedex.UI.Graphics
{
    /// <summary>
    /// ComImport with FCanCreate lets `new _ViewportClass()` create the native object from this
    /// Guid.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("152d0ec4-fb8b-44df-976f-38cdbfffd624")]
    public class _ViewportClass : Melmedex.UI.Graphics.IViewport
    {
        /// <summary>
        /// Width and height are passed as floats in that order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetSize([System.Runtime.InteropServices.In] float p_width, [System.Runtime.InteropServices.In] float p_height);

        /// <summary>
        /// Margins run left, right, bottom, top rather than the common left, top, right, bottom, so
        /// positional arguments must follow this order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetMargin([System.Runtime.InteropServices.In] float left, [System.Runtime.InteropServices.In] float right, [System.Runtime.InteropServices.In] float bottom, [System.Runtime.InteropServices.In] float top);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetAlignment([System.Runtime.InteropServices.In] AlignmentFlag align);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetRelativePos([System.Runtime.InteropServices.In] RelativePosFlag p_relative);

        /// <summary>
        /// The identifier is marshaled as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetIdentifier([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string p_id);
    }
}
