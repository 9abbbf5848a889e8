/*
 * Declares native entry points for a socket-like object: creation with a deletion delegate,
 * deletion, getting and setting a name, sending UTF-16 text, and registering a Cdecl callback for
 * incoming messages.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// WebSocket class
    /// </summary>
    public class WebSocket
    {
        /// <summary>
        /// Gets the new_melviren_qt_WebSocket
        /// </summary>
        /// <param name="deletedDel">The deleted del</param>
        /// <returns>The intptr</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_WebSocket(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// Defines the delete_melviren_qt_WebSocket
        /// </summary>
        /// <param name="p">The p</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_WebSocket(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_WebSocket_getName(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebSocket_setName(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string name);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebSocket_send(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string message);

        /// <summary>
        /// The message arrives as a raw pointer rather than a marshaled string, so the handler must
        /// convert it during the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_WebSocket_messageEvent(IntPtr pMessage);

        /// <summary>
        /// The delegate must stay referenced for as long as messages can arrive, because the
        /// marshaler does not keep it alive.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_WebSocket_setMessageEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_WebSocket_messageEvent del);
    }
}
