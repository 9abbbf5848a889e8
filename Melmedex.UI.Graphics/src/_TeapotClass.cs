/*
 * Wraps a creatable COM teapot object that acts as a single scene node. Its methods fetch the
 * handle, delete a node, touch the object, switch lighting and the enabled state, and set colour
 * lists, text colours, layer and identifier. The runtime forwards each call to the native object
 * registered under the class GUID. Every method keeps the native signature, so no call throws on a
 * failing native status, and the bool-returning setters report acceptance through a one-byte
 * value. The scene's CreateTeapot returns the same ITeapot interface.
 */
namespace Melmedex.UI.Graphics
{

    /// <summary>
    /// ClassInterfaceType.None exposes the object through ITeapot and INode only, and casting the
    /// wrapper between them performs a QueryInterface.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.Guid("bedd133A-D84C-4ae7-B0C2-4ae773578012"),
    System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None),
    System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class _TeapotClass : ITeapot, INode
    {

    #region ITeapot Members

        #region Handle

        /// <summary>
        /// The interface pointer is the direct native return, wrapped by the runtime as HandleT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern HandleT Handle();

        #endregion

        #region Delete

        /// <summary>
        /// A one-byte bool is the only failure signal; PreserveSig stops any exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool Delete([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]INode p_node);

        #endregion

        #region Touch

        /// <summary>
        /// This is a void call with PreserveSig, so nothing about its outcome comes back to the
        /// caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Touch();

        #endregion

        #region SetLighting

        /// <summary>
        /// The flag crosses as a single byte in each direction, matching a one-byte native bool
        /// rather than the wider COM default.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetLighting([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]bool light);

        #endregion

        #region SetEnabled

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetEnabled([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]bool enabled);

        #endregion

        #region SetBGColor

        /// <summary>
        /// The colour list crosses as an interface pointer with null passed through as a null
        /// pointer; SetFGColor below matches it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetBGColor([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]IColorList p_bg);

        #endregion

        #region SetFGColor

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetFGColor([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]IColorList p_fg);

        #endregion

        #region SetTextColor

        /// <summary>
        /// Both colours go by value, and nothing is returned to check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetTextColor([System.Runtime.InteropServices.In]Color p_text, [System.Runtime.InteropServices.In]Color p_shadow);

        #endregion

        #region SetLayer

        /// <summary>
        /// The signed layer value is forwarded without a range check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetLayer([System.Runtime.InteropServices.In]int p_layer);

        #endregion

        #region SetIdentifier

        /// <summary>
        /// The identifier becomes a BSTR for the call only.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetIdentifier([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]string p_id);

        #endregion

        #endregion
    }
}
