/*
 * Wraps a creatable COM scene object that both produces content and holds view-wide settings.
 * Constructing the class asks COM for the object registered under its GUID. The Create methods
 * return interface pointers to new images, a teapot, a shadow plane, a triad, charts, a
 * correlation matrix and a legend, which callers configure through their own interfaces. Those
 * that also implement INode, as the teapot, triad and shadow plane wrappers do, can later be
 * passed to Delete. The methods fall into two marshaling groups: the Create methods and
 * SetBackground raise an exception on a failing native status, while the rest keep the native
 * signature and report, if at all, through a bool.
 */
namespace Melmedex.UI.Graphics
{

    /// <summary>
    /// The GUID ties this wrapper to one registered COM class, and GUID parsing ignores letter
    /// case. ClassInterfaceType.None exposes the object through IScene rather than through a
    /// generated class interface.
    /// </summary>
    [System.Runtime.InteropServices.ComImport,
    System.Runtime.InteropServices.Guid("0D8CE96F-6D90-4901-9Ce2-6de99007E3Ee"), 
    System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None), 
    System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class _SceneClass : IScene
    {

        #region IScene Members

        #region Handle

        /// <summary>
        /// Because of PreserveSig, the interface pointer is the native method's direct return value
        /// rather than an out parameter behind a status code; the runtime wraps it as HandleT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern HandleT Handle();

        #endregion

        #region Delete

        /// <summary>
        /// Passes the node's interface pointer to the native object and returns its one-byte
        /// result; with PreserveSig a failure shows up only as false, never as an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool Delete([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] INode p_handle);

        #endregion

        #region Dispose

        /// <summary>
        /// This is a void PreserveSig call, so a native failure goes unnoticed. The managed wrapper
        /// keeps its own COM reference after the call; releasing that reference is a separate step,
        /// left to Marshal.ReleaseComObject or to the garbage collector.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Dispose();

        #endregion

        #region CreateImage

        /// <summary>
        /// Unlike the members above, this one lacks PreserveSig. The runtime therefore expects an
        /// HRESULT, throws on a failing one, and takes the returned IImage from the hidden trailing
        /// out parameter. Adding PreserveSig would change the native signature the call assumes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern IImage CreateImage();

        #endregion

        #region CreateTeapot

        /// <summary>
        /// Follows the same exception-on-failure convention as CreateImage, with the pointer from
        /// the trailing out parameter wrapped as ITeapot.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ITeapot CreateTeapot();

        #endregion

        #region CreateShadowPlane

        /// <summary>
        /// Likewise throws on failure; the result is typed IShadowPlane, which the shadow plane
        /// wrapper implements along with INodeList and INode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern IShadowPlane CreateShadowPlane();

        #endregion

        #region CreateTriad

        /// <summary>
        /// Uses the same convention, and the result is wrapped as ITriad.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ITriad CreateTriad();

        #endregion

        #region CreatePieChart

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern IChartPie CreatePieChart();

        #endregion

        #region CreateChartXY

        /// <summary>
        /// The XY and XYZ chart creators return distinct interface types, so each kind is
        /// configured through its own interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern IChartXY CreateChartXY();

        #endregion

        #region CreateChartXYZ

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern IChartXYZ CreateChartXYZ();

        #endregion

        #region CreateChartSpider

        /// <summary>
        /// CreateChartSpider and CreateChartPCP both return IChartMultiAxis, so the type alone does
        /// not tell a caller which kind it holds; the reference has to be kept together with the
        /// knowledge of which call produced it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern IChartMultiAxis CreateChartSpider();

        #endregion

        #region CreateChartPCP

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern IChartMultiAxis CreateChartPCP();

        #endregion

        #region CreateCorrelationMatrix

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ICorrelationMatrix CreateCorrelationMatrix();

        #endregion

        #region CreateLegend

        /// <summary>
        /// This is the last of the Create methods; like the others it throws on a failing native
        /// status instead of returning null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern ILegend CreateLegend();

        #endregion

        #region SetBackground

        /// <summary>
        /// SetBackground also lacks PreserveSig, so unlike the other setters a rejected colour
        /// surfaces as an exception rather than being ignored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetBackground([System.Runtime.InteropServices.In]Color p_color);

        #endregion

        #region SetViewpoint

        /// <summary>
        /// Returns to PreserveSig: the Viewpoint value goes in by value, and a one-byte bool says
        /// whether the native object accepted it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetViewpoint([System.Runtime.InteropServices.In]Viewpoint p_viepoint);

        #endregion

        #region SetModelView

        /// <summary>
        /// The model view travels as a BSTR, which the marshaler allocates for the call and frees
        /// afterwards; a null string becomes a null BSTR. Acceptance comes back as a one-byte bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public virtual extern bool SetModelView([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]string p_modelView);

        #endregion

        #region SetController

        /// <summary>
        /// The controller crosses as an interface pointer. A managed implementation is exposed to
        /// native code through a COM-callable wrapper, which stays alive while native code holds a
        /// reference to it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetController([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]ISceneController p_controller);

        #endregion

        #region SetNumberFormat

        /// <summary>
        /// The decimal separator and the significant-figure count go in with default marshaling.
        /// The count is a signed int, so zero or negative values are not blocked on this side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetNumberFormat([System.Runtime.InteropServices.In]char p_decimalSep, [System.Runtime.InteropServices.In]int p_sigFigures);

        #endregion

        #endregion
    }
}
