namespace Melmedex.UI.Toolkit.QTC
{
    using System;
    using System.Runtime.InteropServices;
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.UI.Toolkit.Interfaces;

    /// <summary>
    /// Represents a TabControl.
    /// </summary>
    public class TabControl
    {
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_TabControl(out IntPtr melvirenCtrl,
            DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_TabControl(IntPtr p);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_TabControl_getTabAlignment(IntPtr p);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TabControl_setTabAlignment(IntPtr p, int alignment);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_TabControl_getSelectedIndex(IntPtr p);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TabControl_setSelectedIndex(IntPtr p, int index);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TabControl_addTab(IntPtr p, IntPtr tab);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TabControl_insertTab(IntPtr p, int index, IntPtr tab);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TabControl_removeTabAt(IntPtr p, int index);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TabControl_getTabRect(IntPtr p, int index, out Rectangle rect);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TabControl_setSelectionChangedEventCallback(IntPtr p,
                                                            [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_TabControl_selectionChangedEvent del);

        /// <summary>This delegate is internal for C library use.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_TabControl_selectionChangedEvent(int index);
    }
}
