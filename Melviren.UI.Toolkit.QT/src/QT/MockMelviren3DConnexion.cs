/*
 * Connects a Qt main window's 3D input device to toolkit controls. Connect asks the native window
 * to connect the device; only when that succeeds does it register three callbacks and record the
 * motion and button targets. Native events then arrive at the private handlers, which forward them
 * to whichever targets are active at that moment, or drop them when none is set. Disconnect clears
 * the callbacks before disconnecting the device and forgetting the targets. The targets can also
 * be swapped through the properties without reconnecting.
 */
using System;

using QTC = Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
  public class MockMelviren3DConnexion : IMelviren3DConnexion
  {
    private ISupport3DButtons _activeButtonControl;
    private ISupport3DMotion _activeMotionControl;
    /// <summary>
    /// Holding each delegate in a field keeps it reachable while the native window holds it as a
    /// callback.
    /// </summary>
    private QTC.MainWindow.melviren_qt_MainWindow_3DMotionEvent _onMotionDel;
    private QTC.MainWindow.melviren_qt_MainWindow_3DButtonEvent _onButtonPressDel;
    private QTC.MainWindow.melviren_qt_MainWindow_3DButtonEvent _onButtonReleaseDel;
    /// <summary>
    /// The native window handle is set once in the constructor and passed to every native call.
    /// </summary>
    private IntPtr _pWin;
    
    public MockMelviren3DConnexion(IntPtr qtWindow)
    {
      _pWin = qtWindow;
    }
    
    public bool Connect(ISupport3DMotion motionControl, ISupport3DButtons buttonControl)
    {
      // If the device fails to connect, no callbacks are registered and the previous targets stay
      // unchanged.
      bool ret = QTC.MainWindow.melviren_qt_MainWindow_Connect_3DDevice(_pWin);
      if (ret)
      {
        _onMotionDel = qt_3DMotion_Event;
        _onButtonPressDel = qt_3DButtonPress_Event;
        _onButtonReleaseDel = qt_3DButtonRelease_Event;
        QTC.MainWindow.melviren_qt_MainWindow_set3DMotionEventCallback(_pWin, _onMotionDel);
        QTC.MainWindow.melviren_qt_MainWindow_set3DButtonPressEventCallback(_pWin, _onButtonPressDel);
        QTC.MainWindow.melviren_qt_MainWindow_set3DButtonReleaseEventCallback(_pWin, _onButtonReleaseDel);
        _activeButtonControl = buttonControl;
        _activeMotionControl = motionControl;
      }
      return ret;
    }

    public void Disconnect()
    {
      _onMotionDel = null;
      _onButtonPressDel = null;
      _onButtonReleaseDel = null;

      // Each callback is set to null on the native window before the device itself is
      // disconnected.
      QTC.MainWindow.melviren_qt_MainWindow_set3DMotionEventCallback(_pWin, null);
      QTC.MainWindow.melviren_qt_MainWindow_set3DButtonPressEventCallback(_pWin, null);
      QTC.MainWindow.melviren_qt_MainWindow_set3DButtonReleaseEventCallback(_pWin, null);
      QTC.MainWindow.melviren_qt_MainWindow_Disconnect_3DDevice(_pWin);
      _activeButtonControl = null;
      _activeMotionControl = null;
    }

    public bool IsConnected
    {
      get
      {
        // This queries the native window on every read instead of using any state kept here.
        return QTC.MainWindow.melviren_qt_MainWindow_IsConnected_3DDevice(_pWin);
      }
    }

    public ISupport3DMotion Active3DMotionControl
    {
      get
      {
        return _activeMotionControl;
      }
      set
      {
        _activeMotionControl = value;
      }
    }

    public ISupport3DButtons Active3DButtonsControl
    {
      get
      {
        return _activeButtonControl;
      }
      set
      {
        _activeButtonControl = value;
      }
    }
    
    /// <summary>
    /// The six axis values and the period are passed through unchanged, and the final argument is
    /// fixed at 0.
    /// </summary>
    private void qt_3DMotion_Event(double x, double y, double z, double a, double b, double c, int period)
    {
      if (_activeMotionControl != null)
        _activeMotionControl.OnMotion(new Melviren3DMotionArgs(x, y, z, a, b, c, period, 0));
    }
    
    /// <summary>
    /// The key code is passed to the active button target unchanged.
    /// </summary>
    private void qt_3DButtonPress_Event(int keyCode)
    {
      if (_activeButtonControl != null)
        _activeButtonControl.On3DButtonPress(keyCode);
    }
    
    private void qt_3DButtonRelease_Event(int keyCode)
    {
      if (_activeButtonControl != null)
        _activeButtonControl.On3DButtonRelease(keyCode);
    }
  }
}
