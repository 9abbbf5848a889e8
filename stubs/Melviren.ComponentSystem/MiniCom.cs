// Stands in for the native component system (MiniCom) that creates the native graphics engine's
// objects. The engine is a renderer that is not here: its stand-in (GraphicsEngine) has a class, under
// the same class id, for each class that is called; every other class is reported as not registered.
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Melviren.ComponentSystem.Interop
{
  public static class MiniCom
  {
    const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

    public static IntPtr MelvirenCoCreateInstance(Type type, IntPtr outer)
    {
      foreach (Type engineClass in Assembly.Load("GraphicsEngine").GetExportedTypes())
        if (engineClass.GUID == type.GUID)
          return Marshal.GetIUnknownForObject(Activator.CreateInstance(engineClass));
      throw new COMException("No native component is registered for " + type.FullName + " (" + type.GUID + ")", REGDB_E_CLASSNOTREG);
    }
  }
}
