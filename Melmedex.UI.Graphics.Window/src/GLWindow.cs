using Melmedex.UI.Toolkit;
using Melmedex.UI.Graphics;
using System.Runtime.InteropServices;
using MouseButton = Melmedex.UI.Graphics.MouseButton;

namespace Melmedex.UI.Graphics.Window
{
  /// <summary>
  /// A component used for embedding an Graphics Control in a native Window
  /// </summary>
  public class GLWindow : GLControl, IRefresh
  {
    private IControl _control;
    private IScene _lockable;
    private IEventHandler _eventHandler;
    private bool _validGl;

    /// <summary>
    /// The Graphics Control to be used
    /// </summary>
    public GLWindow(IConfiguration config)
    {
      // The context lock is held for the whole setup, so the engine creates its GL state while
      // this window's context is current.
      using ( GetContextLock() ) {
        _control = new Control();
        _eventHandler = _control;

        // Configuration and painter are set before OnCreateGLContext so the engine has both when
        // it builds its context.
        _control.SetConfiguration(config);
        _control.SetPainter(this);
        _eventHandler.OnCreateGLContext();
        // The scene object is kept once and used as the monitor for every later call into the
        // engine, so rendering, input and export never overlap.
        _lockable = _control.Scene();
      }
    }

    public IScene Scene
    {
      get { return _control.Scene(); }
    }

    /// <summary>
    /// Captures an image of the scene and save it to a file in the specified format.
    /// </summary>
    /// <param name="format">The image format of the saved picture file.</param>
    /// <param name="file">The absolute path to the picture file where to save the picture</param>
    /// <param name="size">The size in pixels of the picture to save.</param>
    /// <returns>bool - reports whether the print was successful.</returns>
    public bool Print(ImageFormat format, string file, Size size)
    {
      // The scene lock is taken before the context lock; any other path that takes both should use
      // the same order.
      lock (_lockable)
      {
        using ( GetContextLock() )
        {
          try {
            // Only a COMException from the engine turns into a false result; any other exception
            // reaches the caller.
            _control.Export(format, file, size);
            return true;
          }
          catch ( COMException )
          {}
        }
      }
      return false;
    }

    /// <summary>
    /// The engine context was already created in the constructor, so this only records that GL is
    /// available.
    /// </summary>
    protected override void OnCreateGLContext()
    {
      // Instead of calling control create here, we do an in place initialization
      // since this class does not support a default constructor.
      _validGl = true;
      return;
    }

    protected override void OnDestroyGLContext()
    {
      // The engine is told first, then both references are dropped; no handler below may run after
      // this point.
      _eventHandler.OnDestroyGLContext();
      _eventHandler = null;
      _control = null;
    }

    protected override void OnResizeGL(SizeChangedEventArgs args)
    {
      lock (_lockable)
      {
        // The engine takes an unsigned size, so the width and height are copied into its own
        // struct.
        Size size = new Size();
        size.height = (uint)args.Height;
        size.width = (uint)args.Width;
        _eventHandler.OnResizeGL(size);
      }
    }

    /// <summary>
    /// Paints control content.
    /// </summary>
    protected override void OnPaintGL()
    {
      lock (_lockable)
      {
        _eventHandler.OnPaintGL();
      }
    }

    protected override void OnGotFocus(EventArgs args)
    {
      base.OnGotFocus(args);
      lock (_lockable)
      {
        _eventHandler.OnGotFocus();
      }
    }

    protected override void OnLostFocus(EventArgs args)
    {
      base.OnLostFocus(args);
      lock (_lockable)
      {
        _eventHandler.OnLostFocus();
      }
    }

    protected override void OnMouseEnter(EventArgs args)
    {
      base.OnMouseEnter(args);
      lock (_lockable)
      {
        _eventHandler.OnMouseEnter();
      }
    }

    protected override void OnMouseLeave(EventArgs args)
    {
      base.OnMouseLeave(args);
      lock (_lockable)
      {
        _eventHandler.OnMouseLeave();
      }
    }

    protected override void OnMouseDown(MouseEventArgs args)
    {
      Modifier mod;
      MouseButton button;
      Pos pos;
      // The toolkit event is reduced to modifier, button and position before the lock, so the lock
      // covers only the engine call.
      ConvertMouseEvent(args, out mod, out button, out pos);
      bool handled = false;
      lock (_lockable)
      {
        handled = _eventHandler.OnMouseDown(mod, button, pos);
      }
      // The base handler runs only when the engine did not consume the press.
      if (!handled)
      {
        base.OnMouseDown(args);
      }
    }

    protected override void OnMouseUp(MouseEventArgs args)
    {
      Modifier mod;
      MouseButton button;
      Pos pos;
      ConvertMouseEvent(args, out mod, out button, out pos);
      bool handled = false;
      lock (_lockable)
      {
        handled = _eventHandler.OnMouseUp(mod, button, pos);
      }
      if (!handled)
      {
        base.OnMouseUp(args);
      }
    }

    protected override void OnMouseMove(MouseEventArgs args)
    {
      Modifier mod;
      MouseButton button;
      Pos pos;
      ConvertMouseEvent(args, out mod, out button, out pos);
      bool handled = false;
      lock (_lockable)
      {
        // Moves carry no button; only the modifier and position reach the engine.
        handled = _eventHandler.OnMouseMove(mod, pos);
      }
      if (!handled)
      {
        base.OnMouseMove(args);
      }
    }

    protected override void OnMouseWheel(MouseEventArgs args)
    {
      Modifier mod;
      MouseButton button;
      Pos pos;
      ConvertMouseEvent(args, out mod, out button, out pos);
      bool handled = false;
      lock (_lockable)
      {
        handled = _eventHandler.OnMouseWheel(mod, pos, args.Delta);
      }
      if (handled)
      {
        base.OnMouseWheel(args);
      }
    }

    protected override void OnMouseDoubleClick(MouseEventArgs args)
    {
      Modifier mod;
      MouseButton button;
      Pos pos;
      ConvertMouseEvent(args, out mod, out button, out pos);

      bool handled = false;
      lock(_lockable)
      {
        handled = _eventHandler.OnMouseDoubleClick(mod, button, pos);
      }

      if (handled)
      {
        base.OnMouseDoubleClick(args);
      }
    }


    protected override void OnKeyDown(KeyEventArgs args)
    {
      Key key = new Key();
      // The toolkit key value is passed through as an integer code, with no mapping.
      key.key = args.KeyValue;
      bool handled = false;
      lock (_lockable)
      {
        handled = _eventHandler.OnKeyDown(GetModifier(args.Modifiers), key);
      }
      if (handled)
      {
        base.OnKeyDown(args);
      }
    }

    protected override void OnKeyUp(KeyEventArgs args)
    {
      Key key = new Key();
      key.key = args.KeyValue;
      bool handled = false;
      lock (_lockable)
      {
        handled = _eventHandler.OnKeyUp(GetModifier(args.Modifiers), key);
      }
      if (handled)
      {
        base.OnKeyUp(args);
      }
    }

    //
    // Read from MouseEventArgs and convert to small struct
    //
    private static void
    ConvertMouseEvent(MouseEventArgs args,
                      out Modifier     mod,
                      out MouseButton  button,
                      out Pos          pos)
    {
      mod = GetModifier(args.Modifiers);
      switch (args.Button)
      {
        // Any button other than left, right or middle reaches the engine as MouseNone.
        default:
          button = MouseButton.MouseNone;
          break;
        case Melmedex.UI.Toolkit.MouseButton.Left:
          button = MouseButton.MouseLeft;
          break;
        case Melmedex.UI.Toolkit.MouseButton.Right:
          button = MouseButton.MouseRight;
          break;
        case Melmedex.UI.Toolkit.MouseButton.Middle:
          button = MouseButton.MouseMiddle;
          break;
      }
      // Coordinates are cast straight to uint.
      pos.x = (uint)args.X;
      pos.y = (uint)args.Y;
    }

    private static Modifier GetModifier(Keys modIn)
    {
      Modifier mod;
      // Only a single exact modifier matches a case; a combination such as Control with Shift
      // falls to ModifierNone.
      switch (modIn)
      {
        default:
          mod = Modifier.ModifierNone;
          break;
        case Keys.Alt:
          mod = Modifier.ModifierAlt;
          break;
        case Keys.Shift:
          mod = Modifier.ModifierShift;
          break;
        case Keys.Control:
          mod = Modifier.ModifierCtrl;
          break;
      }
      return mod;
    }

    #region IRefresh Members

    /// <summary>
    /// Force the control to be re-renderded
    /// </summary>
    public void Refresh()
    {
      // The base class redraws, which ends in OnPaintGL and so takes the scene lock.
      UpdateGL();
    }

    #endregion

  }


}
