/*
 * Wraps a native progress bar. The constructor creates the native object, which also fills the
 * base class's control pointer, and then calls InitializeControl. Each property forwards straight
 * to a native getter or setter. Dispose releases the callback object on an explicit call, deletes
 * the native object and then defers to the base class, whose MarkDisposed override here zeroes the
 * pointer.
 */
using System;

using QTC = Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
  public class ProgressBar :  Control, IProgressBar
  {
    private IntPtr _pProgressBar;

    /// <summary>
    /// This class never calls this object itself. It is only stored by SetCallbackObject and
    /// exposed to the base class through ControlCallbackObj.
    /// </summary>
    private IProgressBarCallback _callbackObj = null;

    public ProgressBar()
    {
      // _pMelvirenCtrl and _deletedDel are inherited from Control; the creation call fills the
      // former through its out parameter.
      _pProgressBar = QTC.ProgressBar.new_melviren_qt_ProgressBar(out _pMelvirenCtrl, _deletedDel);
      InitializeControl();
    }
    
    public int Value
    {
      get
      {
        int value;
        QTC.ProgressBar.melviren_qt_ProgressBar_getValue(_pProgressBar, out value);
        return value;
      }
      set
      {
        QTC.ProgressBar.melviren_qt_ProgressBar_setValue(_pProgressBar, value);
      }
    }

    public int Minimum
    {
      get
      {
        CheckDisposed();
        
        int value;
        QTC.ProgressBar.melviren_qt_ProgressBar_getMinimum(_pProgressBar, out value);
        return value;
      }
      set
      {
        CheckDisposed();
        QTC.ProgressBar.melviren_qt_ProgressBar_setMinimum(_pProgressBar, value);
      }
    }

    public int Maximum
    {
      get
      {
        CheckDisposed();
        int value;
        QTC.ProgressBar.melviren_qt_ProgressBar_getMaximum(_pProgressBar, out value);
        return value;
      }
      set
      {
        CheckDisposed();
        QTC.ProgressBar.melviren_qt_ProgressBar_setMaximum(_pProgressBar, value);
      }
    }
    
    public void SetCallbackObject(IProgressBarCallback obj)
    {
      CheckDisposed();
      _callbackObj = obj;
    }

    internal override IntPtr InternalQtControl
    {
      get
      {
        CheckDisposed();
        return _pProgressBar;
      }
    }

    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return _pProgressBar;
      }
    }

    protected override IControlCallback ControlCallbackObj
    {
      get
      {
        return _callbackObj;
      }
    }

    protected override void MarkDisposed()
    {
      _pProgressBar = IntPtr.Zero;
    }

    protected override void Dispose(bool explicitCall)
    {
      // A second Dispose returns here, so the native object is deleted at most once.
      if (IsDisposed)
      {
        return;
      }
      // The callback reference is dropped only on an explicit call, yet the native object is
      // deleted in both cases.
      if (explicitCall)
      {
        _callbackObj = null;
      }
      QTC.ProgressBar.delete_melviren_qt_ProgressBar(_pProgressBar);
      base.Dispose(explicitCall);
    }
  }
}
