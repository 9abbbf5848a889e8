/*
 * Wraps a COM control object that is both an event sink and a scene host. The IEventHandler
 * members carry GL context creation and destruction, resize, paint, focus, mouse and key input to
 * the COM object. The IControl members configure it and drive rendering and export. All members
 * are extern runtime calls, and the class keeps no managed state. The event methods return their
 * results directly under PreserveSig, while SetConfiguration, SetPainter and Export turn a failing
 * HRESULT into an exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using LormeLix;

namespace Melmedex.UI.Graphics
{
    /// <summary>
    /// The class GUID drives creation with new, and with no class interface generated, COM sees
    /// only IControl and IEventHandler.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("cc0ffb24-ae8d-4676-b858-5395bb72e189")]
    [ClassInterface(ClassInterfaceType.None)]
    public class _ControlClass : IControl, IEventHandler
    {
        //////////////////////////////////////////////////////
        /// IEventHandler
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern void OnCreateGLContext();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern void OnDestroyGLContext();
        /// <summary>
        /// OnResizeGL names Melmedex.UI.Graphics.Size in full; inside this namespace Export's
        /// unqualified Size resolves to the same struct.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern void OnResizeGL([In] Melmedex.UI.Graphics.Size p_size);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern void OnPaintGL();
        /// <summary>
        /// Each bool result in these handlers crosses as a single byte (I1), so the native handler
        /// must return a one-byte bool, not a four-byte BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnGotFocus();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnLostFocus();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseEnter();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseLeave();
        /// <summary>
        /// Button events carry modifiers, button and position by value; OnMouseMove has no button,
        /// and OnMouseWheel adds an int wheel delta.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseDown([In] Modifier p_mod, [In]  MouseButton p_but, [In] Pos p_pos);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseUp([In] Modifier p_mod, [In] MouseButton p_but, [In] Pos p_pos);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseMove([In] Modifier p_mod, [In] Pos p_pos);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseWheel([In] Modifier p_mod, [In] Pos p_pos, [In] int p_delta);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseDoubleClick([In] Modifier p_mod, [In]  MouseButton p_but, [In] Pos p_pos);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnKeyDown([In] Modifier p_mod, [In]  Key p_key);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnKeyUp([In] Modifier p_mod, [In] Key p_key);


        ///////////////////////////////////////////////////////
        /// IControl

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetConfiguration([In,MarshalAs(UnmanagedType.Interface)] IConfiguration config);
        /// <summary>
        /// The painter is handed over as an IRefresh interface pointer, and without PreserveSig a
        /// failing HRESULT is raised as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetPainter([In][MarshalAs(UnmanagedType.Interface)] IRefresh refresh);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IScene Scene();
        /// <summary>
        /// Export passes the image format and output Size by value and the string as a BSTR;
        /// without PreserveSig any failing HRESULT surfaces as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Export([In] ImageFormat p_format, [In, MarshalAs(UnmanagedType.BStr)] String p_string, [In]  Size p_size);
        /// <summary>
        /// Update returns its result directly as a one-byte bool because of PreserveSig.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool Update();
    }
}
