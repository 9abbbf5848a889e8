using Melmedex.UI.Toolkit.Interfaces;
using System;

namespace Melmedex.UI.Toolkit.QT
{
  /// <summary>
  /// Contains a TabWidget that contains the Panels.
  /// </summary>
  public class Tab : Control, ITab
  {
    #region Member variables

    private IntPtr _pTab;
    /// <summary>
    /// The child is only referenced here; Dispose clears the field without disposing the child
    /// control.
    /// </summary>
    private Control _child = null;
    private ITabCallback _callbackObj = null;
    private Drawing.Image _image;

    #endregion Member Variables

    #region Constructors

    /// <summary>
    /// Initializes an instance of the Tab class.
    /// </summary>
    public Tab()
    {
      _pTab = QTC.Tab.new_melviren_qt_Tab(out _pMelvirenCtrl, _deletedDel);

      InitializeControl();
    }

    #endregion Constructors

    #region ITab Methods

    /// <summary>
    /// Sets/retrieves the header text of the panel being created in the TabControl.
    /// </summary>
    public string Text 
    { 
      get 
      {
        CheckDisposed();
        IntPtr nativeString = QTC.Tab.melviren_qt_Tab_getText(_pTab);
        // The text is copied to a managed string before the native buffer is freed on the next
        // line; keep that order.
        string retVal = (CustomMarshalers.String.MarshalNativeToManaged(nativeString)) as string;
        CustomMarshalers.String.CleanUpNativeData(nativeString);
        return retVal;
      }
      set 
      {
        CheckDisposed();
        QTC.Tab.melviren_qt_Tab_setText(_pTab, value);
      }
    }

    /// <summary>
    /// Sets/retrieves the header icon of the panel being created in the TabControl.
    /// </summary>
    public Interfaces.Drawing.IImage Image
    {
      get
      {
        CheckDisposed();
        return _image;
      }
      set
      {
        CheckDisposed();
        // Only this toolkit's Drawing.Image is accepted. Any other IImage, and null, throw
        // ArgumentException before anything changes.
        Drawing.Image image = value as Drawing.Image;
        if (image == null)
        {
          throw (new System.ArgumentException("Type mismatch. Incorrect Image type."));
        }
        this._image = image;
        QTC.Tab.melviren_qt_Tab_setImage(_pTab, _image.InternalObject);
      }
    }

    /// <summary>
    /// Sets/retrieves the parent of panel being created in the TabControl.
    /// </summary>
    public override IControl Parent
    {
      get
      {
        CheckDisposed();
        // Maps the native parent back to its managed wrapper.
        return Control.FromPtr(QTC.Tab.melviren_qt_Tab_getParent(_pTab));
      }
      set
      {
        CheckDisposed();
        // A null parent detaches the tab by passing a zero pointer.
        if (value == null)
        {
          QTC.Tab.melviren_qt_Tab_setParent(_pTab, IntPtr.Zero);
        }
        else
        {
          // Only a TabControl can be the parent; anything else throws ArgumentException.
          TabControl ctrl = value as TabControl;
          if (ctrl == null)
          {
            throw (new System.ArgumentException("Type mismatch. Incorrect Control type. Tab can only be parented with TabControl"));
          }

          QTC.Tab.melviren_qt_Tab_setParent(_pTab, ctrl.InternalQtControl);
        }
      }
    }

    /// <summary>
    /// Sets a Control onto the Tab.
    /// </summary>
    /// <param name="control">The control.</param>
    public void SetControl(IControl control)
    {
      CheckDisposed();
      // The cast throws InvalidCastException for IControl types that are not Control. A null
      // control fails on the next line with NullReferenceException.
      _child = (Control)control;
      // Reading InternalQtControl runs the child's CheckDisposed before the native call.
      IntPtr ptr = _child.InternalQtControl;
      QTC.Tab.melviren_qt_Tab_setControl(_pTab, ptr);
    }

    /// <summary>
    /// Allows setting the contents of the panel's ICallback object for ICallback functions.
    /// </summary>
    /// <param name="obj">The new object.</param>
    public void SetCallbackObject(ITabCallback obj)
    {
      CheckDisposed();
      _callbackObj = obj;
    }

    #endregion ITab Methods

    #region Control Overrides

    internal override IntPtr InternalQtControl
    {
      get
      {
        CheckDisposed();
        return _pTab;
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
    /// Pointer to the Qt object which needs disposing
    /// </summary>
    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return _pTab;
      }
    }

    /// <summary>
    /// Sets the pointer to the Qt object to be 0.
    /// Virtual method used internally so that managed callback wrappers can be informed that dispose has been called;
    /// </summary>
    protected override void MarkDisposed()
    {
      _pTab = IntPtr.Zero;
    }

    /// <summary>
    /// Disposes the Tab
    /// </summary>
    /// <param name="explicitCall">true if we want to keep the managed demands intact, false otherwise</param>
    protected override void Dispose(bool explicitCall)
    {
      if (IsDisposed)
        return;

      // Only an explicit call drops the managed references; the native tab is deleted on either
      // path.
      if (explicitCall)
      {
        _child = null;
        _image = null;
        _callbackObj = null;
      }

      QTC.Tab.delete_melviren_qt_Tab(_pTab);
      base.Dispose(explicitCall);
    }

    #endregion Control Overrides
  }
}
