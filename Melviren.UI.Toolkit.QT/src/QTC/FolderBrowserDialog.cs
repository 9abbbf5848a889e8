/*
 * Declares the native calls for choosing a folder: create it with a deletion callback, set the
 * starting folder, show it against a parent handle, read the chosen path as a raw pointer, then
 * delete it.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{

public class FolderBrowserDialog
{

   /// <summary>
   /// Unlike Dialog, no second handle comes back through an out parameter.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr new_melviren_qt_FolderBrowserDialog(
       DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

   [DllImport("Melviren.QT.dll")]
   public static extern void delete_melviren_qt_FolderBrowserDialog(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_FolderBrowserDialog_getSelectedPath(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_FolderBrowserDialog_setInitialFolder(
       IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string dir);

   [DllImport("Melviren.QT.dll")]
   public static extern Melmedex.UI.Toolkit.QT.QtDialogCode melviren_qt_FolderBrowserDialog_showDialog(IntPtr p, IntPtr pParent);

}

}
