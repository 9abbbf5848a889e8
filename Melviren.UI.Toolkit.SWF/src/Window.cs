/*
 * Presents a Windows Forms form as a toolkit IWindow. The constructor builds the form with a
 * fill-docked tool-strip container for toolbars and content plus a status bar, sets manual start
 * positioning, and routes activation, deactivation, closing and resize events to handlers that
 * forward to the IWindowCallback. Content controls go into the container's content panel, toolbars
 * join its top panel, and the menu bar and top-most controls are added to the form directly. 3D
 * input is optional: a device object is loaded by reflection on first use, and every 3D member
 * tolerates its absence.
 */
using System;
using System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    public class Window : Control, Melmedex.UI.Toolkit.Interfaces.IWindow
    {
        public Window()
        {
            _win = new MyForm();
            _statusBar = new StatusBar();
            _statusBar.ShowGrip = true;
            // Mouse leaves from the status strip, menu strip and each toolbar are all passed to
            // the base OnMouseLeave handler, so leaving the window's chrome reports a leave too.
            _statusBar.InternalStatusStrip.MouseLeave += new EventHandler(InternalStatusStrip_MouseLeave);
            
            _toolStripContainer = new ToolStripContainer();
            _toolStripContainer.Dock = DockStyle.Fill;
            // All four tool-strip panels use system rendering and the system control color; the
            // top panel and content panel later follow a toolbar's back color through
            // InternalToolStrip_BackColorChanged.
            _toolStripContainer.TopToolStripPanel.RenderMode = ToolStripRenderMode.System;
            _toolStripContainer.RightToolStripPanel.RenderMode = ToolStripRenderMode.System;
            _toolStripContainer.LeftToolStripPanel.RenderMode = ToolStripRenderMode.System;
            _toolStripContainer.BottomToolStripPanel.RenderMode = ToolStripRenderMode.System;
            _toolStripContainer.TopToolStripPanel.BackColor = System.Drawing.SystemColors.Control;
            _toolStripContainer.RightToolStripPanel.BackColor = System.Drawing.SystemColors.Control;
            _toolStripContainer.LeftToolStripPanel.BackColor = System.Drawing.SystemColors.Control;
            _toolStripContainer.BottomToolStripPanel.BackColor = System.Drawing.SystemColors.Control;

            // Windows Forms docks controls in reverse order of addition, so the status bar and any
            // later menu bar or top-most control are laid out before this fill-docked container
            // takes the remaining space.
            _win.Controls.Add(_toolStripContainer);
            _win.Controls.Add(_statusBar.InternalSWFControl);

            // Manual means the form opens at its Location instead of a position chosen by Windows.
            _win.StartPosition = FormStartPosition.Manual;
            _win.Activated += new System.EventHandler(OnActivated);
            _win.Deactivate += new System.EventHandler(OnDeactivated);
            // Closing, not FormClosing, is handled; the handler still reads close reasons when the
            // args it gets are FormClosingEventArgs.
            _win.Closing += new System.ComponentModel.CancelEventHandler(OnClose);
            _win.Resize += new System.EventHandler(OnResize);
            InitializeControl();
        }

        #region IWindow Members

        public IntPtr WindowHandle
        {
            get { return _win.Handle; }
        }

        public bool Connect3D(ISupport3DMotion motionControl, ISupport3DButtons buttonControl, ISupport3DCommands commandControl)
        {
            // Returns false when the 3D assembly can't be loaded or has no implementing type, and
            // also when a device is already connected, so a second Connect3D never replaces the
            // first connection's controls.
            if (!Check3DAssembly())
                return false;

            if (_melviren3DDevice.IsConnected)
                return false;

            return _melviren3DDevice.Connect(motionControl, buttonControl);

        }

        public void Disconnect3D()
        {
            // With no device loaded, or nothing connected, this returns without doing anything.
            if (_melviren3DDevice == null)
                return;

            if (!_melviren3DDevice.IsConnected)
                return;

            _melviren3DDevice.Disconnect();
        }

        public void Grab3D()
        {
            // No possibility to grab connexion for Windows Form.
        }

        public void Release3D()
        {
            // No possibility to release connexion for Windows Form.
        }

        public void JiggleWindowSize()
        {
            // No possibility to jiggle window size for Windows Form.
        }

        /// <summary>
        /// Only reassigns the active control on an already-loaded device; it never loads the
        /// assembly, so before Connect3D has loaded a device it has no effect.
        /// </summary>
        public void SetActive3DMotionControl(ISupport3DMotion control)
        {
            if (_melviren3DDevice == null)
                return;

            _melviren3DDevice.Active3DMotionControl = control;
        }

        public void SetActive3DButtonsControl(ISupport3DButtons control)
        {
            if (_melviren3DDevice == null)
                return;

            _melviren3DDevice.Active3DButtonsControl = control;
        }

        public bool IsConnected3D
        {
            get
            {
                if (_melviren3DDevice == null)
                    return false;
                return _melviren3DDevice.IsConnected;
            }
        }

        public string Text
        {
            get
            {
                return _win.Text;
            }
            set
            {
                _win.Text = value;
            }
        }

        public void Close()
        {
            _win.Close();
        }

        public Melmedex.UI.Toolkit.Interfaces.Drawing.IIcon Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                // Only the SD Icon type is accepted; null and other IIcon types throw
                // ArgumentException and leave the current icon unchanged.
                Melmedex.UI.Toolkit.SD.Icon icon = value as Melmedex.UI.Toolkit.SD.Icon;
                if (icon == null)
                    throw new ArgumentException("Type mismatch. Incorrect Icon type.");

                _win.Icon = icon.InternalObject;
                _icon = icon;
            }
        }

        public DialogStyle Style
        {
            get
            {
                return _dialogStyle;
            }
            set
            {
                // The getter returns this stored value rather than reading the form's border style
                // back.
                _dialogStyle = value;

                _win.FormBorderStyle = Melmedex.UI.Toolkit.SWF.UtilityFunctions.MiscFunctions.ConvertMelvirenDialogStyle(value);
            }
        }

        public bool TopMost
        {
            get
            {
                return _win.TopMost;
            }
            set
            {
                _win.TopMost = value;
            }
        }

        public WindowState WindowState
        {
            get
            {
                return Melmedex.UI.Toolkit.SWF.UtilityFunctions.MiscFunctions.ConvertSWFWindowState(_win.WindowState);
            }
            set
            {
                _win.WindowState = Melmedex.UI.Toolkit.SWF.UtilityFunctions.MiscFunctions.ConvertMelvirenWindowState(value);
            }
        }

        /// <summary>
        /// Only a flag; OnResize reads it and hides the window when the form becomes minimized.
        /// </summary>
        public bool HideWhenMinimized
        {
            get { return hideWhenMinimized; }
            set { hideWhenMinimized = value; }
        }

        public bool ShowInTaskbar
        {
            get
            {
                return _win.ShowInTaskbar;
            }
            set
            {
                _win.ShowInTaskbar = value;
            }
        }

        public Melmedex.UI.Toolkit.Interfaces.IStatusBar StatusBar
        {
            get { return _statusBar; }
        }

        public Melmedex.UI.Toolkit.Interfaces.IMenuBar MenuBar
        {
            get { return _menuBar; }
        }

        

        public Melmedex.UI.Toolkit.Drawing.Size ClientSize
        {
            get
            {
                return Melmedex.UI.Toolkit.SD.UtilityFunctions.DrawingFunctions.ConvertSDSize(_win.ClientSize);
            }
            set
            {
                _win.ClientSize = Melmedex.UI.Toolkit.SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenSize(value);
            }
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            _win.Dispose();
        }

        #endregion

        public void Add(Melmedex.UI.Toolkit.Interfaces.IControl ctrl)
        {
            // The direct cast throws InvalidCastException for a control that is not an SWF
            // Control, and a null ctrl throws NullReferenceException, unlike AddControlTopMost,
            // which skips such controls silently.
            System.Windows.Forms.Control c = ((Melmedex.UI.Toolkit.SWF.Control)ctrl).InternalSWFControl;
            // Each added control is fill-docked inside the content panel, not on the form itself.
            c.Dock = System.Windows.Forms.DockStyle.Fill;
            _toolStripContainer.ContentPanel.Controls.Add(c);
        }

        public override void Show()
        {
            // BringToFront comes first, so an already visible window is raised as well as shown.
            _win.BringToFront();
            _win.Show();
        }

        public Melmedex.UI.Toolkit.Interfaces.IMenuBar AddMenuBar()
        {
            // Only the first call creates and adds the menu bar and hooks its mouse-leave; later
            // calls return the same instance.
            if (_menuBar == null)
            {
                _menuBar = new MenuBar();
                _win.Controls.Add(_menuBar.InternalSWFControl);
                _menuBar.InternalSWFControl.MouseLeave += new EventHandler(InternalMenuStrip_MouseLeave);
            }

            return _menuBar;
        }

        public Melmedex.UI.Toolkit.Interfaces.IToolBar AddToolBar()
        {
            ToolBar tb = new ToolBar();
            // Each new toolbar joins row 0 one pixel right of the last control in the top panel,
            // or at x = 3 when the panel is empty; for example, a last toolbar ending at x = 120
            // puts the new one at x = 121.
            int count = _toolStripContainer.TopToolStripPanel.Controls.Count;
            int left = count > 0 ? _toolStripContainer.TopToolStripPanel.Controls[count - 1].Bounds.Right + 1 : 3;
            _toolStripContainer.TopToolStripPanel.Join(tb.InternalToolStrip, left, 0);
            tb.InternalToolStrip.BackColorChanged += new EventHandler(InternalToolStrip_BackColorChanged);
            tb.InternalToolStrip.MouseLeave += new EventHandler(InternalToolStrip_MouseLeave);
            return tb;
        }

        private void InternalToolStrip_BackColorChanged(object sender, System.EventArgs e)
        {
            // Whichever toolbar changed color last sets the top panel and content panel colors;
            // the other three panels keep the system color.
            _toolStripContainer.TopToolStripPanel.BackColor = (sender as System.Windows.Forms.ToolStrip).BackColor;
            _toolStripContainer.ContentPanel.BackColor = (sender as System.Windows.Forms.ToolStrip).BackColor;
        }

        public void AddControlTopMost(Melmedex.UI.Toolkit.Interfaces.IControl ctrl)
        {
            // Controls of other toolkit implementations are ignored without error; matching ones
            // are top-docked directly on the form, outside the tool-strip container.
            Melmedex.UI.Toolkit.SWF.Control c = ctrl as Melmedex.UI.Toolkit.SWF.Control;
            if (c != null)
            {
                c.InternalSWFControl.Dock = System.Windows.Forms.DockStyle.Top;
                _win.Controls.Add(c.InternalSWFControl);
            }
        }

        public void SetCallbackObject(IWindowCallback obj)
        {
            _callbackObj = obj;
        }

        #region Internal

        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _win; }
        }

        internal System.Windows.Forms.Form InternalWindow
        {
            get { return _win; }
        }

        #endregion


        #region Fields

        private System.Windows.Forms.Form _win;
        private StatusBar _statusBar;
        private System.Windows.Forms.ToolStripContainer _toolStripContainer;
        private MenuBar _menuBar;

        private IWindowCallback _callbackObj;

        /// <summary>
        /// inCloseEvent blocks re-entry into the callback when OnClose runs again while the
        /// callback is still running, for example if the callback closes the window itself.
        /// </summary>
        private bool inCloseEvent;
        /// <summary>
        /// Set by the first pass through OnClose and never cleared, so it marks that a close has
        /// been handled at least once.
        /// </summary>
        private bool _windowCloseEventProcessed;
        private bool hideWhenMinimized;

        /// <summary>
        /// Stays null until Check3DAssembly loads and instantiates a device type.
        /// </summary>
        private IMelviren3DConnexion _melviren3DDevice;
        #endregion

        #region Protected

        protected override Melmedex.UI.Toolkit.Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }

        protected virtual void OnActivated(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnActivated(new Melmedex.UI.Toolkit.EventArgs());
            }
        }

        protected virtual void OnDeactivated(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnDeactivated(new Melmedex.UI.Toolkit.EventArgs());
            }
        }

        protected virtual void OnClose(object sender, System.ComponentModel.CancelEventArgs e)
        {
            System.Windows.Forms.FormClosingEventArgs fce = e as System.Windows.Forms.FormClosingEventArgs;
            // From the second pass on, a close whose reason is UserClosing starts out cancelled,
            // and nothing later in this handler sets Cancel back to false.
            if (fce != null)
            {
                // To fix bug : Quand la fenetre est fermé en cliquant sur la croix en haut a droite.
                if (fce.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
                {
                    e.Cancel = _windowCloseEventProcessed;
                }
            }
            _windowCloseEventProcessed = true;

            if (_callbackObj != null && !inCloseEvent)
            {
                inCloseEvent = true;
                Melmedex.UI.Toolkit.WindowCloseEventArgs evtargs = new WindowCloseEventArgs();

                System.Windows.Forms.FormClosingEventArgs formClosingArgs = e as System.Windows.Forms.FormClosingEventArgs;
                if (formClosingArgs != null)
                {
                    switch (formClosingArgs.CloseReason)
                    {
                        // Shutdown and task-manager closes are flagged as closing the whole
                        // application before the callback sees them.
                        case System.Windows.Forms.CloseReason.WindowsShutDown:
                        case System.Windows.Forms.CloseReason.TaskManagerClosing:
                            evtargs.CloseApplication = true;
                            break;
                    }
                }

                _callbackObj.OnClose(evtargs);

                // The callback can only stop the close, never force one that was already cancelled
                // above.
                if (evtargs.InterruptClose)
                {
                    e.Cancel = true;

                    try
                    {
                        // When the callback interrupts a close that isn't an application close,
                        // the form's non-public closeReason field is reset to None by reflection;
                        // if the field is missing, GetField returns null and the resulting
                        // exception is swallowed, leaving the close cancelled.
                        if (!evtargs.CloseApplication)
                        {
                            typeof(System.Windows.Forms.Form).GetField("closeReason",
                                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(_win, System.Windows.Forms.CloseReason.None);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                inCloseEvent = false;
            }
        }

        private void OnResize(object sender, System.EventArgs e)
        {
            // Checked on every resize, so both minimizing and any resize while already minimized
            // trigger the hide.
            if (hideWhenMinimized && (_win.WindowState == FormWindowState.Minimized))
            {
                Hide();
            }
        }

        private void InternalMenuStrip_MouseLeave(object sender, System.EventArgs e)
        {
            OnMouseLeave(sender, e);
        }

        private void InternalToolStrip_MouseLeave(object sender, System.EventArgs e)
        {
            OnMouseLeave(sender, e);
        }

        private void InternalStatusStrip_MouseLeave(object sender, System.EventArgs e)
        {
            OnMouseLeave(sender, e);
        }

        #region Private 3D

        private Melmedex.UI.Toolkit.SD.Icon _icon;
        private DialogStyle _dialogStyle;

        /// <summary>
        /// Loads Melmedex.UI.Toolkit.Connexion.dll from the folder of this assembly. It instantiates the last type found that implements
        /// IMelviren3DConnexion. A failed attempt leaves the device null, so the next call tries
        /// again.
        /// </summary>
        private bool Check3DAssembly()
        {
            if (_melviren3DDevice == null)
            {
                // try to get the connexion dll.
                System.Reflection.Assembly assembly;
                try
                {
                    // Any exception from LoadFile, such as a missing file, turns into a false
                    // return here.
                    assembly = System.Reflection.Assembly.LoadFile(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Window).Assembly.Location), "Melmedex.UI.Toolkit.Connexion.dll"));
                }
                catch
                {
                    return false;
                }
                if (assembly == null)
                    return false;
                // Find out item inside the assembly

                // try to get the connexion class
                Type[] types = assembly.GetTypes();
                Type type = null;
                bool interfaceFound = false;
                foreach (Type t in types)
                {
                    // Types are matched by the interface's full name through GetInterface,
                    // checking every type in the assembly.
                    if (t.GetInterface(typeof(IMelviren3DConnexion).ToString()) != null)
                    {
                        type = t;
                        interfaceFound = true;
                    }
                }
                if (!interfaceFound)
                    return false;

                // create a connexion object.
                _melviren3DDevice = (IMelviren3DConnexion)Activator.CreateInstance(type);

                if (_melviren3DDevice == null)
                    return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Form subclass that keeps its maximized bounds sized to the current screen's working area
        /// and raises mouse-leave for the non-client area too.
        /// </summary>
        private class MyForm : Form
        {
            private const int WM_NCMOUSEMOVE = 0x00A0;
            private const int WM_NCMOUSELEAVE = 0x02A2;

            internal MyForm()
            {
            }

            protected override void OnSizeChanged(System.EventArgs e)
            {
                base.OnSizeChanged(e);
                // Recomputed on every size and location change, so the stored size follows the
                // working area of the screen the form is on; for a 1920x1040 working area the
                // maximized bounds become (0, 0, 1920, 1040).
                MaximizedBounds = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), System.Windows.Forms.Screen.GetWorkingArea(this).Size);
            }

            protected override void OnLocationChanged(System.EventArgs e)
            {
                base.OnLocationChanged(e);
                MaximizedBounds = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), System.Windows.Forms.Screen.GetWorkingArea(this).Size);
            }

            protected override void WndProc(ref Message m)
            {
                switch (m.Msg)
                {
                    // A non-client mouse leave is reported through the form's ordinary
                    // OnMouseLeave, so leaving via the title bar or border raises the same event
                    // as leaving the client area.
                    case WM_NCMOUSELEAVE:
                        OnMouseLeave(new System.EventArgs());
                        break;
                    case WM_NCMOUSEMOVE:
                        GlobalAPI.TrackMouse(this.Handle);
                        break;
                }

                // Every message, including the two handled above, still reaches base.WndProc for
                // default processing.
                base.WndProc(ref m);
            }

            protected override void OnMouseEnter(System.EventArgs e)
            {
                base.OnMouseEnter(e);
                // TrackMouse is also called on entering the client area, not only on non-client
                // moves.
                GlobalAPI.TrackMouse(this.Handle);
            }
        }
        #endregion
    }
}
