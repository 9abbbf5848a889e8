/*
 * Wraps a native numeric up-down control. The constructor creates the native object, which also
 * fills the base class's control pointer, registers the value-changed callback and then calls
 * InitializeControl. The properties read and write the native object directly after CheckDisposed,
 * except the Value getter, which falls back to _valueMirror once the pointer is zero. Dispose
 * captures the value into the mirror on an explicit call, drops the callbacks, deletes the native
 * object and then defers to the base class; MarkDisposed zeroes the pointer.
 */
using System;

using QTC = Melmedex.UI.Toolkit.QTC;

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.QT.UtilityFunctions;

namespace Melmedex.UI.Toolkit.QT
{
  public class NumericUpDown : Control, INumericUpDown
  {
    private IntPtr _pNumericUpDown;
    /// <summary>
    /// Holds the last value read at an explicit Dispose; for example, disposing at value 7 makes
    /// Value return 7 afterwards. Without an explicit Dispose it stays 0.
    /// </summary>
    private int _valueMirror;

    private INumericUpDownCallback _callbackObj = null;
    private QTC.NumericUpDown.melviren_qt_NumericUpDown_valueChangedEvent _valueChangedEventDel;

    public NumericUpDown() : base()
    {     
      // _pMelvirenCtrl and _deletedDel are inherited from Control; the creation call fills the
      // former through its out parameter.
      _pNumericUpDown = QTC.NumericUpDown.new_melviren_qt_NumericUpDown(out _pMelvirenCtrl, _deletedDel);
    
      // The delegate is kept in a field so it stays reachable while the native control can call
      // it.
      _valueChangedEventDel = new QTC.NumericUpDown.melviren_qt_NumericUpDown_valueChangedEvent(OnValueChanged);
      QTC.NumericUpDown.melviren_qt_NumericUpDown_setValueChangedEventCallback(_pNumericUpDown, _valueChangedEventDel);
      InitializeControl();
    }

    public Melmedex.UI.Toolkit.HorizontalAlignment Alignment
    {
      get
      {
        CheckDisposed();
        // The native alignment is converted to the toolkit enum on read, and the setter converts
        // it back and passes it as an int.
        return AlignmentFunctions.ConvertQtHorizontalAlignmentToMelvirenHorizontalAlignment(QTC.NumericUpDown.melviren_qt_NumericUpDown_getAlignment(_pNumericUpDown));
      }
      set
      {
        CheckDisposed();
        QTC.NumericUpDown.melviren_qt_NumericUpDown_setAlignment(_pNumericUpDown, (int)AlignmentFunctions.ConvertMelvirenHorizontalAlignmentToQtHorizontalAlignment(value));
      }
    }

    public int Minimum
    {
      get
      {
        CheckDisposed();
        int value;
        QTC.NumericUpDown.melviren_qt_NumericUpDown_getMinimum(_pNumericUpDown, out value);
        return value;
      }
      set
      {
        CheckDisposed();
        QTC.NumericUpDown.melviren_qt_NumericUpDown_setMinimum(_pNumericUpDown, value);
      }
    }

    public int Maximum
    {
      get
      {
        CheckDisposed();
        int value;
        QTC.NumericUpDown.melviren_qt_NumericUpDown_getMaximum(_pNumericUpDown, out value);
        return value;
      }
      set
      {
        CheckDisposed();
        QTC.NumericUpDown.melviren_qt_NumericUpDown_setMaximum(_pNumericUpDown, value);
      }
    }

    public int Step
    {
      get
      {
        CheckDisposed();
        int value;
        QTC.NumericUpDown.melviren_qt_NumericUpDown_getStep(_pNumericUpDown, out value);
        return value;
      }
      set
      {
        CheckDisposed();
        QTC.NumericUpDown.melviren_qt_NumericUpDown_setStep(_pNumericUpDown, value);
      }
    }

    public int Value
    {
      get
      {
        // This getter skips CheckDisposed so that it can still answer after disposal by returning
        // the mirrored value.
        if (_pNumericUpDown != IntPtr.Zero)
        {
          int value;
          QTC.NumericUpDown.melviren_qt_NumericUpDown_getValue(_pNumericUpDown, out value);
          return value;
        }
        return _valueMirror;
      }
      set
      {
        CheckDisposed();
        QTC.NumericUpDown.melviren_qt_NumericUpDown_setValue(_pNumericUpDown, value);
      }
    }
    
    public void SetCallbackObject(INumericUpDownCallback obj)
    {
      CheckDisposed();
      _callbackObj = obj;
    }
  
    internal override IntPtr InternalQtControl
    {
      get
      {
        CheckDisposed();
        return _pNumericUpDown;
      }
    }

    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return _pNumericUpDown;
      }
    }

    /// <summary>
    /// This hands the same callback object to the base class as its general control callback, which
    /// is null until SetCallbackObject is called.
    /// </summary>
    protected override IControlCallback ControlCallbackObj
    {
      get
      {
        return _callbackObj;
      }
    }

    protected override void MarkDisposed()
    {
      _pNumericUpDown = IntPtr.Zero;
    }

    protected override void Dispose(bool explicitCall)
    {
      if (IsDisposed)
      {
        return;
      }
      if (explicitCall)
      {
        // The value must be read here, before the native object is deleted two lines below.
        QTC.NumericUpDown.melviren_qt_NumericUpDown_getValue(_pNumericUpDown, out _valueMirror);
        _callbackObj = null;
        _valueChangedEventDel = null;
      }
      QTC.NumericUpDown.delete_melviren_qt_NumericUpDown(_pNumericUpDown);
      base.Dispose(explicitCall);
    }
    
    /// <summary>
    /// Each native value change is wrapped in event args, and nothing happens if no callback object
    /// has been set.
    /// </summary>
    protected virtual void OnValueChanged(int value)
    {
      if (_callbackObj != null)
      {
        _callbackObj.OnValueChanged(new NumericUpDownValueChangedEventArgs(value));
      }
    }
  }
}
