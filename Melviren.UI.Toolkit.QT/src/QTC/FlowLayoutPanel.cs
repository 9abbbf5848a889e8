using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{

/// <summary>
/// Native flow layout panel. Like the other controls, it returns a second handle through
/// melvirenCtrl and reports deletion through deletedDel.
/// </summary>
public class FlowLayoutPanel
{

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr new_melviren_qt_FlowLayoutPanel(out IntPtr melvirenCtrl,
       DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

   [DllImport("Melviren.QT.dll")]
   public static extern void delete_melviren_qt_FlowLayoutPanel(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_FlowLayoutPanel_addControl(IntPtr p, IntPtr child);

   /// <summary>
   /// FlowDirection crosses the boundary as its underlying integer, so its values must match the
   /// native enum.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern FlowDirection melviren_qt_FlowLayoutPanel_getFlowDirection(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_FlowLayoutPanel_setFlowDirection(IntPtr p, FlowDirection direction);

}

}
