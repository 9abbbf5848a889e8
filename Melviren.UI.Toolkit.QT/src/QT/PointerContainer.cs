/*
 * Pairs a native Qt widget pointer with a control object that the native library creates for it.
 * FromQWidget builds both in one step, while the settable properties let callers fill them
 * directly.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QT
{
  public class PointerContainer
  {
    public IntPtr Pointer { get; set; }
    public IntPtr MelvirenCtrlPointer { get; set; }

    public static PointerContainer FromQWidget(IntPtr qWidget)
    {
      return new PointerContainer()
      {
        Pointer = qWidget,
        MelvirenCtrlPointer = NativeMethods.new_melviren_qt_controlObject(qWidget)
      };
    }
    
    private static class NativeMethods
    {
      [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_controlObject")]
      public static extern IntPtr new_melviren_qt_controlObject(IntPtr qWidget);
    }
  }
}
