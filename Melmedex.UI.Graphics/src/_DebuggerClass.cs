/*
 * Imports the COM debugger object that implements IDebugger. Constructing it with new creates the
 * object from the class GUID, and each property and method forwards to it with no managed state
 * kept. No member uses PreserveSig, so any failing HRESULT from the native side is raised as an
 * exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Melmedex.UI.Graphics
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("d00ef79d-1541-4efb-814d-ba543ef7e549")]
    [ClassInterface(ClassInterfaceType.None)]
    public class _DebuggerClass : IDebugger
    {
        /// <summary>
        /// Each enabled flag is read through a getter that marshals the bool as one byte (I1).
        /// </summary>
        public virtual extern bool IsTraceEnabled
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I1)]
            get;
        }
        public virtual extern bool IsOutEnabled
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I1)]
            get;
        }
        public virtual extern bool IsErrEnabled
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I1)]
            get;
        }
        public virtual extern bool IsLogEnabled
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.I1)]
            get;
        }


        /// <summary>
        /// The text goes across as a BSTR, and the handle comes back through an out IntPtr as a raw
        /// pointer value, which the runtime neither tracks nor frees.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void TraceBegin([In, MarshalAs(UnmanagedType.BStr)] string p_str, out IntPtr p_handle);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void TraceEnd(IntPtr p_handle);
        /// <summary>
        /// The Debug methods all take a single BSTR string and return nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void DebugOut([In, MarshalAs(UnmanagedType.BStr)] string p_str);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void DebugErr([In, MarshalAs(UnmanagedType.BStr)] string p_str);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void DebugLog([In, MarshalAs(UnmanagedType.BStr)] string p_str);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void DebugAssert([In, MarshalAs(UnmanagedType.BStr)] string p_str);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void DebugNotImp([In, MarshalAs(UnmanagedType.BStr)] string p_str);
    }
}
