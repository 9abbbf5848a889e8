using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Melmedex.UI.Graphics
{
    /// <summary>
    ///  COM object exposed to debugger to collect messages and other developer visable registration operations.
    /// </summary>
    [ComVisible(true)]
    [Guid("20F72702-ED4F-4760-8EF7-1C740E4C9A49")]
    public interface IDebugger
    {
        /// <summary>
        ///  Indicates if trace is enabled, must be checked before calling TraceBegin
        /// </summary>
        [ComVisible(true)]
        bool IsTraceEnabled
        {
            // Callers read this before TraceBegin so no string is built or marshalled as a BStr
            // when tracing is off.
            get;
        }

        /// <summary>
        /// Indicates if output messages are emitted. The information is usually notification of minor priority.
        /// </summary>
        [ComVisible(true)]
        bool IsOutEnabled
        {
            // Checking this before DebugOut avoids building a message that would be dropped.
            get;
        }

        /// <summary>
        /// Indicates if error messages are emitted. Error messages are usually priority messages that indicate a failure of some sort.
        /// </summary>
        [ComVisible(true)]
        bool IsErrEnabled
        {
            // Checking this before DebugErr avoids building a message that would be dropped.
            get;
        }

        /// <summary>
        /// Indicates if log messages are emitted. Log are usually very big messages that can be ignored sometimes.
        /// </summary>
        [ComVisible(true)]
        bool IsLogEnabled
        {
            // Log messages can be large, so checking this first saves formatting and copying them
            // to a BStr for nothing.
            get;
        }


        /// <summary>
        /// End the current trace.
        /// </summary>
        /// <param name="p_handle">Opaque transfer handle returned by TraceBegin.</param>
        [ComVisible(true)]
        void TraceEnd(IntPtr p_handle);


        /// <summary>
        /// Begin a trace. Might be more efficient then performing a concatonate to generate the string for the other log operations. This call must be followed by a corresponding TraceEnd call.
        /// </summary>
        /// <param name="p_str">String to place in context</param>
        /// <param name="p_handle">Opaque transfer handle so trace context can always be deleted. Also used to aggregate child trace messages.</param>
        [ComVisible(true)]
        void TraceBegin([MarshalAs(UnmanagedType.BStr)] string p_str, out IntPtr p_handle);



        /// <summary>
        /// Output a string of characters. Flags tell level to perform.
        /// </summary>
        [ComVisible(true)]
        void DebugOut([MarshalAs(UnmanagedType.BStr)] string p_str);

        /// <summary>
        /// Output a string of characters. Flags tell level to perform.
        /// </summary>
        [ComVisible(true)]
        void DebugErr([MarshalAs(UnmanagedType.BStr)] string p_str);
        /// <summary>
        /// Output a string of characters. Flags tell level to perform.
        /// </summary>
        [ComVisible(true)]
        void DebugLog([MarshalAs(UnmanagedType.BStr)] string p_str);
        /// <summary>
        /// Output a string of characters. Flags tell level to perform.
        /// </summary>
        [ComVisible(true)]
        void DebugAssert([MarshalAs(UnmanagedType.BStr)] string p_str);
        /// <summary>
        /// Output a string of characters. Flags tell level to perform.
        /// </summary>
        [ComVisible(true)]
        void DebugNotImp([MarshalAs(UnmanagedType.BStr)] string p_str);
    }
}
