/*
 * Declares managed classes that stand for unmanaged COM-style objects. Each class derives from its
 * generated _…Class base and carries its own Guid. Every class follows one pattern: its static
 * constructor registers a private callback with ExtensibleClassFactory. When the class is
 * instantiated from managed code, the runtime calls that callback to get the unmanaged object,
 * which MiniCom.MelvirenCoCreateInstance creates from the class's type. Because registration sits
 * in the static constructor, it happens once per class and before any instance exists;
 * Construct.ColorList and the Diagnostics singleton reach this path through new ColorList() and
 * new Debugger().
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.Utilities;

namespace Melmedex.UI.Graphics
{
  /// <summary>
  /// The Guid attribute fixes the class identifier that interop reports for this managed type.
  /// Treat it as identity rather than data: keep each value in this file distinct and unchanged.
  /// </summary>
  [Guid("cc0ffb24-ae8d-4676-b858-5395bb72e189")]
  public class Control : _ControlClass
  {
    /// <summary>
    /// Runs once, before the first instance is created or a static member is used. This is the only
    /// place where ExtensibleClassFactory accepts the callback: registering from any other method,
    /// or a second time for the same class, is rejected by the runtime.
    /// </summary>
    static Control()
    {
            // Without this registration the runtime would create the unmanaged part by its default
            // COM activation for the base class, not through MiniCom.
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    /// <summary>
    /// The runtime calls this each time a Control is constructed in managed code, and uses the
    /// returned pointer as the unmanaged object behind the new managed instance.
    /// </summary>
    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            // The type argument is the only input that differs between the classes in this file. A
            // class copied from another that kept the old type would hand back the other class's
            // object.
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(Control), IntPtr.Zero);
    }

  }

  /// <summary>
  /// Same registration pattern as Control; only the Guid, the base class and the type passed to
  /// MiniCom differ.
  /// </summary>
  [Guid("bd481469-c3c6-47c7-af04-605fbfa1a964")]
  public class OffscreenControl : _OffscreenControlClass
  {
    static OffscreenControl()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(OffscreenControl), IntPtr.Zero);
    }

  }

  [Guid("0d8ce96f-6d90-4901-9ce2-6de99007e3ee")]
  public class Scene : _SceneClass
  {
    static Scene()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(Scene), IntPtr.Zero);
    }

  }

  /// <summary>
  /// Same pattern; the static constructor must stay the place of registration, even if instance
  /// members are added to this class later.
  /// </summary>
  [Guid("bedd133a-d84c-4ae7-b0c2-4ae773578012")]
  public class Teapot : _TeapotClass
  {
    static Teapot()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(Teapot), IntPtr.Zero);
    }

  }

  [Guid("fd1c3d17-9698-4dcb-8b11-4f0bbb780e62")]
  public class Image : _ImageClass
  {
    static Image()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(Image), IntPtr.Zero);
    }

  }

  [Guid("586d3454-7bde-41bc-ac40-7757497c0546")]
  public class ShadowPlane : _ShadowPlaneClass
  {
    static ShadowPlane()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(ShadowPlane), IntPtr.Zero);
    }

  }

  [Guid("152d0ec4-fb8b-44df-976f-38cdbfffd624")]
  public class Viewport : _ViewportClass
  {
    static Viewport()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(Viewport), IntPtr.Zero);
    }

  }

  [Guid("f7a66554-34cf-48d1-9833-7028d5181619")]
  public class PieChart : _PieChartClass
  {
    static PieChart()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(PieChart), IntPtr.Zero);
    }

  }

  /// <summary>
  /// The Construct.ColorList overloads create instances with new ColorList() and fill them through
  /// IColorList.Add. The first such call therefore runs this static constructor before the callback
  /// below is needed.
  /// </summary>
  [Guid("28d4e497-2a28-4033-ae28-cb5ea82d01d6")]
  public class ColorList : _ColorListClass
  {
    static ColorList()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            // Every list that Construct builds, including the one-, two- and three-colour
            // overloads, goes through this callback once per list.
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(ColorList), IntPtr.Zero);
    }

  }

  [Guid("a2101da8-b0af-4ef6-9f27-f7254dade395")]
  public class Legend : _LegendClass
  {
    static Legend()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(Legend), IntPtr.Zero);
    }

  }

  [Guid("c97e9f42-f1d4-450d-b286-d1a36db6308a")]
  public class ChartXY : _ChartXYClass
  {
    static ChartXY()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(ChartXY), IntPtr.Zero);
    }

  }

  [Guid("73e30e98-e3d0-4e06-b77b-2d8470aec9d1")]
  public class ChartXYZ : _ChartXYZClass
  {
    static ChartXYZ()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(ChartXYZ), IntPtr.Zero);
    }

  }

  /// <summary>
  /// The continuous and discrete axis classes register separately; each has its own callback and
  /// type argument.
  /// </summary>
  [Guid("35ef4fb0-de65-4758-8ed5-4c7273528ed9")]
  public class AxisContinuous : _AxisContinuousClass
  {
    static AxisContinuous()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(AxisContinuous), IntPtr.Zero);
    }

  }

  [Guid("9c0e0775-843e-4a58-adc6-2c0e3e2a63c0")]
  public class AxisDiscrete : _AxisDiscreteClass
  {
    static AxisDiscrete()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(AxisDiscrete), IntPtr.Zero);
    }

  }

  [Guid("4ce91acc-173d-4afe-899f-9ab53eeefc8c")]
  public class Variable : _VariableClass
  {
    static Variable()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(Variable), IntPtr.Zero);
    }

  }

  /// <summary>
  /// VariableXY and VariableXYZ follow the same pattern as Variable, each passing its own type to
  /// MiniCom.
  /// </summary>
  [Guid("023a58fd-7671-4f64-b502-4800231fa292")]
  public class VariableXY : _VariableXYClass
  {
    static VariableXY()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(VariableXY), IntPtr.Zero);
    }

  }

  [Guid("8033cad0-e756-4cd4-b036-ba4846dc5ec1")]
  public class VariableXYZ : _VariableXYZClass
  {
    static VariableXYZ()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(VariableXYZ), IntPtr.Zero);
    }

  }

  [Guid("826d2845-66ad-48b1-bf6e-6af39a4d9dfa")]
  public class RenderStyle : _RenderStyleClass
  {
    static RenderStyle()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(RenderStyle), IntPtr.Zero);
    }

  }

  [Guid("5bec8778-6d14-4305-ad1d-27fa39547c40")]
  public class VariableRenderStyle : _VariableRenderStyleClass
  {
    static VariableRenderStyle()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(VariableRenderStyle), IntPtr.Zero);
    }

  }

  [Guid("3fd7503d-726e-4ec9-9eab-cc62193a1ced")]
  public class CorrelationMatrix : _CorrelationMatrixClass
  {
    static CorrelationMatrix()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(CorrelationMatrix), IntPtr.Zero);
    }

  }

  [Guid("e9ff7342-7e07-4da0-89a9-da217218e155")]
  public class Triad : _TriadClass
  {
    static Triad()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(Triad), IntPtr.Zero);
    }

  }

  [Guid("d560eaa6-fec0-46d9-8e5b-220b783bfccb")]
  public class ChartSpider : _ChartSpiderClass
  {
    static ChartSpider()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(ChartSpider), IntPtr.Zero);
    }

  }

  [Guid("6ee16086-a963-49dd-af73-f68983985ce3")]
  public class ChartPCP : _ChartPCPClass
  {
    static ChartPCP()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(ChartPCP), IntPtr.Zero);
    }

  }

  /// <summary>
  /// The static constructor of Diagnostics builds its singleton, and that constructor calls new
  /// Debugger(). This registration therefore runs during type initialization of Diagnostics, and an
  /// exception here surfaces as a TypeInitializationException on the first Diagnostics call.
  /// </summary>
  [Guid("d00ef79d-1541-4efb-814d-ba543ef7e549")]
  public class Debugger : _DebuggerClass
  {
    static Debugger()
    {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ClassFactoryCreateObjectDelegate);
    }

    private static IntPtr ClassFactoryCreateObjectDelegate(IntPtr aggr)
    {
            // Diagnostics queries the object returned here for IsOutEnabled, IsErrEnabled,
            // IsLogEnabled and IsTraceEnabled. It keeps it as the single IDebugger behind its out,
            // error, log and trace fields; a flag that reads false leaves the matching field null,
            // and that output is dropped.
            return Melviren.ComponentSystem.Interop.MiniCom.MelvirenCoCreateInstance(typeof(Debugger), IntPtr.Zero);
    }

  }

}
