using System;

namespace Melmedex.UI.Toolkit.QT
{
  /// <summary>
  /// Cross-platform representation of the application status within a desktop system's status bar.
  /// </summary>
  public class SystemTrayIcon : DisposableObject, Interfaces.ISystemTrayIcon
  {
    #region Member variables

    private IntPtr _pSystemTrayIcon;
    private Drawing.Icon _icon;
    private Interfaces.ISystemTrayIconCallback _callback = null;
    /// <summary>
    /// The delegates are kept in fields so they stay reachable while native code may call them.
    /// </summary>
    private QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_doubleClickEvent _doubleClickEventDel = null;
    /// <summary>
    /// This delegate is created only once a context menu is set.
    /// </summary>
    private QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_contextMenuOpeningEvent _contextMenuOpeningEventDel = null;
    #endregion Member Variables

    #region Constructors

    /// <summary>
    /// Initializes an instance of the SystemTrayIcon class.
    /// </summary>
    public SystemTrayIcon()
      : base()
    {
      // Unlike the Control wrappers, no _pMelvirenCtrl is produced here; only _deletedDel is
      // registered.
      _pSystemTrayIcon = QTC.SystemTrayIcon.new_melviren_qt_SystemTrayIcon(_deletedDel);
      _doubleClickEventDel = new QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_doubleClickEvent(OnDoubleClick);
      QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_setDoubleClickEventCallback(_pSystemTrayIcon, _doubleClickEventDel);

      InitializeDisposableObject();
    }

    /// <summary>
    /// Destructor for SystemTrayIcon object.
    /// </summary>
    ~SystemTrayIcon()
    {
      // On the finalizer path the managed references are left alone, but the native icon is still
      // deleted unless it was already disposed.
      Dispose(false);
    }
    #endregion Constructors

    #region ISystemTrayIcon Methods
    /// <summary>
    /// Gets or sets the icon to display on the system tray.
    /// </summary>
    public Interfaces.Drawing.IIcon Icon
    {
      get { return _icon; }
      set
      {
        // Only this toolkit's Drawing.Icon is accepted. Null or another IIcon throws before
        // anything changes.
        Drawing.Icon iconValue = value as Drawing.Icon;
        if (iconValue == null)
        {
          throw (new System.ArgumentException("Type mismatch. Incorrect Icon type."));
        }
        // The native icon is set before the field, so the field changes only after the native call
        // returns.
        QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_setIcon(_pSystemTrayIcon, iconValue.InternalObject);
        _icon = iconValue;
      }
    }

    /// <summary>
    /// Gets or Sets the hint text displayed over the icon when the mouse hovers over the icon.
    /// </summary>
    public string Text
    {
      get
      {
        CheckDisposed();
        // The native string is copied into a managed string first and freed afterwards; keep that
        // order.
        IntPtr nativeString = QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_getText(_pSystemTrayIcon);
        string retVal = (CustomMarshalers.String.MarshalNativeToManaged(nativeString)) as string;
        CustomMarshalers.String.CleanUpNativeData(nativeString);
        return retVal;
      }
      set
      {
        CheckDisposed();
        QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_setText(_pSystemTrayIcon, value);
      }
    }

    /// <summary>
    /// <P>Gets and Sets whether the system tray icon is visible or not.</P>
    /// </summary>
    public bool Visible
    {
      get
      {
        CheckDisposed();
        bool isVisible;
        QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_getVisible(_pSystemTrayIcon, out isVisible);
        return isVisible;
      }
      set
      {
        QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_setVisible(_pSystemTrayIcon, value);
      }
    }

    /// <summary>
    /// <P>Sets the IContextMenu that is triggered by the icon.</P>
    /// </summary>
    public Interfaces.IContextMenu ContextMenu
    {
      set
      {
        ContextMenu contextMenuValue = value as ContextMenu;
        QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_setContextMenu(_pSystemTrayIcon, contextMenuValue.InternalObject);
        // The opening callback is registered only once a menu is attached. Each assignment
        // replaces the held delegate with a new one.
        _contextMenuOpeningEventDel = new QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_contextMenuOpeningEvent(OnContextMenuOpening);
        QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_setContextMenuOpeningEventCallback(_pSystemTrayIcon, _contextMenuOpeningEventDel);
      }
    }

    /// <summary>
    /// <P>Shows a balloon message for information about an event.</P>
    /// </summary>
    /// <param name="timeOut">Describes the time visibility of the balloon message.</param>
    /// <param name="tipTittle">Specifies the tittle of the balloon message.</param>
    /// <param name="tipText">Specifies the message to display.</param>
    /// <param name="tipIcon">Icon that is to be displayed along with the balloon message.</param>
    public void ShowBalloonTip(int timeOut, string tipTittle, string tipText, SystemTrayBalloonTipIcon tipIcon)
    {
      CheckDisposed();
      QTC.SystemTrayIcon.melviren_qt_SystemTrayIcon_showBalloonTip(_pSystemTrayIcon, timeOut, tipTittle, tipText, tipIcon);
    }
    #endregion ISystemTrayIcon Interface initialization

    #region SystemTrayIcon Callbacks

    /// <summary>
    /// Allows setting the Callback object for ICallback functions.
    /// </summary>
    /// <param name="obj">The new object.</param>
    public void SetCallbackObject(Interfaces.ISystemTrayIconCallback obj)
    {
      _callback = obj;
    }

    #endregion SystemTrayIcon Callbacks

    #region DisposableObject Overrides

    /// <summary>
    /// Pointer to the Qt object which needs disposing.
    /// </summary>
    protected override IntPtr InternalQtDisposableObject
    {
      get { return _pSystemTrayIcon; }
    }


    /// <summary>
    /// Sets the pointer to the Qt object to be 0.
    /// Virtual method used internally so that managed callback wrappers can be informed that dispose has been called;
    /// </summary>
    protected override void MarkDisposed()
    {
      _pSystemTrayIcon = IntPtr.Zero;
    }

    /// <summary>
    /// Disposes the SystemTrayIcon
    /// </summary>
    /// <param name="explicitCall">true if we want to keep the managed demands intact, false otherwise</param>
    protected override void Dispose(bool explicitCall)
    {
      if (IsDisposed)
        return;

      if (explicitCall)
      {
        // Only the callback object is dropped; the native icon is deleted below on either path.
        _callback = null;
      }

      QTC.SystemTrayIcon.delete_melviren_qt_SystemTrayIcon(_pSystemTrayIcon);
      base.Dispose(explicitCall);
    }

    #endregion DisposableObject Overrides

    #region Callback functions

    /// <summary>
    /// <P>Doubleclick event callback function.</P>
    /// </summary>
    /// <param name="globalX">X position of double-click event on screen.</param>
    /// <param name="globalY">Y position of double-click event on screen.</param>
    protected void OnDoubleClick(int globalX, int globalY)
    {
      if (_callback != null)
      {
        // Only the screen position comes from native code. The button is always reported as Left,
        // the local coordinates as 0,0, and the modifiers as none.
        _callback.OnDoubleClick(new MouseEventArgs(MouseButton.Left, 0, 0, globalX, globalY, UI.Toolkit.Keys.None));
      }
    }

    /// <summary>
    /// Event callback for when the context menu of the system icon is about to open.
    /// </summary>
    protected void OnContextMenuOpening()
    {
      if (_callback != null)
      {
        // A fresh, empty EventArgs is passed each time.
        Melmedex.UI.Toolkit.EventArgs args = new Melmedex.UI.Toolkit.EventArgs();
        _callback.OnContextMenuOpening(args);
      }
    }
    #endregion Callback functions
  }
}
