/*
 * Declares the native calls for a file dialog that can be set up for opening or saving. A caller
 * creates it, configures it with the put_ calls and AddFilter, shows it against a parent window
 * handle, then reads the chosen file or files and the filter index. Unlike the controls, creation
 * takes no deletion callback, and the handle is released through delete_melviren_qt_FileDialog.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{

public class FileDialog
{

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr new_melviren_qt_FileDialog();

   [DllImport("Melviren.QT.dll")]
   public static extern void delete_melviren_qt_FileDialog(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_FileDialog_get_SelectedFile(IntPtr p);

   /// <summary>
   /// Returns a DialogResult; pWin is the native handle of the owning window.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern DialogResult melviren_qt_FileDialog_show(IntPtr p, IntPtr pWin);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_FileDialog_put_ForSave(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool forSave);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_FileDialog_put_OverwritePrompt(
       IntPtr p, [MarshalAs(UnmanagedType.I1)] bool overwritePrompt);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_FileDialog_put_InitialDirectory(
       IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string dir);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_FileDialog_put_Title(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string title);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_FileDialog_AddFilter(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string filter);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_FileDialog_put_FilterIndex(IntPtr p, int filterIndex);

   [DllImport("Melviren.QT.dll")]
   public static extern int melviren_qt_FileDialog_getFilterIndex(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_FileDialog_put_MultiSelect(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool multiSelect);

   /// <summary>
   /// The selection comes back as a raw IntPtr with no managed marshaling applied.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_FileDialog_get_SelectedFiles(IntPtr p);

}

}
