/*
 * Wraps a creatable COM shadow plane that is both a scene node and a container of nodes. The first
 * group of methods matches in shape those of the teapot and triad wrappers: it sets lighting,
 * enabled state, colours, layer and identifier. These keep the native signature, so results arrive
 * as one-byte bools or not at all. The second group adds, removes and clears child nodes and
 * places the plane from a position, a normal and a light position. This group lacks PreserveSig,
 * so native failures raise exceptions. The scene's CreateShadowPlane returns the same IShadowPlane
 * interface.
 */
namespace Melmedex.UI.Graphics
{

    /// <summary>
    /// The class implements three interfaces and has no class interface, so COM reaches the object
    /// through IShadowPlane, INodeList or INode. Casting the wrapper from one of these interfaces
    /// to another performs a QueryInterface on the native object.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.Guid("586D3454-7bDE-41bc-AC40-7757497c0546"),
    System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None),
    System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class _ShadowPlaneClass : IShadowPlane, INodeList, INode
    {

    #region IShadowPlane Members

        #region Handle

        /// <summary>
        /// PreserveSig makes the interface pointer the direct native return, which the runtime
        /// wraps as HandleT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern HandleT Handle();

        #endregion

        #region Delete

        /// <summary>
        /// The node goes in as an interface pointer and a one-byte bool comes back; a failure shows
        /// up only as false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool Delete([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]INode p_node);

        #endregion

        #region Touch

        /// <summary>
        /// Takes no arguments and returns nothing, and with PreserveSig no status is checked, so
        /// the effect of the call cannot be observed from here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Touch();

        #endregion

        #region SetLighting

        /// <summary>
        /// The flag crosses as one byte in each direction, and the returned bool is the only sign
        /// of whether the native object accepted the change.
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
        /// The colour list is passed as an interface pointer, with null sent as a null pointer, and
        /// the result is a one-byte success flag; SetFGColor below works the same way.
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
        /// Two Color values go in by value; nothing is returned, so a rejected colour is not
        /// reported.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetTextColor([System.Runtime.InteropServices.In]Color p_text, [System.Runtime.InteropServices.In]Color p_shadow);

        #endregion

        #region SetLayer

        /// <summary>
        /// The layer is a signed int, and negative values reach the native side unchecked.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetLayer([System.Runtime.InteropServices.In]int p_layer);

        #endregion

        #region SetIdentifier

        /// <summary>
        /// The identifier is marshaled as a BSTR that lives only for the duration of the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetIdentifier([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]string p_id);

        #endregion

        #endregion

    #region INodeList Members

        #region Add

        /// <summary>
        /// From here on there is no PreserveSig: the runtime expects an HRESULT and throws if it
        /// signals failure. A null node is sent as a null pointer, and the native side decides
        /// whether to accept it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Add([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]INode node);

        #endregion

        #region Remove

        /// <summary>
        /// Uses the same exception-on-failure marshaling as Add.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Remove([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]INode node);

        #endregion

        #region Clear

        /// <summary>
        /// Takes no arguments; unlike Touch, a failing native status here raises an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Clear();

        #endregion

        #region SetLocation

        /// <summary>
        /// All three parameters are Vector3 passed by value, so swapping pos, normal and lightPos
        /// still compiles; the order must match the native parameter order exactly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetLocation([System.Runtime.InteropServices.In]Vector3 pos, [System.Runtime.InteropServices.In]Vector3 normal, [System.Runtime.InteropServices.In]Vector3 lightPos);

        #endregion

        #endregion
    }
}
