/*
 * Provides a user control backed by a native graphics control, with a typed child collection and
 * setters that pass register, unregister, refresh-image and refresh-z-order delegates to the
 * native side. The delegate setters and the child collection all go through
 * InternalGraphicsControl, the native object cast from InternalUserControl. 3D input is opt-in: a
 * subclass calls Connect3D to take the main window's device and subscribe its virtual handlers,
 * and only after that do focus changes grab or release the device.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public class GraphicsControl : UserControl
    {
        private GraphicsControlControlCollection _controlCollection;
        private Window _mainWindow = null;

        public GraphicsControl()
        {
        }

        /// <summary>
        /// Used by derived controls such as GLHostWindow to pass the noGraphicsOnPaint flag to the
        /// native control after default construction.
        /// </summary>
        internal GraphicsControl(bool noGraphicsOnPaint)
            : this()
        {
            this.InternalGraphicsControl.setNoGraphicsOnPaint(noGraphicsOnPaint);
        }

        /// Returns the cursor used on this control <br/>
        /// setting this property to Cursors.Default cause the most appropriate cursor to be visible on this control 
        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }

            // Any other value, including null, passes through unchanged.
            set
            {
                if (value == Cursors.Default)
                {
                    value = null;
                }
                base.Cursor = value;
            }
        }

        /// Returns the previously created GraphicsControlControlCollection, or new one if there was none.
        public GraphicsControlControlCollection Controls
        {
            get
            { 
                // Created on first access and cached, so every later call returns the same wrapper
                // around the native collection.
                if (_controlCollection == null)
                {
                    _controlCollection = new GraphicsControlControlCollection((IGraphicsControlControlCollection)this.InternalGraphicsControl.Controls);
                }
                
                return _controlCollection;
            }
        }

        public void SetRegisterControlEventHandler(GraphicsControlEvents.RegisterControl del)
        {
            InternalGraphicsControl.SetRegisterControlEventHandler(del);
        }
        public void SetUnregisterControlEventHandler(GraphicsControlEvents.UnregisterControl del)
        {
            InternalGraphicsControl.SetUnregisterControlEventHandler(del);
        }
        public void SetRefreshControlImageEventHandler(GraphicsControlEvents.RefreshControlImage del)
        {
            InternalGraphicsControl.SetRefreshControlImageEventHandler(del);
        }
        public void SetRefreshZOrderEventHandler(GraphicsControlEvents.RefreshZOrder del)
        {
            InternalGraphicsControl.SetRefreshZOrderEventHandler(del);
        }

        /// <summary>
        /// Returns true when the main window's device is connected, either already or by this call,
        /// and only then subscribes the four handlers. Any earlier subscription is removed first,
        /// so calling this twice does not attach the handlers twice to the same window.
        /// </summary>
        protected bool Connect3D()
        {
            if (_mainWindow != null)
            {
                Disconnect3D();
            }
            _mainWindow = Window.MainWindow;

            bool isGrabbed = _mainWindow.IsConnected3D;
            if (!isGrabbed)
            {
                isGrabbed = _mainWindow.Connect3D();
            }

            if (isGrabbed)
            {
                _mainWindow.Motion3DEvent += new Melviren3DDeviceMotionEventDelegate(OnMotion3D);
                _mainWindow.Button3DPress += new Melviren3DDeviceButtonEventDelegate(OnButton3DPress);
                _mainWindow.Button3DRelease += new Melviren3DDeviceButtonEventDelegate(OnButton3DRelease);
                _mainWindow.CommandEvent += new Melviren3DDeviceCommandEventDelegate(OnCommand);
            }
            return isGrabbed;
        }

        protected void Disconnect3D()
        {
            if (_mainWindow != null)
            {
                _mainWindow.Motion3DEvent -= OnMotion3D;
                _mainWindow.Button3DPress -= OnButton3DPress;
                _mainWindow.Button3DRelease -= OnButton3DRelease;
                _mainWindow.CommandEvent -= OnCommand;
            }
        }

        /// <summary>
        /// Empty virtual handlers; subclasses override the ones they need and call Connect3D to
        /// receive them.
        /// </summary>
        protected virtual void OnButton3DRelease(Object sender, int args)
        {

        }

        protected virtual void OnButton3DPress(Object sender, int args)
        {
        }

        protected virtual void OnCommand(Object sender, int args)
        {
        }

        protected virtual void OnMotion3D(Object sender, Melviren3DMotionArgs args)
        {   
        }

        /// <summary>
        /// Grabs the device only once Connect3D has set _mainWindow; before that, focus changes go
        /// straight to the base.
        /// </summary>
        protected override void OnGotFocus(EventArgs args)
        {   
            if (_mainWindow != null)
            {
                _mainWindow.InternalWindow.Grab3D();
            }
            base.OnGotFocus(args);
        }

        /// <summary>
        /// Mirrors OnGotFocus by releasing the device.
        /// </summary>
        protected override void OnLostFocus(EventArgs args)
        {   
            if (_mainWindow != null)
            {
                _mainWindow.InternalWindow.Release3D();
            }
            base.OnLostFocus(args);
        }

        /// <summary>
        /// Creates the native graphics control for this user control.
        /// </summary>
        protected override IUserControl InstantiateControl()
        {
            return UIFactory.newGraphicsControl();
        }
        #region Private Members

        /// <summary>
        /// The as cast yields null if the native user control is not a graphics control.
        /// </summary>
        private IGraphicsControl InternalGraphicsControl
        {
            get
            {
                return InternalUserControl as IGraphicsControl;
            }
        }
        #endregion Private Members
    
                    /// A typed ControlCollection that is used for GraphicsControls
    public class GraphicsControlControlCollection : ControlCollection
        {
            /// <summary>
            /// Kept alongside the base collection's reference to reach the graphics-specific Add
            /// overload.
            /// </summary>
            private IGraphicsControlControlCollection _controlCollection;

            /// Internal constructor
            internal GraphicsControlControlCollection(IGraphicsControlControlCollection controlCollection)
                : base(controlCollection)
            {
                _controlCollection = controlCollection;
            }
        
            /// Adds a new Control to this collection
            public void Add(Control control, bool screenEventsRegardlessOfTransparency)
            {
                // Passes the child's native control together with the flag to the native
                // collection.
                _controlCollection.Add(control.InternalControl , screenEventsRegardlessOfTransparency);
            }

        }
    }
}
