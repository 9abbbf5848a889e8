using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.QT.UtilityFunctions;

namespace Melmedex.UI.Toolkit.QT
{
  /// <summary>
  /// Specifies a control that allows a user to select a value within a specified range.
  /// </summary>
  public class ScrollBar : Control, IScrollBar
  {
    #region Member variables
    /// <summary>
    /// Native widget handle. MarkDisposed sets it to zero, and the Value getter treats zero as
    /// meaning the widget is gone.
    /// </summary>
    private IntPtr _pScrollBar;
    /// <summary>
    /// Value captured on explicit disposal so Value can still answer after the handle is zeroed. It
    /// stays 0 if disposal came through the finalizer path.
    /// </summary>
    private int _valueMirror;
    private IScrollBarCallback _callbackObj = null;
    /// <summary>
    /// The delegates are kept in fields so they stay reachable as long as native code may call
    /// them. A delegate held only by the native side can be collected.
    /// </summary>
    private QTC.ScrollBar.melviren_qt_ScrollBar_valueChanged _valueChangedDel = null;
    private QTC.ScrollBar.melviren_qt_ScrollBar_scroll _scrollDel = null;
    #endregion Member Variables

    #region Constructors
    /// <summary>
    /// Initializes a new ScrollBar that is either horizontal or vertical based on the input.
    /// </summary>
    /// <param name="horizontal">true for horizontal, false for vertical.</param>
    public ScrollBar(bool horizontal)
    {
      // This call also fills the base class's _pMelvirenCtrl and hands over _deletedDel.
      _pScrollBar = QTC.ScrollBar.new_melviren_qt_ScrollBar(out _pMelvirenCtrl, _deletedDel, horizontal);

      _valueChangedDel = new QTC.ScrollBar.melviren_qt_ScrollBar_valueChanged(OnValueChanged);
      QTC.ScrollBar.melviren_qt_ScrollBar_setValueChangedCallback(_pScrollBar, _valueChangedDel);

      _scrollDel = new QTC.ScrollBar.melviren_qt_ScrollBar_scroll(OnScroll);
      QTC.ScrollBar.melviren_qt_ScrollBar_setScrollCallback(_pScrollBar, _scrollDel);

      InitializeControl();
    }

    #endregion Constructors

    #region IScrollBar Methods
    /// <summary>
    /// Gets or sets the value of the ScrollBar.
    /// </summary>
    public int Value
    {
      get
      {
        CheckDisposed();
        // A zero handle means the native widget is gone, so the value captured in Dispose is
        // returned instead.
        if (_pScrollBar != IntPtr.Zero)
        {
          int currentValue;
          QTC.ScrollBar.melviren_qt_ScrollBar_getValue(_pScrollBar, out currentValue);
          return currentValue;
        }
        else
        {
          return _valueMirror;
        }
      }

      set
      {
        CheckDisposed();
        QTC.ScrollBar.melviren_qt_ScrollBar_setValue(_pScrollBar, value);
      }
    }

    #endregion IScrollBar Methods
    #region IRangeControl Methods
    /// <summary>
    /// Gets or sets the minimum value for the range.
    /// </summary>
    public int Minimum
    {
      get
      {
        CheckDisposed();
        int minVal;
        QTC.ScrollBar.melviren_qt_ScrollBar_getMinimum(_pScrollBar, out minVal);
        return minVal;
      }
      set
      {
        CheckDisposed();
        QTC.ScrollBar.melviren_qt_ScrollBar_setMinimum(_pScrollBar, value);
      }
    }

    /// <summary>
    /// Gets or sets the maximum value for the range.
    /// </summary>
    public int Maximum
    {
      get
      {
        CheckDisposed();
        int maxVal;
        QTC.ScrollBar.melviren_qt_ScrollBar_getMaximum(_pScrollBar, out maxVal);
        return maxVal;
      }
      set
      {
        CheckDisposed();
        QTC.ScrollBar.melviren_qt_ScrollBar_setMaximum(_pScrollBar, value);
      }
    }

    /// <summary>
    /// Gets or sets smallest change that can occur to a control's value when the user clicks the moves the control.
    /// </summary>
    public int SmallChange
    {
      get
      {
        CheckDisposed();
        int val;
        QTC.ScrollBar.melviren_qt_ScrollBar_getSmallChange(_pScrollBar, out val);
        return val;
      }
      set
      {
        CheckDisposed();
        QTC.ScrollBar.melviren_qt_ScrollBar_setSmallChange(_pScrollBar, value);
      }
    }

    /// <summary>
    /// Gets or sets largest change that can occur to a control's value when the user clicks the moves the control.
    /// </summary>
    public int LargeChange
    {
      get
      {
        CheckDisposed();
        int val;
        QTC.ScrollBar.melviren_qt_ScrollBar_getLargeChange(_pScrollBar, out val);
        return val;
      }
      set
      {
        CheckDisposed();
        QTC.ScrollBar.melviren_qt_ScrollBar_setLargeChange(_pScrollBar, value);
      }
    }
    #endregion IRangeControl Methods

    #region Public Methods
    /// <summary>
    /// Allows setting the ScrollBar's ICallback object for ICallback functions.
    /// </summary>
    /// <param name="obj">The new object.</param>
    public void SetCallbackObject(IScrollBarCallback obj)
    {
      _callbackObj = obj;
    }
    #endregion Public Methods

    #region Control Overrides
    internal override IntPtr InternalQtControl
    {
      get
      {
        CheckDisposed();
        return _pScrollBar;
      }
    }

    /// <summary>
    /// Pointer to the Qt object which needs disposing
    /// </summary>
    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return _pScrollBar;
      }
    }

    /// <summary>
    /// Callback Object for this control.
    /// </summary>
    protected override IControlCallback ControlCallbackObj
    {
      get { return _callbackObj; }
    }

    /// <summary>
    /// Sets the pointer to the Qt object to be 0.
    /// Virtual method used internally so that managed callback wrappers can be informed that dispose has been called;
    /// </summary>
    protected override void MarkDisposed()
    {
      _pScrollBar = IntPtr.Zero;
    }

    /// <summary>
    /// Disposes the ScrollBar
    /// </summary>
    /// <param name="explicitCall">true if we want to keep the managed demands intact, false otherwise</param>
    protected override void Dispose(bool explicitCall)
    {
      // Repeated Dispose calls return here, so the native widget is deleted only once.
      if (IsDisposed)
        return;

      if (explicitCall)
      {
        // This must run before the native delete below, while Value can still read from the
        // widget.
        _valueMirror = this.Value;
        _callbackObj = null;
        _valueChangedDel = null;
      }

      // The native widget is deleted on both the explicit and the finalizer path.
      QTC.ScrollBar.delete_melviren_qt_ScrollBar(_pScrollBar);
      base.Dispose(explicitCall);
    }
    #endregion Control Overrides

    #region Callback functions
    /// <summary>
    /// Callback for value changed event.
    /// </summary>
    /// <param name="value">New value</param>
    protected virtual void OnValueChanged(int value)
    {
      // With no callback object the event is dropped.
      if (_callbackObj != null)
      {
        _callbackObj.OnValueChanged(new ScrollBarValueChangedEventArgs(value));
      }
    }

    /// <summary>
    /// Callback for scroll event.
    /// </summary>
    /// <param name="oldValue">old value</param>
    /// <param name="newValue">new value</param>
    /// <param name="type">type of scroll action</param>
    protected virtual void OnScroll(int oldValue, ref int newValue, int type)
    {
      if (_callbackObj != null)
      {
        // The native scroll type is converted to the toolkit's enum before the handler sees it.
        ScrollBarScrollEventArgs args = new ScrollBarScrollEventArgs(oldValue, newValue, MiscFunctions.ConvertQTScrollEventType(type));
        _callbackObj.OnScroll(args);
        // Whatever the handler leaves in NewValue goes back to native code through the ref
        // parameter. For example, with old 10 and new 20, a handler that sets 15 makes 15 the
        // result. Without a callback object, newValue is left as native code passed it.
        newValue = args.NewValue;
      }
    }
    #endregion Callback functions
  }
}
