/*
 * Wraps a creatable COM triad object that works as one scene node. It has the same members as the
 * teapot wrapper: handle, delete, touch, lighting, enabled state, colour lists, text colours,
 * layer and identifier. The runtime forwards each of them to the native object created under this
 * class's GUID. All methods keep the native signature, so callers learn of failures only from the
 * bool-returning setters and never from exceptions. The scene's CreateTriad returns the same
 * ITriad interface.
 */
namespace Melmedex.UI.Graphics
{

    /// <summary>
    /// With no class interface, COM sees the object through ITriad or INode, and casting the
    /// wrapper between them performs a QueryInterface on the native object.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.Guid("E9FF7342-7E07-4da0-89a9-da217218E155"), 
    System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None), 
    System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class _TriadClass : ITriad, INode
    {

        #region ITriad Members

        #region Handle

        /// <summary>
        /// PreserveSig returns the interface pointer directly, wrapped as HandleT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern HandleT Handle();

        #endregion

        #region Delete

        /// <summary>
        /// Sends the node pointer and returns a one-byte result; false is the only sign of failure.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool Delete([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]INode p_node);

        #endregion

        #region Touch

        /// <summary>
        /// Passes no data and reports nothing back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Touch();

        #endregion

        #region SetLighting

        /// <summary>
        /// The flag uses one-byte marshaling in both directions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetLighting([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]bool light);

        #endregion

        #region SetEnabled

        /// <summary>
        /// Enabling or disabling returns a one-byte bool that is the only confirmation of the
        /// change.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetEnabled([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]bool enabled);

        #endregion

        #region SetBGColor

        /// <summary>
        /// The colour list is passed as an interface pointer, and the result is a one-byte flag;
        /// SetFGColor mirrors this.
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
        /// Two Color values are passed by value with default marshaling and no result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetTextColor([System.Runtime.InteropServices.In]Color p_text, [System.Runtime.InteropServices.In]Color p_shadow);

        #endregion

        #region SetLayer

        /// <summary>
        /// The layer is a signed int forwarded unchecked.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetLayer([System.Runtime.InteropServices.In]int p_layer);

        #endregion

        #region SetIdentifier

        /// <summary>
        /// The identifier is marshaled as a BSTR allocated and freed around the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetIdentifier([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]string p_id);

        #endregion

        #endregion
    }
}
