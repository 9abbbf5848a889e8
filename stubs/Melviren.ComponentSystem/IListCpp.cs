// Stands in for the native component system's list interface, which Melmedex.UI.Graphics passes to the graphics engine.
using System.Runtime.InteropServices;

namespace Melviren.ComponentSystem
{
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IListCpp
  {
  }
}
