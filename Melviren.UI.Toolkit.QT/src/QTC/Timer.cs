namespace Melmedex.UI.Toolkit.QTC
{
    using Melmedex.UI.Toolkit.Base;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents a timer.
    /// </summary>
    public class Timer 
    {
        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_Timer(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_Timer(IntPtr p);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool melviren_qt_Timer_isActive(IntPtr p);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Timer_start(IntPtr p);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Timer_stop(IntPtr p);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Timer_setInterval(IntPtr p, int interval);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_Timer_getInterval(IntPtr p);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Timer_setTickEventCallback(IntPtr p, 
                                                    [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_Timer_onTick del);

        /// <summary>
        /// This delegate is internal for C library use.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_Timer_onTick();

    }
}
