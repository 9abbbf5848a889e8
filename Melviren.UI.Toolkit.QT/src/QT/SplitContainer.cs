using System;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
  /// <summary>
  /// Control for displaying two panel containers separated by an adjustable splitter bar.
  /// </summary>
  public class SplitContainer : Control, ISplitContainer
  {
    #region Member variables

    private IntPtr _pSplit;
    /// <summary>
    /// The panel controls are tracked so they can be unlinked when replaced and disposed along with
    /// the container.
    /// </summary>
    private Control _child1;
    private Control _child2;
    private ISplitContainerCallback _callbackObj = null;
    /// <summary>
    /// Kept in a field so the delegate stays reachable while native code may call it.
    /// </summary>
    private QTC.Splitter.melviren_qt_Splitter_splitterMoving _splitterMovingDel = null;
    #endregion Member Variables

    #region Constructors

    /// <summary>
    /// Initializes an instance of the SplitContainer class.
    /// The orientation of the panels is given by the isVertical argument.
    /// </summary>
    /// <param name="isVertical">Relative orientation of the panels</param>
    public SplitContainer(bool isVertical)
    {
      _pSplit = QTC.Splitter.new_melviren_qt_Splitter(out _pMelvirenCtrl, _deletedDel, isVertical);
      _splitterMovingDel = new QTC.Splitter.melviren_qt_Splitter_splitterMoving(OnSplitterMoving);
      QTC.Splitter.melviren_qt_Splitter_setSplitterMovingEventCallback(_pSplit, _splitterMovingDel);

      InitializeControl();
    }
  
    #endregion Constructors

    #region ISplitContainer Methods

    /// <summary>
    /// Sets the Control to be displayed in panel 1 of the SplitContainer.
    /// </summary>
    public void SetPanel1(IControl ctrl, bool panelFixed)
    {
      // The previous panel control is only unlinked from Controls here, not disposed.
      if (_child1 != null)
      {
        // Removing parent and child link in toolkit
        Controls.Remove(_child1);
      }

      // A null or non-Control argument leaves panel 1 empty on the managed side and skips the
      // native call.
      _child1 = ctrl as Control;
      if (_child1 == null)
        return;

      // The child is linked into the toolkit's control tree before it is handed to the native
      // splitter.
      Controls.Add(_child1);
      QTC.Splitter.melviren_qt_Splitter_setPanel1(_pSplit, _child1.InternalQtControl, panelFixed);
    }

    /// <summary>
    /// Sets the Control to be displayed in panel 2 of the SplitContainer.
    /// </summary>
    public void SetPanel2(IControl ctrl, bool panelFixed)
    {
      if (_child2 != null)
      {
        // Removing parent and child link in toolkit
        Controls.Remove(_child2);
      }

      // Same rule as panel 1: null or a non-Control argument clears the field and returns.
      _child2 = ctrl as Control;
      if (_child2 == null)
        return;

      Controls.Add(_child2);
      QTC.Splitter.melviren_qt_Splitter_setPanel2(_pSplit, _child2.InternalQtControl, panelFixed);
    }

    /// <summary>
    /// Gets or sets the split percentage of the SplitContainer.
    /// Allowed values are in the interval [0,1.0]
    /// </summary>
    public float SplitPercent
    {
      get
      {
        // The value is a fraction within [0,1.0], not a percentage: pass 0.25, not 25. It is
        // passed through without a range check.
        return QTC.Splitter.melviren_qt_Splitter_getSplitPercent(_pSplit);
      }
      set
      {
        QTC.Splitter.melviren_qt_Splitter_setSplitPercent(_pSplit, value);
      }
    }

    /// <summary>
    /// Gets or sets the border style between the panels.
    /// </summary>
    public BorderStyle BorderStyle
    {
      get
      {
        // The native integer is cast to BorderStyle, so the enum values must match the native
        // codes.
        return(BorderStyle)QTC.Splitter.melviren_qt_Splitter_getBorderStyle(_pSplit);
      }
      set
      {
        QTC.Splitter.melviren_qt_Splitter_setBorderStyle(_pSplit, value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the left or top panel of the SplitContainer is collapsed.
    /// </summary>
    public bool Panel1Collapsed
    {
      get
      {
        bool isCollapsed;
        QTC.Splitter.melviren_qt_Splitter_getPanel1Collapsed(_pSplit, out isCollapsed);
        return isCollapsed;
      }
      set
      {
        QTC.Splitter.melviren_qt_Splitter_setPanel1Collapsed(_pSplit, value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the right or bottom panel of the SplitContainer is collapsed.
    /// </summary>
    public bool Panel2Collapsed
    {
      get
      {
        bool isCollapsed;
        QTC.Splitter.melviren_qt_Splitter_getPanel2Collapsed(_pSplit, out isCollapsed);
        return isCollapsed;
      }
      set
      {
        QTC.Splitter.melviren_qt_Splitter_setPanel2Collapsed(_pSplit, value);
      }
    }
    #endregion ISplitContainer Methods

    #region Public Methods

    /// <summary>
    /// Allows setting the SplitContainer's ICallback object for ICallback functions.
    /// </summary>
    /// <param name="obj">The new object.</param>
    public void SetCallbackObject(ISplitContainerCallback obj)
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
        return _pSplit;
      }
    }

    /// <summary>
    /// Pointer to the Qt object which needs disposing
    /// </summary>
    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return _pSplit;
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
      _pSplit = IntPtr.Zero;
    }

    /// <summary>
    /// Disposes the SplitContainer
    /// </summary>
    /// <param name="explicitCall">true if we want to keep the managed demands intact, false otherwise</param>
    protected override void Dispose(bool explicitCall)
    {
      if (IsDisposed)
        return;

      if (explicitCall)
      {
        // Panel controls still set at explicit disposal are disposed along with the container. To
        // keep a control, clear its panel with SetPanel1(null) or SetPanel2(null) first.
        if (_child1 != null)
        {
          _child1.Dispose();
          _child1 = null;
        }

        if (_child2 != null)
        {
          _child2.Dispose();
          _child2 = null;
        }
        
        _callbackObj = null;
      }

      // Deleted on both the explicit and the finalizer path.
      QTC.Splitter.delete_melviren_qt_Splitter(_pSplit);
      base.Dispose(explicitCall);
    }
    #endregion Control Overrides

    #region Callback functions

    /// <summary>
    /// Callback function to notify the managed methods of a splitter moving event.
    /// The callback is triggered as soon as the splitter moved (MouseMove event).
    /// </summary>
    /// <param name="position">New position of the splitter.</param>
    /// <param name="index">Index of the splitter which moved.</param>
    protected virtual void OnSplitterMoving(int position, int index)
    {
      if (_callbackObj != null)
      {
        _callbackObj.OnSplitterMoving(new SplitContainerSplitterMovingEventArgs(position, index));
      }
    }
    #endregion Callback functions
  }
}
