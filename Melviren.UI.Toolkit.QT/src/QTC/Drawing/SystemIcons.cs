/*
 * Declares the P/Invoke factory functions for four native standard icons: information, error,
 * warning and question. Each one takes a deleted-callback delegate and returns a native handle. No
 * delete entry point is declared here.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC.Drawing
{
    public class SystemIcons
    {
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_InformationIcon")]
        public static extern System.IntPtr new_melviren_qt_InformationIcon(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_ErrorIcon")]
        public static extern System.IntPtr new_melviren_qt_ErrorIcon(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_WarningIcon")]
        public static extern System.IntPtr new_melviren_qt_WarningIcon(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_QuestionIcon")]
        public static extern System.IntPtr new_melviren_qt_QuestionIcon(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
    }
}
