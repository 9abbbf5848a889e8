namespace Melmedex.UI.Toolkit.QTC
{
    using Melmedex.UI.Toolkit.Base;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This provides 1-d of splitter.
    /// </summary>
    public class Splitter
    {
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_Splitter(out IntPtr melvirenCtrl,
                                              DisposableObject.melviren_qt_DisposableObject_deleted deletedDel,
                                              [MarshalAs(UnmanagedType.I1)] bool isVertical);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_Splitter(IntPtr p);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Splitter_setPanel1(IntPtr p, IntPtr child, [MarshalAs(UnmanagedType.I1)] bool panelFixed);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Splitter_setPanel2(IntPtr p, IntPtr child, [MarshalAs(UnmanagedType.I1)] bool panelFixed);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Splitter_setSplitPercent(IntPtr p, float percent);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern float melviren_qt_Splitter_getSplitPercent(IntPtr p);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_Splitter_getBorderStyle(IntPtr p);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Splitter_setBorderStyle(IntPtr p, BorderStyle style);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Splitter_getPanel1Collapsed(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool collapsed);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Splitter_setPanel1Collapsed(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool collapsed);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Splitter_getPanel2Collapsed(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool collapsed);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Splitter_setPanel2Collapsed(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool collapsed);

        /// <summary>
        /// This method is internal for C library use.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Splitter_setSplitterMovingEventCallback(IntPtr p,
                                                                                 [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_Splitter_splitterMoving del);

        /// <summary>
        /// This delegate is internal for C library use.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_Splitter_splitterMoving(int position, int index);
    }
}
