/*
 * Wraps a native Qt main window as a toolkit IWindow and as a host for a 3D input device. The
 * constructor creates the native window, initializes the base control, then registers managed
 * delegates for activation, deactivation, close and the 3D motion, button and command events.
 * Those events are forwarded to the IWindowCallback or to the listeners given to Connect3D or the
 * SetActive methods, and are dropped when no receiver is set. Most properties forward straight to
 * native getters and setters on _pWin. The menu bar, status bar, tool bars and the single child
 * control are also kept as managed references until Dispose.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.Utilities;

using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.QT
{
    public class Window : Control, Interfaces.IWindow, Interfaces.IControl3DConnexion
    {
        /// <summary>
        /// Delegates are kept in fields so they stay alive while the native window holds pointers
        /// to them; press and release share one delegate type.
        /// </summary>
        MainWindow.melviren_qt_MainWindow_activated _onActivatedDel;
        MainWindow.melviren_qt_MainWindow_deactivated _onDeactivatedDel;
        MainWindow.melviren_qt_MainWindow_close _onCloseDel;
        
        MainWindow.melviren_qt_MainWindow_3DMotionEvent _onMotionDel;
        MainWindow.melviren_qt_MainWindow_3DButtonEvent _onButtonPressDel;
        MainWindow.melviren_qt_MainWindow_3DButtonEvent _onButtonReleaseDel;
        MainWindow.melviren_qt_MainWindow_3DCommandEvent _onCommandDel;

        /// <summary>
        /// Receivers of the 3D events; any of them may be null, and then the matching event is
        /// ignored.
        /// </summary>
        ISupport3DMotion _3DMotionListener;
        ISupport3DButtons _3DButtonsListener;
        ISupport3DCommands _3DCommandsListener;

        private IntPtr _pWin;
        StatusBar _statusBar;
        MenuBar _menuBar;
        List<ToolBar> _toolBars;
        /// <summary>
        /// Only the control most recently passed to Add is kept.
        /// </summary>
        Control _childCtrl;

        IWindowCallback _callbackObj;

        Drawing.Icon _icon;

        public Window()
        {
            // Creating the native window also fills _pMelvirenCtrl, which InitializeControl relies
            // on, so this call must come first.
            _pWin = MainWindow.new_melviren_qt_MainWindow(out _pMelvirenCtrl, _deletedDel);

            InitializeControl();

            _onActivatedDel = new MainWindow.melviren_qt_MainWindow_activated(OnActivated);
            MainWindow.melviren_qt_MainWindow_setActivatedCallback(_pWin, _onActivatedDel);

            _onDeactivatedDel = new MainWindow.melviren_qt_MainWindow_deactivated(OnDeactivated);
            MainWindow.melviren_qt_MainWindow_setDeactivatedCallback(_pWin, _onDeactivatedDel);

            _onCloseDel = new MainWindow.melviren_qt_MainWindow_close(OnClose);
            MainWindow.melviren_qt_MainWindow_setCloseCallback(_pWin, _onCloseDel);

            _onMotionDel = new MainWindow.melviren_qt_MainWindow_3DMotionEvent(On3DMotion);
            MainWindow.melviren_qt_MainWindow_set3DMotionEventCallback(_pWin, _onMotionDel);

            _onButtonPressDel = new MainWindow.melviren_qt_MainWindow_3DButtonEvent(OnButtonPress);
            MainWindow.melviren_qt_MainWindow_set3DButtonPressEventCallback(_pWin, _onButtonPressDel);

            _onButtonReleaseDel = new MainWindow.melviren_qt_MainWindow_3DButtonEvent(OnButtonRelease);
            MainWindow.melviren_qt_MainWindow_set3DButtonReleaseEventCallback(_pWin, _onButtonReleaseDel);

            _onCommandDel = new MainWindow.melviren_qt_MainWindow_3DCommandEvent(OnCommand);
            MainWindow.melviren_qt_MainWindow_set3DCommandEventCallback(_pWin, _onCommandDel);

            _toolBars = new List<ToolBar>();
        }

        public void JiggleWindowSize()
        {
            MainWindow.melviren_qt_MainWindow_JiggleWindowSize(_pWin);
        }

		void OnButtonPress(int keycode)
		{
			if(_3DButtonsListener == null) return;
			_3DButtonsListener.On3DButtonPress(keycode);
		}

		void OnButtonRelease(int keycode)
		{
            if (_3DButtonsListener == null) return;
			_3DButtonsListener.On3DButtonRelease(keycode);
		}

		void OnCommand(int command)
		{
			if(_3DCommandsListener == null) return;
			_3DCommandsListener.OnCommand(command);
		}

        /// <summary>
        /// Packs the six axis values and the period into Melviren3DMotionArgs before passing them
        /// on; no args object is built when no listener is set.
        /// </summary>
        void On3DMotion(double tx, double ty, double tz, double rx, double ry, double rz, int period)
        {
            if (_3DMotionListener == null) return;

            Melviren3DMotionArgs args = new Melviren3DMotionArgs(tx, ty, tz, rx, ry, rz, period, 0);
            _3DMotionListener.OnMotion(args);
        }

        #region IControl3DConnexion Members

        /// <summary>
        /// On Unix the native X11 handle is a number, converted through long into an IntPtr; on
        /// every other platform the Win32 handle is returned as is.
        /// </summary>
        public IntPtr WindowHandle
        {
            get
            {
                if(ApplicationConfiguration.DefaultConfiguration.IsUnix)
                {
                    return new IntPtr((long)MainWindow.melviren_qt_MainWindow_getX11Handle(_pWin));
                }
                return MainWindow.melviren_qt_MainWindow_getWin32Handle(_pWin);
            }
        }

        /// <summary>
        /// Returns false and keeps the current listeners when a device is already connected.
        /// Otherwise the listeners are stored before the native connect, so events raised during or
        /// right after it already reach them. They stay set even if the native connect returns
        /// false.
        /// </summary>
        public bool Connect3D(ISupport3DMotion motionControl, ISupport3DButtons buttonControl, ISupport3DCommands commandControl)
		{
            if (IsConnected3D) return false;

			_3DButtonsListener = buttonControl;
			_3DMotionListener = motionControl;
			_3DCommandsListener = commandControl;

			return MainWindow.melviren_qt_MainWindow_Connect_3DDevice(_pWin);
		}

        /// <summary>
        /// Only the native side disconnects; the listeners remain assigned until a later Connect3D
        /// overwrites them.
        /// </summary>
        public void Disconnect3D()
		{
			MainWindow.melviren_qt_MainWindow_Disconnect_3DDevice(_pWin);
		}

        public void Grab3D()
		{
			MainWindow.melviren_qt_MainWindow_Grab_3DDevice(_pWin);
		}

        public void Release3D()
		{
			MainWindow.melviren_qt_MainWindow_Release_3DDevice(_pWin);
		}

        /// <summary>
        /// Swaps the receiver without touching the device connection. There is no such setter for
        /// the command listener, which only Connect3D sets.
        /// </summary>
        public void SetActive3DMotionControl(ISupport3DMotion control)
        {
            _3DMotionListener = control;
        }

        public void SetActive3DButtonsControl(ISupport3DButtons control)
		{
			_3DButtonsListener = control;
		}

        public bool IsConnected3D { get { return MainWindow.melviren_qt_MainWindow_IsConnected_3DDevice(_pWin); } }

        #endregion IControl3DConnexion Members

        #region IWindow Members

        public String Text
        {
            set
            {
                MainWindow.melviren_qt_MainWindow_setTitle(_pWin, value);
            }
            get
            {
                // The native title is copied into a managed string first, and only then is the
                // native buffer released; in the other order the copy would read freed memory.
                IntPtr p = MainWindow.melviren_qt_MainWindow_getTitle(_pWin);
                string str = CustomMarshalers.String.MarshalNativeToManaged(p) as string;
                CustomMarshalers.String.CleanUpNativeData(p);
                return str;
            }
        }

        /// <summary>
        /// Each size accessor calls CheckDisposed before touching _pWin, which MarkDisposed sets to
        /// zero.
        /// </summary>
        public override int Width
        {
            set
            {
                CheckDisposed();
                MainWindow.melviren_qt_MainWindow_setWidth(_pWin, value);
            }
            get
            {
                CheckDisposed();
                return MainWindow.melviren_qt_MainWindow_getWidth(_pWin);
            }
        }

        public override int Height
        {
            set
            {
                CheckDisposed();
                MainWindow.melviren_qt_MainWindow_setHeight(_pWin, value);
            }
            get
            {
                CheckDisposed();
                return MainWindow.melviren_qt_MainWindow_getHeight(_pWin);
            }
        }

        public override Melmedex.UI.Toolkit.Drawing.Size Size
        {
            set
            {
                CheckDisposed();
                MainWindow.melviren_qt_MainWindow_setSize(_pWin, value);
            }
            get
            {
                CheckDisposed();
                Melmedex.UI.Toolkit.Drawing.Size size;
                MainWindow.melviren_qt_MainWindow_getSize(_pWin, out size);
                return size;
            }
        }

        public override Melmedex.UI.Toolkit.Drawing.Rectangle Bounds
        {
            set
            {
                CheckDisposed();
                MainWindow.melviren_qt_MainWindow_setBounds(_pWin, value);
            }
            get
            {
                CheckDisposed();
                Melmedex.UI.Toolkit.Drawing.Rectangle bounds;
                MainWindow.melviren_qt_MainWindow_getBounds(_pWin, out bounds);
                return bounds;
            }
        }

        public Melmedex.UI.Toolkit.Drawing.Size ClientSize
        {
            set
            {
                CheckDisposed();
                MainWindow.melviren_qt_MainWindow_setClientSize(_pWin, value);
            }
            get
            {
                CheckDisposed();
                Melmedex.UI.Toolkit.Drawing.Size size;
                MainWindow.melviren_qt_MainWindow_getClientSize(_pWin, out size);
                return size;
            }
        }

        public void Close()
        {
            MainWindow.melviren_qt_MainWindow_closeWindow(_pWin);
        }


		/// <summary>
		/// The setter accepts only this toolkit's Drawing.Icon; any other IIcon, or null, fails the
		/// as-cast and throws ArgumentException. The managed icon is stored after the native set so
		/// the getter can return it, and the getter returns null until an icon is first set.
		/// </summary>
		public Interfaces.Drawing.IIcon Icon
		{
			set
			{
				Drawing.Icon icon = value as Drawing.Icon;
				if(icon == null)
					throw new ArgumentException("Type mismatch. Incorrect Icon type.");

				MainWindow.melviren_qt_MainWindow_setIcon(_pWin, icon.InternalObject);
				_icon = icon;
			}
			get
			{
				return _icon;
			}
		}

        /// <summary>
        /// DialogStyle crosses to native as its integer value and comes back by cast.
        /// </summary>
        public DialogStyle Style
        {
            set
            {
                CheckDisposed();
                MainWindow.melviren_qt_MainWindow_setStyle(_pWin, (int)value);
            }
            get
            {
                CheckDisposed();
                return (DialogStyle)MainWindow.melviren_qt_MainWindow_getStyle(_pWin);
            }
        }

        public bool TopMost
        {
            set
            {
                MainWindow.melviren_qt_MainWindow_setTopMost(_pWin, value);
            }
            get
            {
                bool topMost;
                MainWindow.melviren_qt_MainWindow_getTopMost(_pWin, out topMost);
                return topMost;
            }
        }

        public WindowState WindowState
        {
            set
            {
                CheckDisposed();
                MainWindow.melviren_qt_MainWindow_setWindowState(_pWin, value);
            }
            get
            {
                CheckDisposed();
                return (WindowState)MainWindow.melviren_qt_MainWindow_getWindowState(_pWin);
            }
        }

        public bool HideWhenMinimized
        {
            set
            {
                MainWindow.melviren_qt_MainWindow_setHideWhenMinimized(_pWin, value);
            }
            get
            {
                bool hide;
                MainWindow.melviren_qt_MainWindow_getHideWhenMinimized(_pWin, out hide);
                return hide;
            }
        }

        /// <summary>
        /// Null until AddMenuBar is called; this getter never creates one.
        /// </summary>
        public IMenuBar MenuBar
        {
            get
            {
                return _menuBar;
            }
        }

        /// <summary>
        /// Created lazily on first read and attached to the native window once; later reads return
        /// the same instance.
        /// </summary>
        public IStatusBar StatusBar
        {
            get
            {
                if (_statusBar != null)
                    return _statusBar;
                // We need to create the status bar.
                _statusBar = new StatusBar();
                MainWindow.melviren_qt_MainWindow_addStatusBar(_pWin, _statusBar.InternalQtControl);

                return _statusBar;
            }
        }

        public override void BringToFront()
        {
            CheckDisposed();
            MainWindow.melviren_qt_MainWindow_bringToFront(_pWin);
        }

        /// <summary>
        /// The cast throws InvalidCastException for an IControl that is not a toolkit Control; each
        /// call replaces the remembered child.
        /// </summary>
        public void Add(IControl ctrl)
        {
            _childCtrl = (Control)ctrl;
            IntPtr item = _childCtrl.InternalQtControl;
            MainWindow.melviren_qt_MainWindow_addChild(_pWin, item);
        }

        /// <summary>
        /// A second call returns the existing menu bar without adding another one natively.
        /// </summary>
        public IMenuBar AddMenuBar()
        {
            if (_menuBar != null)
                return _menuBar;

            _menuBar = new MenuBar();
            MainWindow.melviren_qt_MainWindow_addMenuBar(_pWin, _menuBar.InternalQtControl);
            return _menuBar;
        }

        /// <summary>
        /// Unlike the menu bar, every call creates and attaches a new tool bar; the list only keeps
        /// references to them.
        /// </summary>
        public IToolBar AddToolBar()
        {
            ToolBar toolBar = new ToolBar();
            MainWindow.melviren_qt_MainWindow_addToolBar(_pWin, toolBar.InternalQtControl);
            _toolBars.Add(toolBar);
            return toolBar;
        }

        /// <summary>
        /// Passing null stops window events from reaching a callback, since every On* handler
        /// checks for null.
        /// </summary>
        public void SetCallbackObject(IWindowCallback obj)
        {
            _callbackObj = obj;
        }
        #endregion IWindow Members


        #region Overidden methods
        #region Properties
        /// <summary>
        /// Checks disposal before handing out the handle, whereas InternalQtDisposableObject below
        /// returns it without that check.
        /// </summary>
        internal override IntPtr InternalQtControl
        {
            get 
            {
                CheckDisposed();
                return _pWin; 
            }
        }
        protected override IntPtr InternalQtDisposableObject
        {
            get { return _pWin; }
        }
        protected override IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }
        #endregion Properties
        #region Methods

        /// <summary>
        /// Only forgets the native pointer; no native delete happens here.
        /// </summary>
        protected override void MarkDisposed()
        {
            _pWin = IntPtr.Zero;
        }

        /// <summary>
        /// Returns at once if already disposed. On an explicit call the managed references, the
        /// tool bar list and the delegates are dropped first. In both cases the native window is
        /// then deleted and the base class finishes.
        /// </summary>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
                return;

            if (explicitCall)
            {
                _childCtrl = null;
                _menuBar = null;
                _statusBar = null;
                _toolBars.Clear();
                _toolBars = null;

                _callbackObj = null;

                _onActivatedDel = null;
                _onDeactivatedDel = null;
                _onCloseDel = null;

                _onMotionDel = null;
                _onButtonPressDel = null;
                _onButtonReleaseDel = null;
                _onCommandDel = null;

            }
            MainWindow.delete_melviren_qt_MainWindow(_pWin);
            base.Dispose(explicitCall);
        }
        #endregion
        #endregion

        /// <summary>
        /// Passes a fresh EventArgs each time; nothing happens without a callback.
        /// </summary>
        protected virtual void OnActivated()
        {
            if (_callbackObj != null)
                _callbackObj.OnActivated(new EventArgs());
        }

        protected virtual void OnDeactivated()
        {
            if (_callbackObj != null)
                _callbackObj.OnDeactivated(new EventArgs());
        }

        /// <summary>
        /// cancel starts false, so the close goes ahead when there is no callback. It becomes true
        /// only when the callback sets InterruptClose on the args it receives.
        /// </summary>
        protected virtual void OnClose(ref bool cancel)
        {
            cancel = false;

            if (_callbackObj != null)
            {
                WindowCloseEventArgs e = new WindowCloseEventArgs();

                _callbackObj.OnClose(e);

                if (e.InterruptClose)
                {
                    cancel = true;
                    return;
                }
                cancel = false;
            }
        }
    }
}
