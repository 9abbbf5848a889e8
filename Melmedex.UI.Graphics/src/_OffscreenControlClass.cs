/*
 * Wraps a native COM object that is at once a control driven by event methods and an offscreen
 * rendering target with its own context, scene, export and save calls. Creating
 * _OffscreenControlClass activates the class registered under its GUID, and every extern member
 * forwards directly to it. The members follow two error conventions: PreserveSig members hand back
 * the raw native result, while SetConfiguration, SetPainter and Export have their HRESULT checked
 * by the runtime and throw on failure.
 */
namespace Melmedex.UI.Graphics
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    /// <summary>
    /// ClassInterfaceType.None exposes no class interface, so COM clients reach these members only
    /// through IOffscreenControl, IControl or IEventHandler.
    /// </summary>
    [ComImport, TypeLibType(2), ClassInterface(ClassInterfaceType.None), Guid("BD481469-C3C6-47C7-AF04-605FBFA1A964")]
    public class _OffscreenControlClass : IOffscreenControl, IControl, IEventHandler
    {
        /// <summary>
        /// Void under PreserveSig, so none of the context, resize or paint notifications return a
        /// status to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void OnCreateGLContext();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void OnDestroyGLContext();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void OnResizeGL([In] Size p_size);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void OnPaintGL();
        /// <summary>
        /// Each event method returns its native one-byte bool unchanged. I1 stops the marshaler
        /// from reading a four-byte value that would pull in unrelated bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnGotFocus();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnLostFocus();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseEnter();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseLeave();
        /// <summary>
        /// The modifier, button and position arguments are input-only, so nothing the native
        /// handler does to them reaches the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseDown([In] Modifier p_mod, [In] MouseButton p_but, [In] Pos p_pos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseUp([In] Modifier p_mod, [In] MouseButton p_but, [In] Pos p_pos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseMove([In] Modifier p_mod, [In] Pos p_pos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseWheel([In] Modifier p_mod, [In] Pos p_pos, [In] int p_delta);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnMouseDoubleClick([In] Modifier p_mod, [In] MouseButton p_but, [In] Pos p_pos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnKeyDown([In] Modifier p_mod, [In] Key p_key);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool OnKeyUp([In] Modifier p_mod, [In] Key p_key);
        /// <summary>
        /// Without PreserveSig the native method is called as returning an HRESULT, and a failure
        /// code is raised as a COMException. Errors here therefore surface as exceptions rather
        /// than as a result value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetConfiguration([In, MarshalAs(UnmanagedType.Interface)] IConfiguration config);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetPainter([In, MarshalAs(UnmanagedType.Interface)] IRefresh refresh);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IScene Scene();
        /// <summary>
        /// Export throws on a failing HRESULT like SetConfiguration, whereas Save below reports
        /// only through its bool, so the two need different error handling at the call site.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Export([In] ImageFormat p_format, [In, MarshalAs(UnmanagedType.BStr)] string p_string, [In] Size p_size);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool Update();
        /// <summary>
        /// The size argument goes in by value; the bool result is the native return byte, unchecked
        /// by the runtime.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool CreateContext([In] Size p_size);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool DestroyContext();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool Save([In, MarshalAs(UnmanagedType.BStr)] string p_file, [In] ImageFormat p_format);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool MakeCurrent();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)]
        public virtual extern bool DoneCurrent();
    }
}
