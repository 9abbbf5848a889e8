using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.QT
{
  /// <summary>
  /// Splash screen showing an image and a status message.
  /// </summary>
  public class SplashScreen : Control, ISplashScreen
  {
    #region Member variables

    private IntPtr _pSplashScreen;
    /// <summary>
    /// The getter returns this reference; the native side is never asked for the image.
    /// </summary>
    private Drawing.Image _image;
    private ISplashScreenCallback _callbackObj = null;

    #endregion Member Variables

    #region Constructors

    /// <summary>
    /// Initializes an instance of the SplashScreen class.
    /// </summary>
    public SplashScreen()
    {
      _pSplashScreen = QTC.SplashScreen.new_melviren_qt_SplashScreen(out _pMelvirenCtrl, _deletedDel);

      InitializeControl();
    }
    #endregion Constructors

    #region ISplashScreen Methods

    /// <summary>
    /// Sets the image to be utilized by the SplashScreen.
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
        // The field is updated before the native call, so it already holds the new image when
        // native code receives it.
        this._image = image;
        QTC.SplashScreen.melviren_qt_SplashScreen_setImage(_pSplashScreen, _image.InternalObject);
      }
    }

    /// <summary>
    /// Displays a message within the SplashScreen.
    /// </summary>
    public string Message
    {
      // Write-only: the message is sent to the native widget and not kept on the managed side.
      set
      {
        CheckDisposed();
        QTC.SplashScreen.melviren_qt_SplashScreen_showMessage(_pSplashScreen, value);
      }
    }
    #endregion Public Methods

    #region ISplashScreen methods

    /// <summary>
    /// Makes the SplashScreen visible and positions it in the center
    /// of the screen.
    /// </summary>
    public override void Show()
    {
      CheckDisposed();
      QTC.SplashScreen.melviren_qt_SplashScreen_show(_pSplashScreen);
    }

    /// <summary>
    /// Hides the SplashScreen.
    /// </summary>
    public void Hide()
    {
      CheckDisposed();
      QTC.SplashScreen.melviren_qt_SplashScreen_hide(_pSplashScreen);
    }

    /// <summary>
    /// Allows setting the SplashScreen's Callback object for ICallback functions.
    /// </summary>
    /// <param name="obj">The new object.</param>
    public void SetCallbackObject(ISplashScreenCallback obj)
    {
      _callbackObj = obj;
    }

    /// <summary>
    /// Sets the background color of the status message shown in the SplashScreen.
    /// </summary>
    public void SetStatusBackgroundColor(Melmedex.Utilities.Color color)
    {
      // The channels are passed to native code as separate integers, alpha first.
      int alpha = color.Alpha;
      int red = color.Red;
      int green = color.Green;
      int blue = color.Blue;

      // Going through InternalQtControl runs CheckDisposed before the native call.
      QTC.SplashScreen.melviren_qt_SplashScreen_setStatusBackgroundColor(InternalQtControl, alpha, red, green, blue);
    }
    #endregion ISplashScreen Methods

    #region Control Overrides

    internal override IntPtr InternalQtControl
    {
      get
      {
        CheckDisposed();
        return _pSplashScreen;
      }
    }

    /// <summary>
    /// Pointer to the Qt object which needs disposing
    /// </summary>
    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return _pSplashScreen;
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
      _pSplashScreen = IntPtr.Zero;
    }

    /// <summary>
    /// Disposes the SplashScreen
    /// </summary>
    /// <param name="explicitCall">true if we want to keep the managed demands intact, false otherwise</param>
    protected override void Dispose(bool explicitCall)
    {
      if (IsDisposed)
        return;

      // Only an explicit call drops the managed references; the native widget is deleted on either
      // path.
      if (explicitCall)
      {
        _image = null;
        _callbackObj = null;
      }

      QTC.SplashScreen.delete_melviren_qt_SplashScreen(_pSplashScreen);
      base.Dispose(explicitCall);
    }

    #endregion Control Overrides

  }
}
