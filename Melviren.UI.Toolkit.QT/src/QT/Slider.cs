using System;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
  /// <summary>
  /// Control for entering values by moving a type of scrollbar.
  /// </summary>
  public class Slider : Control, ISlider
  {
    #region Member variables
    private IntPtr _pSlider;
    /// <summary>
    /// Position captured on explicit disposal. The Position getter returns it once the handle is
    /// zero.
    /// </summary>
    private int _positionMirror;
    private ISliderCallback _callbackObj = null;
    /// <summary>
    /// Kept in a field so the delegate stays reachable while native code may call it.
    /// </summary>
    private QTC.Slider.melviren_qt_Slider_sliderMovedEvent _sliderMovedEventDel = null;
    #endregion Member Variables

    #region Constructors
    /// <summary>
    /// Initializes an instance of the Slider class.
    /// </summary>
    public Slider()
    {
      _pSlider = QTC.Slider.new_melviren_qt_Slider(out _pMelvirenCtrl, _deletedDel);
      _sliderMovedEventDel = new QTC.Slider.melviren_qt_Slider_sliderMovedEvent(OnSliderMoved);
      QTC.Slider.melviren_qt_Slider_setSliderMovedEventCallback(_pSlider, _sliderMovedEventDel);

      InitializeControl();
    }
    #endregion Constructors

    #region ISlider Methods

    /// <summary>
    /// Gets or sets as to whether the Slider is oriented horizontally or vertically.
    /// </summary>
    public Orientation Orientation
    {
      get
      {
        int orientation;
        QTC.Slider.melviren_qt_Slider_getOrientation(_pSlider, out orientation);
        // The native integer is cast straight to Orientation, so the enum values must match the
        // native codes.
        return (Orientation)orientation;
      }
      set
      {
        QTC.Slider.melviren_qt_Slider_setOrientation(_pSlider, (int)value);
      }
    }

    #endregion ISlider Methods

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
        QTC.Slider.melviren_qt_Slider_getMinimum(_pSlider, out minVal);
        return minVal;
      }
      set
      {
        QTC.Slider.melviren_qt_Slider_setMinimum(_pSlider, value);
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
        QTC.Slider.melviren_qt_Slider_getMaximum(_pSlider, out maxVal);
        return maxVal;
      }
      set
      {
        QTC.Slider.melviren_qt_Slider_setMaximum(_pSlider, value);
      }
    }
    #endregion IRangeControl Methods

    #region NumericUpDown Methods

    /// <summary>
    /// Gets or sets how often ticks are placed along the slider.
    /// </summary>
    public int TickInterval
    {
      get
      {
        CheckDisposed();
        int tickInterval;
        QTC.Slider.melviren_qt_Slider_getTickInterval(_pSlider, out tickInterval);
        return tickInterval;
      }
      set
      {
        CheckDisposed();
        QTC.Slider.melviren_qt_Slider_setTickInterval(_pSlider, value);
      }
    }

    /// <summary>
    /// Gets or sets tick positions in relation to the slider.
    /// </summary>
    public TickStyle TickStyle
    {
      get
      {
        CheckDisposed();
        TickStyle tickStyle;
        // TickStyle crosses the native boundary as the enum itself, in both directions.
        QTC.Slider.melviren_qt_Slider_getTickStyle(_pSlider, out tickStyle);
        return tickStyle;
      }
      set
      {
        CheckDisposed();
        QTC.Slider.melviren_qt_Slider_setTickStyle(_pSlider, value);
      }
    }
    #endregion NumericUpDown Methods

    #region Public Methods

    /// <summary>
    /// Gets or sets the position of the slider
    /// </summary>
    public int Position
    {
      get
      {
        // There is no disposal check here. After an explicit Dispose this returns the captured
        // position; after a finalizer-path disposal it returns 0.
        if (_pSlider != IntPtr.Zero)
        {
          int position;
          QTC.Slider.melviren_qt_Slider_getPosition(_pSlider, out position);
          return position;
        }
        else
        {
          return _positionMirror;
        }
      }
      set
      {
        CheckDisposed();
        QTC.Slider.melviren_qt_Slider_setPosition(_pSlider, value);
      }
    }

    /// <summary>
    /// Allows setting the Slider's ICallback object for ICallback functions.
    /// </summary>
    /// <param name="obj">The new object.</param>
    public void SetCallbackObject(ISliderCallback obj)
    {
      CheckDisposed();
      _callbackObj = obj;
    }

    #endregion Public Methods

    #region Control Overrides

    internal override IntPtr InternalQtControl
    {
      get
      {
        CheckDisposed();
        return _pSlider;
      }
    }

    /// <summary>
    /// Pointer to the Qt object which needs disposing
    /// </summary>
    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return _pSlider;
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
    /// Sets the pointer to the Qt object to be null.
    /// Virtual method used internally so that managed callback wrappers can be informed that dispose has been called;
    /// </summary>
    protected override void MarkDisposed()
    {
      _pSlider = IntPtr.Zero;
    }

    /// <summary>
    /// Disposes the Slider
    /// </summary>
    /// <param name="explicitCall">true if we want to keep the managed demands intact, false otherwise</param>
    protected override void Dispose(bool explicitCall)
    {
      if (IsDisposed)
        return;

      if (explicitCall)
      {
        // Read before the native delete below, while the handle is still valid.
        _positionMirror = this.Position;
        _callbackObj = null;
        _sliderMovedEventDel = null;
      }

      // Deletion happens whether or not the call was explicit.
      QTC.Slider.delete_melviren_qt_Slider(_pSlider);
      base.Dispose(explicitCall);
    }

    #endregion Control Overrides

    #region Callback functions

    private void OnSliderMoved(int position)
    {
      // Without a callback object the move is not reported.
      if (_callbackObj != null)
      {
        _callbackObj.OnSliderMoved(new SliderMovedEventArgs(position));
      }
    }

    #endregion Callback functions
  }
}
