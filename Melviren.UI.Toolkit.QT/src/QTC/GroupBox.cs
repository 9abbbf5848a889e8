using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{

/// <summary>
/// Native group box. Deletion is reported through deletedDel, and the second handle comes back
/// through melvirenCtrl.
/// </summary>
public class GroupBox
{

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr new_melviren_qt_GroupBox(
       out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr delete_melviren_qt_GroupBox(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_GroupBox_getText(IntPtr p);

   /// <summary>
   /// The title is marshalled as a UTF-16 string.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_GroupBox_setText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string title);

}

}
