namespace Melmedex.UI.Toolkit.QTC
{
    using Melmedex.UI.Toolkit.Base;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents a SystemTrayIcon for Melmedex.UI.Toolkit.QT.
    /// </summary>
    public class SystemTrayIcon 
    {
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_SystemTrayIcon(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr delete_melviren_qt_SystemTrayIcon(IntPtr p);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_SystemTrayIcon_setIcon(IntPtr p, IntPtr pIcon);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_SystemTrayIcon_getText(IntPtr p);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_SystemTrayIcon_setText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string title);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_SystemTrayIcon_getVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool visible);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_SystemTrayIcon_setVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)]bool visible);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_SystemTrayIcon_setContextMenu(IntPtr p, IntPtr contextMenu);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_SystemTrayIcon_showBalloonTip(IntPtr p, int timeOut,
             [MarshalAs(UnmanagedType.LPWStr)] string tipTittle,
             [MarshalAs(UnmanagedType.LPWStr)] string tipText,
             SystemTrayBalloonTipIcon tipIcon);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_SystemTrayIcon_setDoubleClickEventCallback(IntPtr p,
                                                            [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_SystemTrayIcon_doubleClickEvent del);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_SystemTrayIcon_setContextMenuOpeningEventCallback(IntPtr p,
                                                            [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_SystemTrayIcon_contextMenuOpeningEvent del);

        /// <summary>This delegate is internal for C library use.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_SystemTrayIcon_contextMenuOpeningEvent();
        /// <summary>This delegate is internal for C library use.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_SystemTrayIcon_doubleClickEvent(int globalX, int globalY);
    }
}
