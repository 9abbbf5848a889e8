namespace Melmedex.UI.Toolkit.QTC
{
    using System;
    using System.Runtime.InteropServices;
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.UI.Toolkit.Drawing;

    /// <summary>
    /// This provides a very basic text box control. It should support frame, Password, Alignment.
    /// </summary>
    public class TextBox
    {
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_TextBox(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_TextBox(IntPtr p);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_TextBox_get_Text(IntPtr p);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TextBox_put_Text(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string text);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_TextBox_getAlignment(IntPtr p);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TextBox_setAlignment(IntPtr p, int alignment);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TextBox_getFrameShown(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool frameShown);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TextBox_setFrameShown(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool frameShown);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TextBox_getPasswordMask(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool passwordMask);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TextBox_setPasswordMask(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool passwordMask);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TextBox_selectAll(IntPtr p);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TextBox_setTextChangedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_TextBox_textChangedEvent del);
        /// <summary>This method is internal for C library use.</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TextBox_setTextFinalizedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_TextBox_textFinalizedEvent del);

        /// <summary>This delegate is internal for C library use.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_TextBox_textChangedEvent(IntPtr text);
        /// <summary>This delegate is internal for C library use.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_TextBox_textFinalizedEvent(IntPtr text);
    }
}
